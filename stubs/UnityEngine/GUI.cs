// Stand-in for the Unity engine: the immediate-mode GUI used by debug overlays. Nothing draws and nothing is pressed.
namespace UnityEngine
{
    public class GUIStyleState { public Color textColor { get; set; } = Color.black; }
    public class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
    }
    public static class GUI
    {
        public static bool Button(Rect position, string text, GUIStyle style) => false;
    }
}
