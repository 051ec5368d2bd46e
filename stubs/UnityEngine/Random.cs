// Stand-in for Unity's Random (UnityEngine): a seeded generator with the calls the game's scripts make.
namespace UnityEngine
{
    public static class Random
    {
        const int DefaultSeed = 12345;
        /// <summary>
        /// Every run starts from the same seed, unlike Unity, whose generator starts from a varying
        /// seed.
        /// </summary>
        static System.Random rng = new System.Random(DefaultSeed);

        internal static void ResetState() { rng = new System.Random(DefaultSeed); }

        public static float value => (float)(rng.Next() / (double)(int.MaxValue - 1));
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
        public static float Range(float min, float max) => min + (max - min) * value;

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1f) return v;
                }
            }
        }
    }
}
