// Stand-in for Unity's immediate-mode GUI (GUI, GUIStyle, Font): it draws nothing; text fields keep the
// text they are given.
namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class Font : Object
    {
    }
    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }
    public class GUIStyle
    {
        public Font font { get; set; }
        public int fontSize { get; set; }
        public TextAnchor alignment { get; set; }
        public bool wordWrap { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public static class GUI
    {
        private static string focused = "";
        public static void BeginGroup(Rect r) { }
        public static void EndGroup() { }
        public static void DrawTexture(Rect r, Texture t) { }
        public static void DrawTextureWithTexCoords(Rect r, Texture t, Rect coords) { }
        public static string TextField(Rect r, string text, GUIStyle style) => text;
        public static string TextArea(Rect r, string text, GUIStyle style) => text;
        public static void SetNextControlName(string name) { }
        /// <summary>
        /// The focused field is never set, so this always returns the empty string; Unity returns
        /// the name given to the control that has keyboard focus.
        /// </summary>
        public static string GetNameOfFocusedControl() => focused;
    }
}
