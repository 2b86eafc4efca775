// Stand-in for Unity's AudioClip (UnityEngine): a silent clip of a given length.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        private int m_Samples;
        private int m_Frequency;

        private AudioClip() { }

        public float length { get { return m_Frequency > 0 ? m_Samples / (float)m_Frequency : 0f; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
            var clip = new AudioClip();
            clip.name = name;
            clip.m_Samples = lengthSamples;
            clip.m_Frequency = frequency;
            return clip;
        }
    }
}
