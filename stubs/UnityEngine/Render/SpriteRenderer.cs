// Stand-in for Unity's SpriteRenderer (UnityEngine): a Renderer with nothing of its own; draws nothing.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
    }
}
