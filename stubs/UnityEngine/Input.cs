// Stand-in for the Unity engine: Input, keys, fingers on the screen and a screen touch (mouse button 0 down) as the host feeds them, a frame at a time
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        internal static HashSet<KeyCode> s_keysNext = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
        internal static Queue<Touch[]> s_touchesNext = new Queue<Touch[]>();
        static Touch[] s_touches = new Touch[0];
        internal static bool s_mouseDownNext;
        static bool s_mouseDown;

        internal static void BeginFrame()
        {
            s_keysDown = s_keysNext;
            s_keysNext = new HashSet<KeyCode>();
            s_touches = s_touchesNext.Count > 0 ? s_touchesNext.Dequeue() : new Touch[0];
            s_mouseDown = s_mouseDownNext;
            s_mouseDownNext = false;
        }

        // The fingers on the screen this frame (a copy, as Unity's); no mouse button is held, Engine.PressMouseButton
        // presses button 0 for one frame.
        public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }
        public static int touchCount { get { return s_touches.Length; } }
        public static Touch GetTouch(int index) { return s_touches[index]; }

        public static Vector3 mousePosition { get { return Vector3.zero; } }

        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_mouseDown; }

        public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }
    }
}
