// Stand-in for Unity's MaterialPropertyBlock (UnityEngine): keeps the values set by property id.
using System.Collections.Generic;

namespace UnityEngine
{
    public class MaterialPropertyBlock
    {
        private Dictionary<int, Vector4> m_Values = new Dictionary<int, Vector4>();

        public MaterialPropertyBlock() { }

        internal MaterialPropertyBlock(MaterialPropertyBlock other) { m_Values = new Dictionary<int, Vector4>(other.m_Values); }

        public void Clear() { m_Values.Clear(); }

        public void SetColor(int nameID, Color value) { m_Values[nameID] = value; }

        public void SetFloat(int nameID, float value) { m_Values[nameID] = new Vector4(value, 0f, 0f, 0f); }
    }
}
