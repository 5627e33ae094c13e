// Stand-in for Unity's immediate-mode GUI (GUI, GUIStyle, GUIContent, Font): it draws nothing;
// GUI.Button answers true when the host clicks inside its rectangle in that frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }
    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
        public Texture2D background { get; set; }
    }
    public class GUIStyle
    {
        public GUIStyle() { }
        public GUIStyle(GUIStyle other) { font = other.font; fontSize = other.fontSize; alignment = other.alignment; wordWrap = other.wordWrap; normal.textColor = other.normal.textColor; }
        public Font font { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool wordWrap { get; set; }
        public bool richText { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public GUIStyleState hover { get; set; } = new GUIStyleState();
        public GUIStyleState active { get; set; } = new GUIStyleState();
        public Vector2 CalcSize(GUIContent c) => new Vector2((c.text ?? "").Length * fontSize * 0.5f, fontSize);
        public float CalcHeight(GUIContent c, float width) => fontSize;
    }
    public class GUIContent
    {
        public string text;
        public Texture image;
        public GUIContent() { }
        public GUIContent(string text) { this.text = text; }
        public GUIContent(Texture image) { this.image = image; }
    }

    public static class GUI
    {
        private static Vector2? click;
        private static string focused = "", nextName = "";
        private static readonly Stack<Vector2> groups = new Stack<Vector2>();
        public static Color color { get; set; } = Color.white;
        public static int depth { get; set; }
        public static bool enabled { get; set; } = true;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        /// <summary>Host: a click at a GUI point (top-left origin) in the next frame.</summary>
        public static void ClickAt(Vector2 guiPoint) => click = guiPoint;
        internal static void BeginFrame() { groups.Clear(); }
        private static Vector2 Offset => groups.Count == 0 ? Vector2.zero : groups.Peek();
        public static void BeginGroup(Rect r) => groups.Push(Offset + r.position);
        public static void EndGroup() { if (groups.Count > 0) groups.Pop(); }
        public static void DrawTexture(Rect r, Texture t) { }
        public static void DrawTexture(Rect r, Texture t, ScaleMode mode) { }
        public static void DrawTexture(Rect r, Texture t, ScaleMode mode, bool alphaBlend) { }
        public static void DrawTextureWithTexCoords(Rect r, Texture t, Rect coords) { }
        public static void DrawTextureWithTexCoords(Rect r, Texture t, Rect coords, bool alphaBlend) { }
        public static void Label(Rect r, string text) { }
        public static void Label(Rect r, string text, GUIStyle style) { }
        public static void Box(Rect r, string text) { }
        public static bool Button(Rect r, string text) => Clicked(r);
        public static bool Button(Rect r, Texture t) => Clicked(r);
        public static bool Button(Rect r, string text, GUIStyle style) => Clicked(r);
        private static bool Clicked(Rect r)
        {
            if (click == null || !new Rect(r.position + Offset, r.size).Contains(click.Value)) return false;
            click = null;
            return true;
        }
        public static string TextField(Rect r, string text) => text;
        public static string TextField(Rect r, string text, GUIStyle style) => text;
        public static string TextField(Rect r, string text, int max, GUIStyle style) => text;
        public static string TextArea(Rect r, string text) => text;
        public static string TextArea(Rect r, string text, GUIStyle style) => text;
        public static string TextArea(Rect r, string text, int max, GUIStyle style) => text;
        public static void SetNextControlName(string name) => nextName = name;
        public static string GetNameOfFocusedControl() => focused;
        public static void FocusControl(string name) => focused = name;
    }

    public struct Matrix4x4
    {
        public static Matrix4x4 identity => new Matrix4x4();
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) => new Matrix4x4();
    }
}
