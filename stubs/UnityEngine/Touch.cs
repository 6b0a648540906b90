// Stand-in for the Unity engine: Touch, one finger on the screen in a frame (the host's drag and pinch)
namespace UnityEngine
{
    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }
}
