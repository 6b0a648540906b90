// Stand-in for the Unity engine: Screen, the size of a landscape phone display
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
        public static ScreenOrientation orientation { get { return ScreenOrientation.LandscapeLeft; } }
    }
}
