// Stand-in for UnityEngine.Random: one shared seedable generator (seed 0 at start, so runs repeat).
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random rng = new System.Random(0);

        // Restarts the shared sequence from `seed`.
        public static void InitState(int seed) => rng = new System.Random(seed);

        // A float in [0, 1], both ends included.
        public static float value => (float)(rng.Next() / (double)(int.MaxValue - 1));

        // min inclusive, max exclusive; returns min when they are equal, and a value in (max, min] when max < min.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            if (minInclusive < maxExclusive) return rng.Next(minInclusive, maxExclusive);
            return rng.Next(maxExclusive, minInclusive) + 1;
        }

        // Both ends included.
        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (maxInclusive - minInclusive) * value;

        // A uniformly random point inside the sphere of radius 1.
        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (p.sqrMagnitude <= 1f) return p;
                }
            }
        }
    }
}
