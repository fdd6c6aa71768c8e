// Stand-in for Unity's UnityEngine.Random (engine not available here).
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random rng = new System.Random();

        // In [0, 1], both ends included.
        public static float value { get { return rng.Next(0x1000001) / (float)0x1000000; } }

        // Both ends included.
        public static float Range(float min, float max) { return min + (max - min) * value; }

        // max excluded; with min > max the result lies in (max, min]; min == max gives min.
        public static int Range(int min, int max)
        {
            if (min < max) return rng.Next(min, max);
            return min > max ? min - rng.Next(min - max) : min;
        }
    }
}
