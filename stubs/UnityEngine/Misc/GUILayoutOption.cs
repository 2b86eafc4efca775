// Stand-in for Unity's GUILayoutOption (UnityEngine): one immediate-mode layout option and its value.
namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
        internal readonly string m_Kind;
        internal readonly float m_Value;

        internal GUILayoutOption(string kind, float value) {
            m_Kind = kind;
            m_Value = value;
        }
    }
}
