// Stand-in for the Unity engine: immediate-mode GUI (GUI, GUISkin, GUIStyle, GUIContent, FontStyle). Nothing is drawn:
// the texts drawn during OnGUI are recorded for the host (EngineHost.GuiLabels), and a button returns true when the host
// clicked its text (EngineHost.ClickGuiButton).
namespace UnityEngine
{
    public enum FontStyle
    {
        Normal,
        Bold,
        Italic,
        BoldAndItalic
    }

    public class GUIContent
    {
        public string text;

        public GUIContent(string text)
        {
            this.text = text;
        }
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        const float LineHeight = 20f;
        const float CharWidth = 10f;

        public GUIStyleState normal = new GUIStyleState();
        public FontStyle fontStyle;
        public bool wordWrap;
        public float fixedWidth;
        public float fixedHeight;

        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            normal.textColor = other.normal.textColor;
            fontStyle = other.fontStyle;
            wordWrap = other.wordWrap;
            fixedWidth = other.fixedWidth;
            fixedHeight = other.fixedHeight;
        }

        /// <summary>A fixed-size font: one line height per line of text.</summary>
        public float CalcHeight(GUIContent content, float width)
        {
            // The width and wordWrap are ignored, so only the newline-separated lines are counted,
            // whereas Unity wraps the text to the width when wordWrap is set.
            return LineHeight * content.text.Split('\n').Length;
        }

        public Vector2 CalcSize(GUIContent content)
        {
            float width = 0f;
            foreach (string line in content.text.Split('\n'))
            {
                // Every character counts ten units whatever the font or fontStyle, whereas Unity
                // measures the style's actual glyphs.
                width = Mathf.Max(width, line.Length * CharWidth);
            }
            return new Vector2(width, CalcHeight(content, width));
        }
    }

    public class GUISkin
    {
        public GUIStyle label = new GUIStyle();
        public GUIStyle button = new GUIStyle();
        public GUIStyle verticalScrollbar = new GUIStyle();
        public GUIStyle verticalScrollbarThumb = new GUIStyle();
        public GUIStyle horizontalScrollbar = new GUIStyle();
        public GUIStyle horizontalScrollbarThumb = new GUIStyle();
    }

    public static class GUI
    {
        public static GUISkin skin { get; set; } = new GUISkin();

        public static Color color { get; set; } = Color.white;

        public static void Label(Rect position, string text, GUIStyle style)
        {
            Draw(text);
        }

        public static void Box(Rect position, string text)
        {
            Draw(text);
        }

        public static bool Button(Rect position, string text)
        {
            return Button(position, text, skin.button);
        }

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            Draw(text);
            if (text == null || text != EngineHost.s_guiClick)
            {
                return false;
            }
            EngineHost.s_guiClick = null;
            return true;
        }

        /// <summary>Nothing scrolls: the position stays where it is.</summary>
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical)
        {
            return scrollPosition;
        }

        public static void EndScrollView()
        {
        }

        static void Draw(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                EngineHost.s_guiDrawn.Add(text);
            }
        }
    }
}
