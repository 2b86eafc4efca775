// Stand-in for Unity's Gizmos (UnityEngine): editor drawing calls that draw nothing.
namespace UnityEngine
{
    public sealed class Gizmos
    {
        public static Color color { set { } }

        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawMesh(Mesh mesh) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
