// Stand-in for UnityEngine.Input (Unity engine): key, mouse and touch state that the host or a test sets for the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only a few of Unity's key codes are present, each with the same number Unity gives it.
    /// </summary>
    public enum KeyCode
    {
        None = 0, Escape = 27, C = 99, X = 120, Z = 122,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        Mouse0 = 323,
        JoystickButton0 = 330, JoystickButton1 = 331, Joystick1Button1 = 351
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    /// <summary>
    /// Only finger, position and phase are carried, unlike Unity's Touch, which also has
    /// deltaPosition, tapCount and more.
    /// </summary>
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> nextDown = new HashSet<KeyCode>(), nextUp = new HashSet<KeyCode>(), once = new HashSet<KeyCode>();
        internal static readonly List<Touch> touches = new List<Touch>(), nextTouches = new List<Touch>();
        internal static Vector3 mouse, nextMouse;

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool anyKeyDown => down.Count > 0;

        public static bool GetMouseButton(int button) => held.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => down.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => up.Contains(KeyCode.Mouse0 + button);
        public static Vector3 mousePosition => mouse;

        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];

        // Start of a frame: what was set for it takes effect.
        internal static void BeginFrame()
        {
            foreach (var k in nextDown) if (held.Add(k)) down.Add(k);
            foreach (var k in nextUp) if (held.Remove(k)) up.Add(k);
            nextDown.Clear();
            nextUp.Clear();
            mouse = nextMouse;
            touches.Clear();
            touches.AddRange(nextTouches);
            nextTouches.Clear();
        }

        // End of a frame: "down" keys become held (or released next frame when only pressed), touches roll over.
        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            foreach (var k in once) if (held.Contains(k)) nextUp.Add(k);
            once.Clear();
            foreach (var t in touches)
                if (t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled && !nextTouches.Exists(n => n.fingerId == t.fingerId))
                    nextTouches.Add(new Touch { fingerId = t.fingerId, position = t.position, phase = TouchPhase.Stationary });
        }

        internal static void Reset()
        {
            held.Clear(); down.Clear(); up.Clear(); nextDown.Clear(); nextUp.Clear(); once.Clear();
            touches.Clear(); nextTouches.Clear();
            mouse = nextMouse = Vector3.zero;
        }
    }
}
