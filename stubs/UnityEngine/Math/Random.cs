// Stand-in for UnityEngine.Random: seeded from the clock at launch, as Unity is, or from RANDOM_SEED.
namespace UnityEngine {
    public static class Random {
        static System.Random rng = new System.Random(int.TryParse(System.Environment.GetEnvironmentVariable("RANDOM_SEED"), out int seed) ? seed : System.Environment.TickCount);

        public static void InitState (int seed) { rng = new System.Random(seed); }

        // int: max exclusive; float: both ends included
        public static int Range (int min, int max) { return max > min ? rng.Next(min, max) : min; }
        public static float Range (float min, float max) { return min + (max - min) * (float)(rng.Next(0, 16777217) / 16777216.0); }
    }
}
