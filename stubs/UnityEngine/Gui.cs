// Stands in for the Unity 4 engine's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUISkin). Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        static GUISkin s;
        public static GUISkin skin { get => s ??= new GUISkin(); set => s = value; }
        public static int depth;
        public static Color color = Color.white;
        public static void Box(Rect position, string text, GUIStyle style = null) { }
        public static void Label(Rect position, string text, GUIStyle style = null) { }
        public static void Label(Rect position, Texture image, GUIStyle style = null) { }

        // True in the frame the left button is released over the rect (GUI y runs down from the top).
        public static bool Button(Rect position, string text)
        {
            if (!Input.GetMouseButtonUp(0)) return false;
            Vector3 m = Input.mousePosition;
            return position.Contains(new Vector2(m.x, Screen.height - m.y));
        }
    }

    public static class GUILayout
    {
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void FlexibleSpace() { }
        public static void Label(string text, params GUILayoutOption[] options) { }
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
