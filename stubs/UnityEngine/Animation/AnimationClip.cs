// Stand-in for Unity's AnimationClip (UnityEngine): a name and a length; plays nothing.
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        [System.NonSerialized] private float m_Length;

        public AnimationClip() { }

        public AnimationClip(string name, float length) {
            this.name = name;
            m_Length = length;
        }

        public float length { get { return m_Length; } }
    }
}
