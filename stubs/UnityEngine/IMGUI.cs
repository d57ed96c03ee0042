// Stand-in for the Unity engine (4.x API): immediate-mode GUI; nothing is drawn and no control is ever clicked.
namespace UnityEngine
{
    public enum EventType { MouseDown = 0, MouseUp = 1, Layout = 8 }
    public enum FocusType { Passive = 2 }
    public enum FontStyle { Bold = 1, Italic = 2, BoldAndItalic = 3 }
    public enum TextAnchor { MiddleLeft = 3, MiddleCenter = 4 }

    public class Event
    {
        /// <summary>
        /// Unity's Event.current is null outside GUI code and changes with each input event, but
        /// this stub always returns the same Layout event with a zero mouse position.
        /// </summary>
        public static Event current { get; } = new Event();

        public EventType type { get; } = EventType.Layout;
        public Vector2 mousePosition { get; }

        /// <summary>
        /// The control ID is ignored and the single event type is returned.
        /// </summary>
        public EventType GetTypeForControl(int controlID) { return type; }
    }

    public class GUIContent
    {
        public GUIContent(string text) { this.text = text; }
        public GUIContent(Texture image) { this.image = image; text = ""; }
        public GUIContent(string text, Texture image) { this.text = text; this.image = image; }

        public string text { get; set; }
        public Texture image { get; set; }
    }

    public class GUIStyleState
    {
        public Texture2D background { get; set; }
        public Color textColor { get; set; } = Color.black;
    }

    public class RectOffset
    {
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }

        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }
    }

    public class GUIStyle
    {
        public GUIStyle() { }
        public GUIStyle(GUIStyle other)
        {
            if (other == null) return;
            name = other.name;
            normal = Copy(other.normal); hover = Copy(other.hover); active = Copy(other.active);
            onNormal = Copy(other.onNormal); onHover = Copy(other.onHover); onActive = Copy(other.onActive); onFocused = Copy(other.onFocused);
            border = new RectOffset(other.border.left, other.border.right, other.border.top, other.border.bottom);
            padding = new RectOffset(other.padding.left, other.padding.right, other.padding.top, other.padding.bottom);
            alignment = other.alignment; font = other.font; fontSize = other.fontSize; fontStyle = other.fontStyle;
            fixedWidth = other.fixedWidth; contentOffset = other.contentOffset;
        }

        private static GUIStyleState Copy(GUIStyleState s)
        {
            GUIStyleState c = new GUIStyleState();
            c.background = s.background;
            c.textColor = s.textColor;
            return c;
        }

        /// <summary>A style named after one of the skin's styles (only its name is kept).</summary>
        public static implicit operator GUIStyle(string str) { GUIStyle s = new GUIStyle(); s.name = str; return s; }

        public string name { get; set; } = "";
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public GUIStyleState hover { get; set; } = new GUIStyleState();
        public GUIStyleState active { get; set; } = new GUIStyleState();
        public GUIStyleState onNormal { get; set; } = new GUIStyleState();
        public GUIStyleState onHover { get; set; } = new GUIStyleState();
        public GUIStyleState onActive { get; set; } = new GUIStyleState();
        public GUIStyleState onFocused { get; set; } = new GUIStyleState();
        public RectOffset border { get; set; } = new RectOffset();
        public RectOffset padding { get; set; } = new RectOffset();
        public TextAnchor alignment { get; set; }
        public Font font { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public float fixedWidth { get; set; }
        public Vector2 contentOffset { get; set; }
    }

    public class GUISkin : ScriptableObject
    {
        public GUIStyle toggle { get; } = "toggle";
    }

    public class GUIUtility
    {
        private static int s_NextId = 1;

        public static int hotControl { get; set; }
        /// <summary>
        /// The hint and focus arguments are ignored and IDs keep growing, while Unity hands out IDs
        /// that start over with each GUI event.
        /// </summary>
        public static int GetControlID(int hint, FocusType focus) { return s_NextId++; }
    }

    public class GUI
    {
        public static GUISkin skin { get; } = new GUISkin();

        /// <summary>
        /// Label, Box and DrawTexture draw nothing, and every Button overload returns false.
        /// </summary>
        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static void Box(Rect position, string text, GUIStyle style) { }
        public static void DrawTexture(Rect position, Texture image) { }
        public static bool Button(Rect position, string text) { return false; }
        public static bool Button(Rect position, string text, GUIStyle style) { return false; }
        public static bool Button(Rect position, GUIContent content, GUIStyle style) { return false; }
        /// <summary>
        /// Toggle, TextField, HorizontalSlider and SelectionGrid return the value passed in, as if
        /// no input had arrived.
        /// </summary>
        public static bool Toggle(Rect position, bool value, string text) { return value; }
        public static bool Toggle(Rect position, bool value, string text, GUIStyle style) { return value; }
        public static string TextField(Rect position, string text) { return text; }
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return value; }
        public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount, GUIStyle style) { return selected; }
        /// <summary>
        /// BeginScrollView returns the position unchanged and opens no clipping area, so
        /// EndScrollView has nothing to close.
        /// </summary>
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
        public static void EndScrollView() { }
    }
}
