// Stand-in for Unity's Material (UnityEngine): keeps the textures set by property name; draws nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        [Serializable]
        private struct Property
        {
            public int id;
            public Texture texture;
        }

        // A list of structs, so Instantiate gives the copy its own values.
        private List<Property> m_Properties = new List<Property>();

        private Material() { }

        public Material(Shader shader) { }

        public Texture mainTexture {
            get { return GetProperty(Shader.PropertyToID("_MainTex")).texture; }
            set { SetTexture("_MainTex", value); }
        }

        private Property GetProperty(int id) {
            foreach (var p in m_Properties) {
                if (p.id == id) return p;
            }
            return new Property { id = id };
        }

        private void SetProperty(Property p) {
            for (int i = 0; i < m_Properties.Count; i++) {
                if (m_Properties[i].id == p.id) {
                    m_Properties[i] = p;
                    return;
                }
            }
            m_Properties.Add(p);
        }

        public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }

        public void SetColor(int nameID, Color value) { SetVector(nameID, value); }

        public void SetVector(int nameID, Vector4 value) { }

        public void SetTexture(string name, Texture value) {
            var p = GetProperty(Shader.PropertyToID(name));
            p.texture = value;
            SetProperty(p);
        }

        // Nothing is drawn; the pass always counts as set.
        public bool SetPass(int pass) { return true; }
    }
}
