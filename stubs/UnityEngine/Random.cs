// Stand-in for the Unity engine: Random, seeded with a fixed value so that runs repeat
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random s_random = new System.Random(0);

        // max excluded
        public static int Range(int min, int max) { return min < max ? s_random.Next(min, max) : min; }

        public static float value { get { return (float)s_random.NextDouble(); } }
    }
}
