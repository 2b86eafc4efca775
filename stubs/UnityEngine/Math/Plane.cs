// Stand-in for Unity's Plane (UnityEngine): real math, no engine.
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Plane
    {
        private Vector3 m_Normal;
        private float m_Distance;

        public Plane(Vector3 inNormal, float d)
        {
            m_Normal = inNormal.normalized;
            m_Distance = d;
        }

        /// <summary>
        /// Read-only in this stub; Unity's Plane also lets normal and distance be set.
        /// </summary>
        public Vector3 normal { get { return m_Normal; } }
        public float distance { get { return m_Distance; } }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "(normal:({0:F1}, {1:F1}, {2:F1}), distance:{3:F1})", m_Normal.x, m_Normal.y, m_Normal.z, m_Distance);
        }
    }
}
