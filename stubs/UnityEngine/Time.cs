// Stand-in for the Unity engine: Time, driven by the fixed frame step of the player loop
namespace UnityEngine
{
    public static class Time
    {
        static float s_timeScale = 1f;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        public static float timeScale
        {
            get { return s_timeScale; }
            set { s_timeScale = value; }
        }

        // deltaTime is 0 while timeScale is 0; real time keeps running.
        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            realtimeSinceStartup += step;
            deltaTime = step * s_timeScale;
            time += deltaTime;
        }
    }
}
