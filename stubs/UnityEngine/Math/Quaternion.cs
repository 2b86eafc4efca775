// Stand-in for Unity's Quaternion (UnityEngine): real math, no engine.
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        // Unity's order: Z first, then X, then Y (q = qY * qX * qZ); angles in degrees.
        public static Quaternion Euler(float x, float y, float z)
        {
            double hx = x * (Math.PI / 360.0), hy = y * (Math.PI / 360.0), hz = z * (Math.PI / 360.0);
            double sx = Math.Sin(hx), cx = Math.Cos(hx);
            double sy = Math.Sin(hy), cy = Math.Cos(hy);
            double sz = Math.Sin(hz), cz = Math.Cos(hz);
            return new Quaternion(
                (float)(cy * sx * cz + sy * cx * sz),
                (float)(sy * cx * cz - cy * sx * sz),
                (float)(cy * cx * sz - sy * sx * cz),
                (float)(cy * cx * cz + sy * sx * sz));
        }

        public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

        public Vector3 eulerAngles
        {
            get
            {
                double qx = x, qy = y, qz = z, qw = w;
                double n = qx * qx + qy * qy + qz * qz + qw * qw;
                if (n == 0.0) return Vector3.zero;
                double s = 2.0 / n;
                double m00 = 1.0 - s * (qy * qy + qz * qz), m01 = s * (qx * qy - qw * qz), m02 = s * (qx * qz + qw * qy);
                double m10 = s * (qx * qy + qw * qz), m11 = 1.0 - s * (qx * qx + qz * qz), m12 = s * (qy * qz - qw * qx);
                double m22 = 1.0 - s * (qx * qx + qy * qy);
                double ex, ey, ez;
                if (m12 < 0.999999)
                {
                    if (m12 > -0.999999)
                    {
                        ex = Math.Asin(-m12);
                        ey = Math.Atan2(m02, m22);
                        ez = Math.Atan2(m10, m11);
                    }
                    else
                    {
                        ex = Math.PI * 0.5;
                        ey = Math.Atan2(m01, m00);
                        ez = 0.0;
                    }
                }
                else
                {
                    ex = -Math.PI * 0.5;
                    ey = Math.Atan2(-m01, m00);
                    ez = 0.0;
                }
                const double r2d = 180.0 / Math.PI;
                return new Vector3(MakePositive((float)(ex * r2d)), MakePositive((float)(ey * r2d)), MakePositive((float)(ez * r2d)));
            }
        }

        private static float MakePositive(float angle)
        {
            const float negativeFlip = -0.005729578f;
            if (angle < negativeFlip) return angle + 360f;
            if (angle > 360f + negativeFlip) return angle - 360f;
            return angle;
        }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            if (axis.sqrMagnitude == 0f) return identity;
            Vector3 n = axis.normalized;
            double half = angle * (Math.PI / 360.0);
            float s = (float)Math.Sin(half);
            return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(half));
        }

        public static Quaternion LookRotation(Vector3 forward) { return LookRotation(forward, Vector3.up); }

        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            float mag = forward.magnitude;
            if (mag < 1E-05f) return identity; // Unity logs "Look rotation viewing vector is zero"
            Vector3 f = forward / mag;
            Vector3 r = Vector3.Cross(upwards, f);
            float rmag = r.magnitude;
            if (rmag < 1E-05f) return FromTo(Vector3.forward, f); // up parallel to forward: Unity falls back to from-to
            r /= rmag;
            Vector3 u = Vector3.Cross(f, r);
            return FromMatrix(r.x, u.x, f.x, r.y, u.y, f.y, r.z, u.z, f.z);
        }

        // from and to are unit vectors; builds the rotation matrix (Moller-Hughes) and converts it, as Unity does.
        private static Quaternion FromTo(Vector3 from, Vector3 to)
        {
            double e = Vector3.Dot(from, to);
            if (e > 1.0 - 1E-06) return identity;
            if (e < -1.0 + 1E-06)
            {
                // Opposite: half turn about an axis perpendicular to from.
                float ax = Math.Abs(from.x), ay = Math.Abs(from.y), az = Math.Abs(from.z);
                Vector3 pick = ax < ay ? (ax < az ? Vector3.right : Vector3.forward) : (ay < az ? Vector3.up : Vector3.forward);
                Vector3 a = Vector3.Cross(pick, from).normalized;
                return FromMatrix(
                    2f * a.x * a.x - 1f, 2f * a.x * a.y, 2f * a.x * a.z,
                    2f * a.y * a.x, 2f * a.y * a.y - 1f, 2f * a.y * a.z,
                    2f * a.z * a.x, 2f * a.z * a.y, 2f * a.z * a.z - 1f);
            }
            Vector3 v = Vector3.Cross(from, to);
            double h = 1.0 / (1.0 + e);
            return FromMatrix(
                e + h * v.x * v.x, h * v.x * v.y - v.z, h * v.x * v.z + v.y,
                h * v.x * v.y + v.z, e + h * v.y * v.y, h * v.y * v.z - v.x,
                h * v.x * v.z - v.y, h * v.y * v.z + v.x, e + h * v.z * v.z);
        }

        // Rotation matrix (row-major arguments) to quaternion, Shoemake's method.
        private static Quaternion FromMatrix(double m00, double m01, double m02, double m10, double m11, double m12, double m20, double m21, double m22)
        {
            double[,] m = { { m00, m01, m02 }, { m10, m11, m12 }, { m20, m21, m22 } };
            double[] q = new double[4];
            double trace = m00 + m11 + m22;
            if (trace > 0.0)
            {
                double root = Math.Sqrt(trace + 1.0);
                q[3] = 0.5 * root;
                root = 0.5 / root;
                q[0] = (m21 - m12) * root;
                q[1] = (m02 - m20) * root;
                q[2] = (m10 - m01) * root;
            }
            else
            {
                int i = 0;
                if (m11 > m00) i = 1;
                if (m22 > m[i, i]) i = 2;
                int j = (i + 1) % 3, k = (j + 1) % 3;
                double root = Math.Sqrt(m[i, i] - m[j, j] - m[k, k] + 1.0);
                q[i] = 0.5 * root;
                root = 0.5 / root;
                q[3] = (m[k, j] - m[j, k]) * root;
                q[j] = (m[j, i] + m[i, j]) * root;
                q[k] = (m[k, i] + m[i, k]) * root;
            }
            double len = Math.Sqrt(q[0] * q[0] + q[1] * q[1] + q[2] * q[2] + q[3] * q[3]);
            return new Quaternion((float)(q[0] / len), (float)(q[1] / len), (float)(q[2] / len), (float)(q[3] / len));
        }

        public static Quaternion Inverse(Quaternion rotation) { return new Quaternion(-rotation.x, -rotation.y, -rotation.z, rotation.w); }

        public static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

        public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
        {
            return new Quaternion(
                lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
                lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
                lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
                lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
        }

        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            float x2 = rotation.x * 2f, y2 = rotation.y * 2f, z2 = rotation.z * 2f;
            float xx = rotation.x * x2, yy = rotation.y * y2, zz = rotation.z * z2;
            float xy = rotation.x * y2, xz = rotation.x * z2, yz = rotation.y * z2;
            float wx = rotation.w * x2, wy = rotation.w * y2, wz = rotation.w * z2;
            return new Vector3(
                (1f - (yy + zz)) * point.x + (xy - wz) * point.y + (xz + wy) * point.z,
                (xy + wz) * point.x + (1f - (xx + zz)) * point.y + (yz - wx) * point.z,
                (xz - wy) * point.x + (yz + wx) * point.y + (1f - (xx + yy)) * point.z);
        }

        public override bool Equals(object other)
        {
            if (!(other is Quaternion)) return false;
            Quaternion q = (Quaternion)other;
            return x.Equals(q.x) && y.Equals(q.y) && z.Equals(q.z) && w.Equals(q.w);
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
        }
    }
}
