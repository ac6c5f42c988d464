// Stands in for the Unity 4 engine's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUISkin). Nothing is drawn; the texts
// of the last OnGUI pass are kept for the player's show.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        static GUISkin s;
        public static GUISkin skin { get => s ??= new GUISkin(); set => s = value; }
        public static int depth;
        public static Color color = Color.white;
        internal static readonly List<string> texts = new List<string>();
        public static void Box(Rect position, string text, GUIStyle style = null) { texts.Add(text); }
        public static void Label(Rect position, string text, GUIStyle style = null) { texts.Add(text); }
        public static void Label(Rect position, Texture image, GUIStyle style = null) { }

        // True in the frame the left button is released over the rect when it was also pressed there (GUI y runs down).
        public static bool Button(Rect position, string text)
        {
            texts.Add(text);
            return Input.GetMouseButtonUp(0) && Inside(position, Input.pressPosition) && Inside(position, Input.mousePosition);
        }
        static bool Inside(Rect r, Vector3 m) { return r.Contains(new Vector2(m.x, Screen.height - m.y)); }
    }

    public static class GUILayout
    {
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void FlexibleSpace() { }
        public static void Label(string text, params GUILayoutOption[] options) { GUI.texts.Add(text); }
        public static GUILayoutOption Width(float width) => new GUILayoutOption();
    }

    public sealed class GUILayoutOption { }

    public class GUIStyleState
    {
        public Texture2D background;
        public Color textColor = Color.black;
    }

    public class RectOffset
    {
        public int left, right, top, bottom;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public RectOffset border = new RectOffset();
        public int fontSize;
    }

    public class GUISkin
    {
        readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>();
        public GUIStyle GetStyle(string styleName) =>
            styles.TryGetValue(styleName, out var st) ? st : styles[styleName] = new GUIStyle();
    }
}
