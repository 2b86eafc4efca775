// Stand-in for Unity's AnimatorStateInfo (UnityEngine).
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private readonly string m_Name;
        private readonly float m_NormalizedTime;

        internal AnimatorStateInfo(string name, float normalizedTime) {
            m_Name = name;
            m_NormalizedTime = normalizedTime;
        }

        public float normalizedTime { get { return m_NormalizedTime; } }

        public bool IsName(string name) { return m_Name != null && m_Name == name; }
    }
}
