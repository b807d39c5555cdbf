// Stand-in for Unity (UnityEngine): Random, seedable with InitState so a run can be repeated.
using System;

namespace UnityEngine
{
    public static class Random
    {
        /// <summary>
        /// Seeded with 0 from the start, so every run repeats unless reseeded; Unity picks a fresh
        /// seed at startup.
        /// </summary>
        static System.Random _random = new System.Random(0);

        public static void InitState(int seed) => _random = new System.Random(seed);

        public static float value => (float)_random.NextDouble();

        public static int Range(int min, int max) =>
            min < max ? _random.Next(min, max) : min > max ? min - _random.Next(0, min - max) : min;

        public static float Range(float min, float max) => min + (max - min) * value;

        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = _random.NextDouble() * 2 * Math.PI, r = Math.Sqrt(_random.NextDouble());
                return new Vector2((float)(r * Math.Cos(angle)), (float)(r * Math.Sin(angle)));
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                double z = _random.NextDouble() * 2 - 1, angle = _random.NextDouble() * 2 * Math.PI, r = Math.Sqrt(1 - z * z);
                return new Vector3((float)(r * Math.Cos(angle)), (float)(r * Math.Sin(angle)), (float)z);
            }
        }
    }
}
