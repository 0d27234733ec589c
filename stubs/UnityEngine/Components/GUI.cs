// Stand-in for UnityEngine.GUI, GUIStyle, GUIStyleState and Gizmos (Unity engine): immediate-mode drawing that draws nothing.
namespace UnityEngine
{
    /// <summary>
    /// Callable anywhere here; Unity allows GUI calls only from inside OnGUI.
    /// </summary>
    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static string TextArea(Rect position, string text) => text;
    }

    public class GUIStyle
    {
        public int fontSize { get; set; }
        public GUIStyleState normal { get; } = new GUIStyleState();
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
