// Stand-in for the Unity engine: Material, Texture2D, Sprite, LineRenderer, ParticleSystem and AudioSource.
// Nothing is drawn, played or heard: they keep what the game sets (colours, positions, sizes, flags) for the host.
namespace UnityEngine
{
    public class Material : Object
    {
        internal Material()
        {
        }

        /// <summary>A new material with the source's name and colour.</summary>
        public Material(Material source)
        {
            name = source.name;
            color = source.color;
        }

        [SerializeField] private Color m_Color = Color.white;

        public Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; private set; }
        public int height { get; private set; }

        /// <summary>Takes the size of a PNG image from its IHDR chunk; false (size unchanged) if the bytes are no PNG.</summary>
        public bool LoadImage(byte[] data)
        {
            byte[] signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
            if (data == null || data.Length < 24)
            {
                return false;
            }
            for (int i = 0; i < signature.Length; i++)
            {
                if (data[i] != signature[i]) return false;
            }
            // After the signature: the IHDR chunk's length and type, then width and height, big-endian.
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }
    }

    public class Sprite : Object
    {
        private Sprite()
        {
        }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public class LineRenderer : Component
    {
        [SerializeField] private Vector3[] m_Positions = new Vector3[2];
        [SerializeField] private float m_WidthMultiplier = 1f;
        [SerializeField] private int m_NumCapVertices;
        [SerializeField] private Material m_SharedMaterial;
        private Material m_Material;

        public float widthMultiplier { get { return m_WidthMultiplier; } set { m_WidthMultiplier = value; } }
        public int numCapVertices { get { return m_NumCapVertices; } set { m_NumCapVertices = value; } }

        public void SetPosition(int index, Vector3 position)
        {
            m_Positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return m_Positions[index];
        }

        /// <summary>The material in use: this renderer's own copy once material was read, else the shared one.</summary>
        public Material sharedMaterial
        {
            get { return m_Material != null ? m_Material : m_SharedMaterial; }
            set { m_SharedMaterial = value; m_Material = null; }
        }

        /// <summary>This renderer's own material, copied from the shared one the first time it is read.</summary>
        public Material material
        {
            get
            {
                if (m_Material == null && m_SharedMaterial != null)
                {
                    m_Material = new Material(m_SharedMaterial);
                }
                return m_Material;
            }
            set { m_Material = value; }
        }
    }

    public class ParticleSystem : Component
    {
        /// <summary>The main settings; a view onto its ParticleSystem, so setting duration changes the system.</summary>
        public struct MainModule
        {
            private readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system)
            {
                m_System = system;
            }

            public float duration
            {
                get { return m_System.m_Duration; }
                set { m_System.m_Duration = value; }
            }
        }

        [SerializeField] private float m_Duration = 5f;
        private bool m_Playing;

        public MainModule main => new MainModule(this);
        public bool isPlaying => m_Playing;

        public void Play()
        {
            m_Playing = true;
        }

        public void Stop()
        {
            m_Playing = false;
        }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] private bool m_Mute;

        public bool mute
        {
            get { return m_Mute; }
            set { m_Mute = value; }
        }
    }
}
