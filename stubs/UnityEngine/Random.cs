// Stand-in for the Unity engine: Random, seeded with a fixed value so that runs repeat
namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_random = new System.Random(0);

        public static void InitState(int seed)
        {
            s_random = new System.Random(seed);
        }

        // max excluded
        public static int Range(int min, int max) { return min < max ? s_random.Next(min, max) : min; }

        public static float value { get { return (float)s_random.NextDouble(); } }
    }
}
