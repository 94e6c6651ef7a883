// Stand-in for Unity's Random: seedable static random numbers (float Range max inclusive, int Range max exclusive), over System.Random.
using System;

namespace UnityEngine
{
    public static class Random
    {
        /// <summary>
        /// Unlike Unity's opaque generator state, this State holds only the seed and a count of
        /// draws, and setting state reseeds System.Random and replays that many draws, so restoring
        /// takes time in proportion to the count.
        /// </summary>
        [Serializable]
        public struct State
        {
            internal int seed;
            internal long draws;
        }

        static readonly object s_Lock = new object();
        static int s_Seed = Environment.TickCount ^ Guid.NewGuid().GetHashCode();
        static long s_Draws;
        static System.Random s_Rng = new System.Random(s_Seed);

        /// <summary>
        /// A given seed yields a different sequence than in Unity, since the numbers come from
        /// System.Random rather than Unity's own generator.
        /// </summary>
        public static void InitState(int seed)
        {
            lock (s_Lock) { s_Seed = seed; s_Draws = 0; s_Rng = new System.Random(seed); }
        }

        public static State state
        {
            get { lock (s_Lock) return new State { seed = s_Seed, draws = s_Draws }; }
            set
            {
                lock (s_Lock)
                {
                    s_Seed = value.seed; s_Draws = value.draws; s_Rng = new System.Random(value.seed);
                    for (long i = 0; i < value.draws; i++) s_Rng.NextDouble();
                }
            }
        }

        static double NextDouble()
        {
            lock (s_Lock) { s_Draws++; return s_Rng.NextDouble(); }
        }

        public static float value => (float)NextDouble();

        public static float Range(float minInclusive, float maxInclusive)
            => minInclusive + (maxInclusive - minInclusive) * value;

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive) return minInclusive;
            long span = (long)maxExclusive - minInclusive;
            long offset = (long)Math.Floor(NextDouble() * span);
            if (offset >= span) offset = span - 1;
            return (int)(minInclusive + offset);
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f);
                float angle = Range(0f, 2f * Mathf.PI);
                float r = (float)Math.Sqrt(Math.Max(0f, 1f - z * z));
                return new Vector3(r * (float)Math.Cos(angle), r * (float)Math.Sin(angle), z);
            }
        }

        public static Vector3 insideUnitSphere => onUnitSphere * (float)Math.Pow(value, 1.0 / 3.0);

        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = Range(0f, 2f * Mathf.PI);
                float r = (float)Math.Sqrt(value);
                return new Vector2(r * (float)Math.Cos(angle), r * (float)Math.Sin(angle));
            }
        }

        public static Quaternion rotationUniform
        {
            get
            {
                double u1 = NextDouble(), u2 = NextDouble() * 2 * Math.PI, u3 = NextDouble() * 2 * Math.PI;
                double a = Math.Sqrt(1 - u1), b = Math.Sqrt(u1);
                return new Quaternion((float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)), (float)(b * Math.Sin(u3)), (float)(b * Math.Cos(u3)));
            }
        }

        public static Quaternion rotation => rotationUniform;

        public static Color ColorHSV() => ColorHSV(0f, 1f, 0f, 1f, 0f, 1f, 1f, 1f);
        public static Color ColorHSV(float hueMin, float hueMax) => ColorHSV(hueMin, hueMax, 0f, 1f, 0f, 1f, 1f, 1f);
        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax)
            => ColorHSV(hueMin, hueMax, saturationMin, saturationMax, 0f, 1f, 1f, 1f);
        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax)
            => ColorHSV(hueMin, hueMax, saturationMin, saturationMax, valueMin, valueMax, 1f, 1f);
        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax, float alphaMin, float alphaMax)
        {
            float h = Mathf.Lerp(hueMin, hueMax, value);
            float s = Mathf.Lerp(saturationMin, saturationMax, value);
            float v = Mathf.Lerp(valueMin, valueMax, value);
            Color c = Color.HSVToRGB(h, s, v, true);
            c.a = Mathf.Lerp(alphaMin, alphaMax, value);
            return c;
        }
    }
}
