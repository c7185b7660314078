// Stand-in for UnityEngine.Random (Unity engine): seeded pseudo-random numbers backed by System.Random.
using System;

namespace UnityEngine
{
    public static class Random
    {
        [Serializable]
        public struct State
        {
            public int seed;
            public long draws;
        }

        static int seed;
        static long draws;
        /// <summary>
        /// The generator starts from seed 0, so every run repeats unless InitState is called,
        /// unlike Unity, which seeds from an arbitrary value at startup.
        /// </summary>
        static System.Random rng = new System.Random(0);

        public static void InitState(int seed) { Random.seed = seed; draws = 0; rng = new System.Random(seed); }

        /// <summary>
        /// The state is just the seed and a draw count, and setting it replays every draw one by
        /// one; Unity's state holds the generator's internal words and is restored directly.
        /// </summary>
        public static State state
        {
            get => new State { seed = seed, draws = draws };
            set { InitState(value.seed); for (long i = 0; i < value.draws; i++) rng.NextDouble(); draws = value.draws; }
        }

        static double Next() { draws++; return rng.NextDouble(); }

        public static float value => (float)Next();
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * (float)Next();
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive > minInclusive) return (int)(minInclusive + (long)(Next() * ((long)maxExclusive - minInclusive)));
            if (maxExclusive < minInclusive) return (int)(minInclusive - (long)(Next() * ((long)minInclusive - maxExclusive)));
            return minInclusive;
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                double z = Next() * 2.0 - 1.0, t = Next() * 2.0 * Math.PI, r = Math.Sqrt(Math.Max(0.0, 1.0 - z * z));
                return new Vector3((float)(r * Math.Cos(t)), (float)(r * Math.Sin(t)), (float)z);
            }
        }
        public static Vector3 insideUnitSphere => onUnitSphere * (float)Math.Pow(Next(), 1.0 / 3.0);
        public static Vector2 insideUnitCircle
        {
            get
            {
                double t = Next() * 2.0 * Math.PI, r = Math.Sqrt(Next());
                return new Vector2((float)(r * Math.Cos(t)), (float)(r * Math.Sin(t)));
            }
        }
        public static Quaternion rotationUniform
        {
            get
            {
                double u1 = Next(), u2 = Next() * 2.0 * Math.PI, u3 = Next() * 2.0 * Math.PI;
                double a = Math.Sqrt(1.0 - u1), b = Math.Sqrt(u1);
                return new Quaternion((float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)), (float)(b * Math.Sin(u3)), (float)(b * Math.Cos(u3)));
            }
        }
        public static Quaternion rotation => rotationUniform;

        public static Color ColorHSV() => ColorHSV(0f, 1f, 0f, 1f, 0f, 1f, 1f, 1f);
        public static Color ColorHSV(float hueMin, float hueMax) => ColorHSV(hueMin, hueMax, 0f, 1f, 0f, 1f, 1f, 1f);
        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax) => ColorHSV(hueMin, hueMax, saturationMin, saturationMax, 0f, 1f, 1f, 1f);
        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax) => ColorHSV(hueMin, hueMax, saturationMin, saturationMax, valueMin, valueMax, 1f, 1f);
        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax, float alphaMin, float alphaMax)
        {
            float h = Mathf.Lerp(hueMin, hueMax, value), s = Mathf.Lerp(saturationMin, saturationMax, value), v = Mathf.Lerp(valueMin, valueMax, value);
            Color result = Color.HSVToRGB(h, s, v, true);
            result.a = Mathf.Lerp(alphaMin, alphaMax, value);
            return result;
        }
    }
}
