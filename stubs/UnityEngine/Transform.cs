// Stand-in for the Unity engine: Transform (hierarchy, positions) and RectTransform (anchored layout).
// Positions add up along the parents (rotation and scale are kept but not applied). A RectTransform whose parent is
// not a RectTransform stands as a canvas: it has the screen's size and its centre at its own position.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component
    {
        [SerializeField] internal Transform m_parent;
        [SerializeField] internal List<Transform> m_children = new List<Transform>();
        [SerializeField] internal Vector3 m_localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public virtual Vector3 localPosition
        {
            get { return m_localPosition; }
            set { m_localPosition = value; }
        }

        public Vector3 position
        {
            get { return (object)m_parent == null ? localPosition : m_parent.position + localPosition; }
            set { localPosition += value - position; }
        }

        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value); }
        }

        public int childCount => m_children.Count;

        public Transform GetChild(int index)
        {
            return m_children[index];
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        /// <summary>
        /// Moving under another parent may change whether the object is active in the hierarchy (OnEnable/OnDisable).
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 world = position;
            m_parent?.m_children.Remove(this);
            m_parent = parent;
            parent?.m_children.Add(this);
            if (worldPositionStays)
            {
                position = world;
            }
            EngineHost.Refresh(gameObject);
        }

        /// <summary>
        /// This transform and all below it, depth first.
        /// </summary>
        internal IEnumerable<Transform> Hierarchy()
        {
            return new[] { this }.Concat(m_children.ToArray().SelectMany(c => c.Hierarchy()));
        }
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal,
            Vertical
        }

        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta = new Vector2(100f, 100f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        RectTransform ParentRect => m_parent as RectTransform;

        /// <summary>
        /// Size from the parent's size, the anchors and sizeDelta; x and y measured from the pivot.
        /// </summary>
        public Rect rect
        {
            get
            {
                Vector2 size = new Vector2(Screen.width, Screen.height);
                if ((object)ParentRect != null)
                {
                    Rect p = ParentRect.rect;
                    size = new Vector2(p.width * (anchorMax.x - anchorMin.x) + sizeDelta.x, p.height * (anchorMax.y - anchorMin.y) + sizeDelta.y);
                }
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        /// <summary>
        /// The anchors' reference point inside the parent's rect (the anchors' centre for a centred pivot) plus anchoredPosition.
        /// </summary>
        public override Vector3 localPosition
        {
            get
            {
                if ((object)ParentRect == null)
                {
                    return base.localPosition;
                }
                Rect p = ParentRect.rect;
                return new Vector3(p.x + p.width * (anchorMin.x + (anchorMax.x - anchorMin.x) * pivot.x) + anchoredPosition.x,
                    p.y + p.height * (anchorMin.y + (anchorMax.y - anchorMin.y) * pivot.y) + anchoredPosition.y, m_localPosition.z);
            }
            set
            {
                if ((object)ParentRect == null)
                {
                    base.localPosition = value;
                    return;
                }
                anchoredPosition += (Vector2)(value - localPosition);
                m_localPosition.z = value.z;
            }
        }

        public Vector2 offsetMin
        {
            get { return new Vector2(anchoredPosition.x - sizeDelta.x * pivot.x, anchoredPosition.y - sizeDelta.y * pivot.y); }
            set
            {
                Vector2 d = value - offsetMin;
                sizeDelta -= d;
                anchoredPosition += new Vector2(d.x * (1f - pivot.x), d.y * (1f - pivot.y));
            }
        }

        public Vector2 offsetMax
        {
            get { return new Vector2(anchoredPosition.x + sizeDelta.x * (1f - pivot.x), anchoredPosition.y + sizeDelta.y * (1f - pivot.y)); }
            set
            {
                Vector2 d = value - offsetMax;
                sizeDelta += d;
                anchoredPosition += new Vector2(d.x * pivot.x, d.y * pivot.y);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 parentSize = (object)ParentRect == null ? new Vector2(Screen.width, Screen.height) : ParentRect.rect.size;
            if (axis == Axis.Horizontal)
            {
                sizeDelta.x = size - parentSize.x * (anchorMax.x - anchorMin.x);
            }
            else
            {
                sizeDelta.y = size - parentSize.y * (anchorMax.y - anchorMin.y);
            }
        }
    }
}
