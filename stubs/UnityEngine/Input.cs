// Stand-in for the Unity engine: Input, touches, mouse and keys as the host feeds them
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        internal static Touch[] s_touches = new Touch[0];
        internal static HashSet<KeyCode> s_keysNext = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
        internal static Vector3 s_mousePosition;
        internal static bool s_mousePressed;
        static bool s_mouseHeld, s_mouseDown;

        // Touch 0 also works the mouse, as on a phone.
        internal static void BeginFrame()
        {
            s_keysDown = s_keysNext;
            s_keysNext = new HashSet<KeyCode>();
            bool held = s_mousePressed || s_touches.Length > 0;
            s_mouseDown = held && !s_mouseHeld;
            s_mouseHeld = held;
        }

        public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }
        public static int touchCount { get { return s_touches.Length; } }
        public static Touch GetTouch(int index) { return s_touches[index]; }

        public static Vector3 mousePosition
        {
            get { return s_touches.Length > 0 ? (Vector3)s_touches[0].position : s_mousePosition; }
        }

        public static bool GetMouseButton(int button) { return button == 0 && s_mouseHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_mouseDown; }

        public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }
    }
}
