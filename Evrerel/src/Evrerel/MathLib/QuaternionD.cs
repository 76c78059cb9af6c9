/*
 * Double-precision quaternion with (x, y, z) as the vector part and w as the scalar part. It
 * builds rotations from an angle and axis or from forward and up directions, rotates Vector3D
 * values, and narrows to a float UnityEngine.Quaternion when a result goes to Unity. The rotation
 * formulas assume a unit quaternion, which AngleAxis and LookRotation produce.
 */
using System;

namespace Evrerel.MathLib
{
    public struct QuaternionD
    {
        public double x;
        public double y;
        public double z;
        public double w;

        public QuaternionD(double x, double y, double z, double w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        // angle in radians
        public static QuaternionD AngleAxis(double angle, Vector3D axis)
        {
            // A zero axis stays zero after normalized, so the result is (0, 0, 0, cos(angle/2)).
            Vector3D n = axis.normalized;
            double s = Math.Sin(angle / 2);
            return new QuaternionD(n.x * s, n.y * s, n.z * s, Math.Cos(angle / 2));
        }

        // Rotation whose z axis is forward and whose y axis lies in the plane of forward and up.
        public static QuaternionD LookRotation(Vector3D forward, Vector3D up)
        {
            // r, u and f are the columns of the rotation matrix. up must not be parallel to
            // forward, or r becomes the zero vector. Forward (0,0,1) with up (0,1,0) gives r
            // (1,0,0), u (0,1,0), trace 3, s 4 and the identity (0,0,0,1).
            Vector3D f = forward.normalized;
            Vector3D r = Vector3D.Cross(up, f).normalized;
            Vector3D u = Vector3D.Cross(f, r);
            double trace = r.x + u.y + f.z;
            double s;
            if (trace > 0)
            {
                s = Math.Sqrt(trace + 1) * 2;
                return new QuaternionD((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4);
            }
            // When the trace is not positive, the branch follows the largest diagonal entry, which
            // keeps s away from zero.
            if (r.x > u.y && r.x > f.z)
            {
                s = Math.Sqrt(1 + r.x - u.y - f.z) * 2;
                return new QuaternionD(s / 4, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
            }
            if (u.y > f.z)
            {
                s = Math.Sqrt(1 + u.y - r.x - f.z) * 2;
                return new QuaternionD((u.x + r.y) / s, s / 4, (f.y + u.z) / s, (f.x - r.z) / s);
            }
            s = Math.Sqrt(1 + f.z - r.x - u.y) * 2;
            return new QuaternionD((f.x + r.z) / s, (f.y + u.z) / s, s / 4, (r.y - u.x) / s);
        }

        public static QuaternionD Inverse(QuaternionD q)
        {
            // n is the squared norm, so for a unit quaternion this is the conjugate.
            double n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
            return new QuaternionD(-q.x / n, -q.y / n, -q.z / n, q.w / n);
        }

        public static Vector3D operator *(QuaternionD q, Vector3D v)
        {
            Vector3D axis = new Vector3D(q.x, q.y, q.z);
            // Computes v + 2w(a×v) + 2a×(a×v), where a is the vector part; this rotates v without
            // building a matrix.
            Vector3D t = Vector3D.Cross(axis, v) * 2;
            return v + t * q.w + Vector3D.Cross(axis, t);
        }

        public static explicit operator UnityEngine.Quaternion(QuaternionD q)
        {
            // Each component is narrowed to float, so double precision is lost here.
            return new UnityEngine.Quaternion((float)q.x, (float)q.y, (float)q.z, (float)q.w);
        }
    }
}
