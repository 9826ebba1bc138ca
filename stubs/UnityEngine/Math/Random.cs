// Stand-in for UnityEngine: Random (xorshift128 generator, main-thread use).
using System;

namespace UnityEngine
{
    public static class Random
    {
        [Serializable]
        public struct State { public int s0, s1, s2, s3; }

        static uint s0, s1, s2, s3;
        static Random() { InitState(Environment.TickCount); }

        public static void InitState(int seed)
        {
            // Spread the seed over the four words (MT-style initialisation), never all zero.
            s0 = (uint)seed;
            s1 = s0 * 1812433253u + 1u;
            s2 = s1 * 1812433253u + 1u;
            s3 = s2 * 1812433253u + 1u;
            if ((s0 | s1 | s2 | s3) == 0) s3 = 1;
        }

        public static State state
        {
            get => new State { s0 = (int)s0, s1 = (int)s1, s2 = (int)s2, s3 = (int)s3 };
            set { s0 = (uint)value.s0; s1 = (uint)value.s1; s2 = (uint)value.s2; s3 = (uint)value.s3; if ((s0 | s1 | s2 | s3) == 0) s3 = 1; }
        }

        static uint Next()
        {
            uint t = s0 ^ (s0 << 11);
            s0 = s1; s1 = s2; s2 = s3;
            s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
            return s3;
        }

        public static float value => (Next() & 0x7FFFFF) / 8388607f;
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive) return minInclusive;
            return (int)(minInclusive + (long)(Next() % (ulong)((long)maxExclusive - minInclusive)));
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f), a = Range(0f, 2f * Mathf.PI), r = (float)Math.Sqrt(Math.Max(0f, 1f - z * z));
                return new Vector3(r * (float)Math.Cos(a), r * (float)Math.Sin(a), z);
            }
        }
        public static Vector3 insideUnitSphere => onUnitSphere * (float)Math.Pow(value, 1.0 / 3.0);
        public static Vector2 insideUnitCircle
        {
            get { float a = Range(0f, 2f * Mathf.PI), r = (float)Math.Sqrt(value); return new Vector2(r * (float)Math.Cos(a), r * (float)Math.Sin(a)); }
        }
        public static Quaternion rotation
        {
            get
            {
                float u1 = value, u2 = Range(0f, 2f * Mathf.PI), u3 = Range(0f, 2f * Mathf.PI);
                float a = (float)Math.Sqrt(1f - u1), b = (float)Math.Sqrt(u1);
                return new Quaternion(a * (float)Math.Sin(u2), a * (float)Math.Cos(u2), b * (float)Math.Sin(u3), b * (float)Math.Cos(u3));
            }
        }
        public static Quaternion rotationUniform => rotation;

        public static Color ColorHSV() => ColorHSV(0f, 1f, 0f, 1f, 0f, 1f, 1f, 1f);
        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax, float alphaMin = 1f, float alphaMax = 1f)
        {
            Color c = Color.HSVToRGB(Mathf.Lerp(hueMin, hueMax, value), Mathf.Lerp(saturationMin, saturationMax, value), Mathf.Lerp(valueMin, valueMax, value), true);
            c.a = Mathf.Lerp(alphaMin, alphaMax, value);
            return c;
        }
    }
}
