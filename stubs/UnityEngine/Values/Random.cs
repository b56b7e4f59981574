// Stand-in for Unity's UnityEngine.Random (engine not available here): seedable, backed by its own System.Random.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();
        static int currentSeed;
        static readonly object gate = new object();

        public static void InitState(int seed) { lock (gate) { currentSeed = seed; rng = new System.Random(seed); } }

        public static int seed { get => currentSeed; set => InitState(value); }

        // A float in [0, 1] (both ends inclusive, as Unity's).
        public static float value { get { lock (gate) return (float)(rng.Next(0, 16777217) / 16777216.0); } }

        // Integers: max is exclusive (max <= min gives min).
        public static int Range(int min, int max) { if (max <= min) return min; lock (gate) return rng.Next(min, max); }

        // Floats: both ends inclusive.
        public static float Range(float min, float max) => min + (max - min) * value;
    }
}
