// Stand-in for Unity's Mesh (UnityEngine): keeps its vertex arrays, submesh triangles and bounds; getters return copies.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        private Vector3[] m_Normals = new Vector3[0];
        private Vector4[] m_Tangents = new Vector4[0];
        private Vector2[] m_UV = new Vector2[0];
        private Vector2[] m_UV2 = new Vector2[0];
        private Color32[] m_Colors = new Color32[0];
        private List<int[]> m_SubMeshes = new List<int[]> { new int[0] };
        private Bounds m_Bounds;

        public Mesh() { }

        private static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }

        public Vector3[] vertices { get { return Copy(m_Vertices); } set { m_Vertices = Copy(value); } }
        public Vector3[] normals { get { return Copy(m_Normals); } set { m_Normals = Copy(value); } }
        public Vector4[] tangents { get { return Copy(m_Tangents); } set { m_Tangents = Copy(value); } }
        public Vector2[] uv { get { return Copy(m_UV); } set { m_UV = Copy(value); } }
        public Vector2[] uv2 { get { return Copy(m_UV2); } set { m_UV2 = Copy(value); } }
        public Color32[] colors32 { get { return Copy(m_Colors); } set { m_Colors = Copy(value); } }

        // One colour channel, as colors32.
        public Color[] colors {
            set {
                // This stub rounds each channel to 8 bits, whereas Unity keeps the floats given to
                // Mesh.colors.
                m_Colors = new Color32[value == null ? 0 : value.Length];
                for (int i = 0; i < m_Colors.Length; i++) m_Colors[i] = value[i];
            }
        }

        public int vertexCount { get { return m_Vertices.Length; } }

        public int subMeshCount {
            get { return m_SubMeshes.Count; }
            set {
                if (value < 0) {
                    Debug.LogError("Mesh.subMeshCount can't be negative.");
                    return;
                }
                while (m_SubMeshes.Count > value) m_SubMeshes.RemoveAt(m_SubMeshes.Count - 1);
                while (m_SubMeshes.Count < value) m_SubMeshes.Add(new int[0]);
            }
        }

        // All submeshes' indices in order; setting makes one submesh.
        public int[] triangles {
            get {
                var all = new List<int>();
                foreach (var s in m_SubMeshes) all.AddRange(s);
                return all.ToArray();
            }
            set {
                // This stub does not check indices against the vertex count, whereas Unity logs an
                // error and rejects indices that point past the vertices.
                m_SubMeshes = new List<int[]> { Copy(value) };
                RecalculateBounds();
            }
        }

        public int[] GetTriangles(int submesh) {
            if (submesh < 0 || submesh >= m_SubMeshes.Count) {
                Debug.LogError("Failed getting triangles. Submesh index is out of bounds.");
                return new int[0];
            }
            return Copy(m_SubMeshes[submesh]);
        }

        public void SetTriangles(int[] triangles, int submesh) {
            if (submesh < 0 || submesh >= m_SubMeshes.Count) {
                Debug.LogError("Failed setting triangles. Submesh index is out of bounds.");
                return;
            }
            // As with triangles, this stub stores indices past the vertex count without the error
            // Unity gives.
            m_SubMeshes[submesh] = Copy(triangles);
            RecalculateBounds();
        }

        public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }

        private void RecalculateBounds() {
            if (m_Vertices.Length == 0) {
                m_Bounds = new Bounds();
                return;
            }
            var b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (var v in m_Vertices) b.Encapsulate(v);
            m_Bounds = b;
        }

        public void Clear() {
            m_Vertices = new Vector3[0];
            m_Normals = new Vector3[0];
            m_Tangents = new Vector4[0];
            m_UV = new Vector2[0];
            m_UV2 = new Vector2[0];
            m_Colors = new Color32[0];
            m_SubMeshes = new List<int[]> { new int[0] };
            m_Bounds = new Bounds();
        }

        // The data stays readable here; nothing is uploaded.
        public void UploadMeshData(bool markNoLongerReadable) { }
    }
}
