// Stand-in for the Unity engine: Input, keys and a screen touch (mouse button 0 down) as the host feeds them
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        internal static HashSet<KeyCode> s_keysNext = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
        internal static bool s_mouseDownNext;
        static bool s_mouseDown;

        internal static void BeginFrame()
        {
            s_keysDown = s_keysNext;
            s_keysNext = new HashSet<KeyCode>();
            s_mouseDown = s_mouseDownNext;
            s_mouseDownNext = false;
        }

        // No finger is on the screen and no mouse button is held; Engine.TouchScreen presses button 0 for one frame.
        public static Touch[] touches { get { return new Touch[0]; } }
        public static int touchCount { get { return 0; } }
        public static Touch GetTouch(int index) { return touches[index]; }

        public static Vector3 mousePosition { get { return Vector3.zero; } }

        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_mouseDown; }

        public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }
    }
}
