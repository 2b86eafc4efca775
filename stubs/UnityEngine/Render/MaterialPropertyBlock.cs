// Stand-in for Unity's MaterialPropertyBlock (UnityEngine): takes values by property id; draws nothing.
namespace UnityEngine
{
    public class MaterialPropertyBlock
    {
        public MaterialPropertyBlock() { }

        public void Clear() { }

        public void SetColor(int nameID, Color value) { }

        public void SetFloat(int nameID, float value) { }
    }
}
