// Stand-in for the Unity engine's UnityEngine.Random: not the engine; an own xorshift generator with a saveable state.
using System;

namespace UnityEngine
{
    public static class Random
    {
        [Serializable]
        public struct State
        {
            internal uint s0;
            internal uint s1;
            internal uint s2;
            internal uint s3;
        }

        private static State current = Seeded(Environment.TickCount);

        public static State state
        {
            get { return current; }
            set { current = value; }
        }

        public static void InitState(int seed)
        {
            current = Seeded(seed);
        }

        private static State Seeded(int seed)
        {
            State s = new State();
            uint v = (uint)seed;
            s.s0 = v;
            s.s1 = s.s0 * 1812433253u + 1u;
            s.s2 = s.s1 * 1812433253u + 1u;
            s.s3 = s.s2 * 1812433253u + 1u;
            if ((s.s0 | s.s1 | s.s2 | s.s3) == 0u) s.s3 = 1u;
            return s;
        }

        private static uint NextUInt()
        {
            uint t = current.s0 ^ (current.s0 << 11);
            current.s0 = current.s1;
            current.s1 = current.s2;
            current.s2 = current.s3;
            current.s3 = current.s3 ^ (current.s3 >> 19) ^ t ^ (t >> 8);
            return current.s3;
        }

        // Uniform in [0, 1], both ends included.
        private static float Next01()
        {
            return (NextUInt() & 0x7FFFFFu) / (float)0x7FFFFFu;
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * Next01();
        }

        // The maximum is excluded; equal bounds give min.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            if (minInclusive < maxExclusive)
            {
                uint span = (uint)(maxExclusive - minInclusive);
                return minInclusive + (int)(NextUInt() % span);
            }
            uint back = (uint)(minInclusive - maxExclusive);
            return minInclusive - (int)(NextUInt() % back);
        }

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

        public static Vector3 onUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = insideUnitSphere;
                    float sqr = p.sqrMagnitude;
                    if (sqr > 1E-06f) return p / (float)Math.Sqrt(sqr);
                }
            }
        }
    }
}
