// Stand-in for Unity's Random (seedable pseudo-random numbers).
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random _rng = new System.Random();
        private static readonly object Gate = new object();

        // Integer range: min inclusive, max exclusive; max <= min gives min.
        public static int Range(int min, int max)
        {
            if (max <= min) return min;
            lock (Gate) return _rng.Next(min, max);
        }

        // Float range: both ends inclusive.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // A float in [0, 1], both ends inclusive.
        public static float value
        {
            get
            {
                lock (Gate) return (float)(_rng.Next(0, 16777217) / 16777216.0);
            }
        }
    }
}
