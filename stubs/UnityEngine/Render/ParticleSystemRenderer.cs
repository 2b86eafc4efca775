// Stand-in for Unity's ParticleSystemRenderer (UnityEngine): a Renderer whose bounds sit at its position; draws nothing.
namespace UnityEngine
{
    public class ParticleSystemRenderer : Renderer
    {
    }
}
