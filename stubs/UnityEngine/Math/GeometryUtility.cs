// Stand-in for Unity's GeometryUtility (UnityEngine): real math, no engine.
using System;

namespace UnityEngine
{
    public static partial class GeometryUtility
    {
        // Gribb/Hartmann: planes from the rows of the matrix, normals inward and of unit length;
        // order left, right, bottom, top, near, far.
        public static Plane[] CalculateFrustumPlanes(Matrix4x4 worldToProjectionMatrix)
        {
            Matrix4x4 m = worldToProjectionMatrix;
            Vector4 r0 = m.GetRow(0), r1 = m.GetRow(1), r2 = m.GetRow(2), r3 = m.GetRow(3);
            return new Plane[]
            {
                MakePlane(r3 + r0), MakePlane(r3 - r0),
                MakePlane(r3 + r1), MakePlane(r3 - r1),
                MakePlane(r3 + r2), MakePlane(r3 - r2),
            };
        }

        private static Plane MakePlane(Vector4 p)
        {
            Vector3 n = new Vector3(p.x, p.y, p.z);
            float len = n.magnitude;
            if (len == 0f) return new Plane(n, p.w);
            return new Plane(n / len, p.w / len);
        }

        // False when the box lies wholly behind any one plane.
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            Vector3 c = bounds.center, e = bounds.extents;
            for (int i = 0; i < planes.Length; i++)
            {
                Vector3 n = planes[i].normal;
                float dist = n.x * c.x + n.y * c.y + n.z * c.z + planes[i].distance;
                float radius = e.x * Math.Abs(n.x) + e.y * Math.Abs(n.y) + e.z * Math.Abs(n.z);
                if (dist + radius < 0f) return false;
            }
            return true;
        }
    }
}
