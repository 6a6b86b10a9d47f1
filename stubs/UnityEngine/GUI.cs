// Stand-in for Unity's immediate-mode GUI: a button returns true when the host has pressed
// it by its text. Nothing is rendered. See README.md.
namespace UnityEngine
{
    public static class GUI
    {
        public static GUISkin skin { get; set; }

        public static void DrawTexture(Rect position, Texture image) { }

        public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { }

        public static bool Button(Rect position, string text)
        {
            if (Host.pressedControl == null || Host.pressedControl != text)
                return false;
            Host.pressedControl = null;
            return true;
        }
    }

    /// <summary>The look of the GUI's controls; nothing is drawn with it.</summary>
    public class GUISkin : Object
    {
    }

    public sealed class GUILayoutOption
    {
        internal GUILayoutOption() { }
    }

    /// <summary>Automatic layout; nothing is laid out: a button returns true as GUI.Button does.</summary>
    public static class GUILayout
    {
        public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Button(new Rect(), text); }

        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
    }
}
