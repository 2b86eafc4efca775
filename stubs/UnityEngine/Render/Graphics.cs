// Stand-in for Unity's Graphics (UnityEngine): the draw calls the game makes; nothing is drawn or recorded.
namespace UnityEngine
{
    public static class Graphics
    {
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer) { }

        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera) { }

        public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix) { }

        public static void SetRenderTarget(RenderTexture rt) { }
    }
}
