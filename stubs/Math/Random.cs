// Stand-in for the Unity engine: UnityEngine.Random, on one System.Random that tests can seed.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random generator = new System.Random();

        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        /// <summary>
        /// A number in min..max, max included.
        /// </summary>
        public static float Range(float min, float max) => min + (max - min) * value;

        /// <summary>
        /// A whole number from min up to max, max excluded (min when max is not above it).
        /// </summary>
        public static int Range(int min, int max) => max > min ? generator.Next(min, max) : min;

        public static float value => (float)(generator.Next(0, 16777217) / 16777216.0);

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 v;
                do
                {
                    v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                }
                while (v.sqrMagnitude > 1f);
                return v;
            }
        }
    }
}
