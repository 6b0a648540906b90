// Stand-in for the Unity engine: ScreenOrientation
namespace UnityEngine
{
    public enum ScreenOrientation
    {
        Unknown = 0,
        Portrait = 1,
        LandscapeLeft = 3,
        Landscape = 3
    }
}
