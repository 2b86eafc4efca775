// Stand-in for Unity's Renderer (UnityEngine): keeps its materials and enabled state; draws nothing.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private bool m_Enabled = true;
        private Material[] m_Materials = new Material[0];
        [NonSerialized] private bool m_MaterialInstanced;

        public bool enabled {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public Material sharedMaterial {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set {
                if (m_Materials.Length == 0) m_Materials = new Material[1];
                m_Materials[0] = value;
                m_MaterialInstanced = false;
            }
        }

        public Material[] sharedMaterials {
            set {
                m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
                m_MaterialInstanced = false;
            }
        }

        // The first get replaces the shared material with this renderer's own copy, as the engine does.
        public Material material {
            get {
                var shared = sharedMaterial;
                if (shared == null) return null;
                if (!m_MaterialInstanced) {
                    var copy = Object.Instantiate(shared);
                    copy.name = shared.name + " (Instance)";
                    m_Materials[0] = copy;
                    m_MaterialInstanced = true;
                }
                return m_Materials[0];
            }
        }

        /// <summary>
        /// This stub ignores the block, so the renderer keeps the material's own values; in Unity a
        /// property block overrides the material's values for this renderer alone, without making a
        /// copy of the material.
        /// </summary>
        public void SetPropertyBlock(MaterialPropertyBlock properties) { }

        // World box of the MeshFilter's mesh through the transform; without a mesh, an empty box at the position.
        public Bounds bounds {
            get {
                var t = transform;
                var filter = GetComponent<MeshFilter>();
                var mesh = filter != null ? filter.sharedMesh : null;
                if (mesh == null) return new Bounds(t.position, Vector3.zero);
                var local = mesh.bounds;
                var m = t.localToWorldMatrix;
                Vector3 min = local.min, max = local.max;
                var result = new Bounds(m.MultiplyPoint3x4(min), Vector3.zero);
                for (int i = 1; i < 8; i++) {
                    var corner = new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z);
                    result.Encapsulate(m.MultiplyPoint3x4(corner));
                }
                return result;
            }
        }
    }
}
