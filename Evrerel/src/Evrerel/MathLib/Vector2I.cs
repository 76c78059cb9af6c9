/*
 * Plain pair of integer x and y values with no behavior.
 */
namespace Evrerel.MathLib
{
    public struct Vector2I
    {
        public int x;
        public int y;
    }
}
