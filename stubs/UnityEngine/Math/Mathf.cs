// Stand-in for UnityEngine's Mathf and Random, written for Carbon's scripts; not Unity's code.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;
        public const float Rad2Deg = 180f / MathF.PI;
        public const float Deg2Rad = MathF.PI / 180f;

        public static float Abs(float f) => MathF.Abs(f);
        public static int Abs(int i) => Math.Abs(i);
        public static float Atan2(float y, float x) => MathF.Atan2(y, x);
        public static float Ceil(float f) => MathF.Ceiling(f);

        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
        public static float Clamp01(float value) => Clamp(value, 0f, 1f);
    }

    // Global random source for the scripts; Random.InitState makes runs repeatable.
    public static class Random
    {
        static System.Random source = new System.Random();

        public static void InitState(int seed) { source = new System.Random(seed); }

        // A number in [0, 1].
        public static float value => (float)source.NextDouble();

        // min inclusive, max exclusive; returns min when the range is empty.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive <= maxExclusive) return minInclusive == maxExclusive ? minInclusive : source.Next(minInclusive, maxExclusive);
            // Reversed bounds: a number in (maxExclusive, minInclusive].
            return (int)(minInclusive - source.NextInt64((long)minInclusive - maxExclusive));
        }

        // Both ends inclusive.
        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (maxInclusive - minInclusive) * value;
    }
}
