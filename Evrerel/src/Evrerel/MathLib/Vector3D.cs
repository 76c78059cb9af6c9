/*
 * Double-precision 3D vector with the arithmetic the sky math needs: length, normalizing, dot and
 * cross products, sum, difference and scaling. An implicit narrowing to UnityEngine.Vector3 lets
 * values pass straight into Unity calls.
 */
using System;

namespace Evrerel.MathLib
{
    public struct Vector3D
    {
        public double x;
        public double y;
        public double z;

        public Vector3D(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3D up
        {
            get { return new Vector3D(0, 1, 0); }
        }

        public double magnitude
        {
            get { return Math.Sqrt(x * x + y * y + z * z); }
        }

        public Vector3D normalized
        {
            get
            {
                double m = magnitude;
                // A zero vector comes back unchanged, so callers get (0,0,0) rather than a
                // division by zero.
                return m == 0 ? this : this * (1 / m);
            }
        }

        public static double Dot(Vector3D a, Vector3D b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }

        public static Vector3D Cross(Vector3D a, Vector3D b)
        {
            // Standard component formula: Cross((1,0,0), (0,1,0)) is (0,0,1).
            return new Vector3D(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }

        public static Vector3D operator +(Vector3D a, Vector3D b)
        {
            return new Vector3D(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3D operator -(Vector3D a, Vector3D b)
        {
            return new Vector3D(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3D operator *(Vector3D v, double s)
        {
            return new Vector3D(v.x * s, v.y * s, v.z * s);
        }

        /// <summary>
        /// Because this is implicit, any Vector3D given to a Unity API is narrowed to float without
        /// a visible cast.
        /// </summary>
        public static implicit operator UnityEngine.Vector3(Vector3D v)
        {
            return new UnityEngine.Vector3((float)v.x, (float)v.y, (float)v.z);
        }
    }
}
