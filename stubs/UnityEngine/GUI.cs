// Stand-in for Unity's immediate-mode GUI: each control drawn is recorded by its text, and a
// button returns true when the host has pressed it. Nothing is rendered. See README.md.
namespace UnityEngine
{
    public class GUIStyle
    {
        public int fontSize;
        public bool wordWrap;
    }

    public sealed class GUILayoutOption
    {
    }

    public static class GUI
    {
        public static Color color = Color.white;
        public static bool enabled = true;
        public static int depth;

        internal static bool Draw(string text)
        {
            Host.DrawnControls.Add(text);
            if (Host.pressedControl != null && Host.pressedControl == text && enabled)
            {
                Host.pressedControl = null;
                return true;
            }
            return false;
        }

        public static bool Button(Rect position, string text) { return Draw(text); }

        public static bool Button(Rect position, string text, GUIStyle style) { return Draw(text); }

        public static bool Button(Rect position, Texture image) { return Draw(image == null ? "" : image.name); }

        public static void Label(Rect position, string text) { Draw(text); }

        public static void Label(Rect position, string text, GUIStyle style) { Draw(text); }

        public static void Box(Rect position, string text) { Draw(text); }

        public static void DrawTexture(Rect position, Texture image) { }
    }

    public static class GUILayout
    {
        public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Draw(text); }

        public static void Label(string text, params GUILayoutOption[] options) { GUI.Draw(text); }

        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }

        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }

        public static void BeginArea(Rect screenRect) { }

        public static void EndArea() { }

        public static void BeginHorizontal(params GUILayoutOption[] options) { }

        public static void EndHorizontal() { }

        public static void BeginVertical(params GUILayoutOption[] options) { }

        public static void EndVertical() { }
    }
}
