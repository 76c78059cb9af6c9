/*
 * Curve kind flag plus spline points pairing a value and a direction.
 */
using UnityEngine;

namespace Evrerel.MathLib
{
    public enum Curve
    {
        NonLinear,
        Linear
    }

    public struct SplinePointD
    {
        public Vector3D val, dir;
    }

    public struct SplinePoint
    {
        public Vector3 val, dir;
    }
}
