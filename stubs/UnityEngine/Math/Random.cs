// Stand-in for Unity's Random (UnityEngine): real math, no engine.
using System;

namespace UnityEngine
{
    // One shared generator; calling InitState makes the following draws repeat.
    public static class Random
    {
        private static System.Random s_Rng = new System.Random(Environment.TickCount);

        public static void InitState(int seed)
        {
            s_Rng = new System.Random(seed);
        }

        // 0..1, both ends included (23 random bits over 2^23 - 1, as Unity's generator).
        public static float value { get { return s_Rng.Next(0, 8388608) * (1f / 8388607f); } }

        // Both ends included.
        public static float Range(float min, float max)
        {
            float t = value;
            return min * t + (1f - t) * max;
        }

        // min included, max excluded; with max < min the result lies in (max, min]; min when equal.
        public static int Range(int min, int max)
        {
            if (min < max) return (int)(min + s_Rng.NextInt64((long)max - min));
            if (min > max) return (int)(min - s_Rng.NextInt64((long)min - max));
            return min;
        }

        [Obsolete("Use Random.Range instead")]
        public static int RandomRange(int min, int max) { return Range(min, max); }

        // As Unity's rotation: four components in -1..1, normalized.
        public static Quaternion rotation
        {
            get
            {
                Quaternion q = new Quaternion(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                float mag = Mathf.Sqrt(Quaternion.Dot(q, q));
                if (mag < 1E-05f) return Quaternion.identity;
                return new Quaternion(q.x / mag, q.y / mag, q.z / mag, q.w / mag);
            }
        }
    }
}
