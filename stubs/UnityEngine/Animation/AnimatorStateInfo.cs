// Stand-in for Unity's AnimatorStateInfo (UnityEngine).
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private readonly string m_Name;
        private readonly float m_NormalizedTime;
        private readonly float m_Length;

        internal AnimatorStateInfo(string name, float normalizedTime, float length) {
            m_Name = name;
            m_NormalizedTime = normalizedTime;
            m_Length = length;
        }

        public float normalizedTime { get { return m_NormalizedTime; } }
        public float length { get { return m_Length; } }

        public bool IsName(string name) { return m_Name != null && m_Name == name; }
    }
}
