// Stand-in for Unity's Texture (UnityEngine): the base of textures, with their size.
namespace UnityEngine
{
    public class Texture : Object
    {
        internal int m_Width;
        internal int m_Height;
        // Bottom row first, as the engine counts pixels.
        internal Color32[] m_Pixels = new Color32[0];

        internal Texture() { }

        internal Texture(int width, int height) {
            m_Width = width;
            m_Height = height;
            m_Pixels = new Color32[System.Math.Max(0, width) * System.Math.Max(0, height)];
        }

        public int width { get { return m_Width; } }
        public int height { get { return m_Height; } }
    }
}
