// Stand-in for UnityEngine's Random (engine stand-in; no Unity here).
using System;

namespace UnityEngine
{
    // One shared generator, reseeded by seed / InitState.
    public static class Random
    {
        private static int s_Seed = Environment.TickCount;
        /// <summary>
        /// The numbers come from System.Random, so a given seed gives a different sequence here
        /// than Unity's own generator does for the same seed.
        /// </summary>
        private static System.Random s_Generator = new System.Random(s_Seed);

        public static int seed
        {
            get { return s_Seed; }
            set { InitState(value); }
        }

        public static void InitState(int seed)
        {
            s_Seed = seed;
            s_Generator = new System.Random(seed);
        }

        // A float in [0, 1], both ends included.
        public static float value
        {
            get { return s_Generator.Next(0, 16777217) / 16777216f; }
        }

        // A float in [min, max], both ends included.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // An int in [min, max); min when they are equal. When max < min the
        // result lies in (max, min].
        public static int Range(int min, int max)
        {
            if (min == max)
            {
                return min;
            }
            if (min < max)
            {
                return (int)(min + NextLong((long)max - min));
            }
            return (int)(min - NextLong((long)min - max));
        }

        private static long NextLong(long count)
        {
            if (count <= int.MaxValue)
            {
                return s_Generator.Next((int)count);
            }
            return (long)(s_Generator.NextDouble() * count);
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (p.sqrMagnitude <= 1f)
                    {
                        return p;
                    }
                }
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    float sqr = p.sqrMagnitude;
                    if (sqr <= 1f && sqr > 1e-6f)
                    {
                        return p / (float)Math.Sqrt(sqr);
                    }
                }
            }
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                while (true)
                {
                    Vector2 p = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
                    if (p.sqrMagnitude <= 1f)
                    {
                        return p;
                    }
                }
            }
        }
    }
}
