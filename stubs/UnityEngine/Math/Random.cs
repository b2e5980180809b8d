// Stand-in for Unity's math types: Random, a seeded xorshift128 generator (fixed default seed so runs repeat).
using System;

namespace UnityEngine
{
    public static class Random
    {
        /// <summary>Seed used until InitState is called.</summary>
        public const int DefaultSeed = 12345;

        static readonly object s_Lock = new object();
        static uint s0, s1, s2, s3;

        static Random() { InitState(DefaultSeed); }

        /// <summary>Restarts the sequence: the same seed always gives the same numbers.</summary>
        public static void InitState(int seed)
        {
            lock (s_Lock)
            {
                s0 = (uint)seed;
                s1 = s0 * 1812433253u + 1u;
                s2 = s1 * 1812433253u + 1u;
                s3 = s2 * 1812433253u + 1u;
            }
        }

        static uint NextUInt()
        {
            lock (s_Lock)
            {
                uint t = s0 ^ (s0 << 11);
                s0 = s1; s1 = s2; s2 = s3;
                s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
                return s3;
            }
        }

        /// <summary>A float in [0, 1], both ends included.</summary>
        public static float value => (NextUInt() & 0x7FFFFFu) / 8388607f;

        /// <summary>A float in [min, max], both ends included.</summary>
        public static float Range(float minInclusive, float maxInclusive)
        {
            float t = value;
            return minInclusive + (maxInclusive - minInclusive) * t;
        }

        /// <summary>An int in [min, max); min when they are equal; in (max, min] when max is below min.</summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            if (minInclusive < maxExclusive)
            {
                uint span = (uint)((long)maxExclusive - minInclusive);
                return (int)(minInclusive + (long)(NextUInt() % span));
            }
            else
            {
                uint span = (uint)((long)minInclusive - maxExclusive);
                return (int)(minInclusive - (long)(NextUInt() % span));
            }
        }
    }
}
