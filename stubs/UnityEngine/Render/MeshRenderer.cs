// Stand-in for Unity's MeshRenderer (UnityEngine): a Renderer of the sibling MeshFilter's mesh; draws nothing.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
