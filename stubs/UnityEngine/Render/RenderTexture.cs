// Stand-in for Unity's RenderTexture (UnityEngine): a render target that keeps a pixel array (clear, as nothing draws).
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        private RenderTexture() { }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : base(width, height) { }
    }

    public enum RenderTextureFormat { ARGB32 = 0 }
}
