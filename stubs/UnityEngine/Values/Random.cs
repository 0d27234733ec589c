// Stand-in for UnityEngine.Random (Unity engine): Range (int: max exclusive, float: max inclusive), seedable for repeatable runs.
namespace UnityEngine
{
    public static class Random
    {
        // A new seed each start, as Unity's; the setting STANDIN_SEED fixes it, so that a run can be repeated.
        static System.Random rng = int.TryParse(System.Environment.GetEnvironmentVariable("STANDIN_SEED"), out int seed) ? new System.Random(seed) : new System.Random();

        public static void InitState(int seed) { rng = new System.Random(seed); }

        public static float Range(float min, float max) => min + (max - min) * (rng.Next(0, (1 << 24) + 1) / (float)(1 << 24));

        public static int Range(int min, int max)
        {
            if (min < max) return (int)(min + rng.NextInt64((long)max - min));
            if (min > max) return (int)(min - rng.NextInt64((long)min - max));
            return min;
        }
    }
}
