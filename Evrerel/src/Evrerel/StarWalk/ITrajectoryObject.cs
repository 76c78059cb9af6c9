/*
 * Object giving its trajectory position for a date value, plus the observer position.
 */
using Evrerel.MathLib;

namespace Evrerel.StarWalk
{
    public interface ITrajectoryObject
    {
        Vector3D TrajectoryPosition(double JD);
        Vector3D TrajectoryObserver();
    }
}
