// Stand-in for Unity's MeshFilter (UnityEngine): keeps the mesh a renderer beside it would draw.
namespace UnityEngine
{
    public class MeshFilter : Component
    {
        private Mesh m_Mesh;

        public Mesh sharedMesh {
            get { return m_Mesh; }
            set { m_Mesh = value; }
        }
    }
}
