// Stand-in for Unity's AnimationCurve (UnityEngine): real math, no engine.
using System;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve
    {
        private Keyframe[] m_Keys;

        public AnimationCurve() { m_Keys = new Keyframe[0]; }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        /// <summary>
        /// This stub has only a setter; Unity's keys property also has a getter, which returns a
        /// copy of the keys.
        /// </summary>
        public Keyframe[] keys
        {
            set
            {
                Keyframe[] copy = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
                // Stable sort by time.
                for (int i = 1; i < copy.Length; i++)
                {
                    Keyframe k = copy[i];
                    int j = i - 1;
                    while (j >= 0 && copy[j].time > k.time) { copy[j + 1] = copy[j]; j--; }
                    copy[j + 1] = k;
                }
                m_Keys = copy;
            }
        }

        // Cubic Hermite between the two keys around time; clamped to the first/last key outside them.
        public float Evaluate(float time)
        {
            int n = m_Keys.Length;
            if (n == 0) return 0f;
            if (n == 1 || time <= m_Keys[0].time) return m_Keys[0].value;
            if (time >= m_Keys[n - 1].time) return m_Keys[n - 1].value;
            int lo = 0, hi = n - 1;
            while (hi - lo > 1)
            {
                int mid = (lo + hi) / 2;
                if (m_Keys[mid].time <= time) lo = mid; else hi = mid;
            }
            Keyframe k0 = m_Keys[lo], k1 = m_Keys[hi];
            float dx = k1.time - k0.time;
            if (dx <= 0f) return k0.value;
            float t = (time - k0.time) / dx;
            float m0 = k0.outTangent * dx, m1 = k1.inTangent * dx;
            if (float.IsInfinity(m0) || float.IsInfinity(m1)) return k0.value; // stepped key
            float t2 = t * t, t3 = t2 * t;
            float a = 2f * t3 - 3f * t2 + 1f, b = t3 - 2f * t2 + t, c = t3 - t2, d = -2f * t3 + 3f * t2;
            return a * k0.value + b * m0 + c * m1 + d * k1.value;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }
    }
}
