/*
 * Contract for a rotation model: spin and equator orientation at time t, plus a period.
 */
using Evrerel.MathLib;

namespace Evrerel.Astronomy.Planets.Celestia
{
    public interface RotationModel
    {
        QuaternionD ComputeSpin(double t);
        QuaternionD ComputeEquatorOrientation(double t);
        double Period { get; }
    }
}
