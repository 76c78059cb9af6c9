/*
 * Moves value toward target by at most step without passing it: 0.9 toward 1 by step 0.25 gives 1,
 * and a value already at target stays there.
 */
using System;

namespace Evrerel.MathLib
{
    public static class MathEx
    {
        public static void go_to(ref float value, float target, float step)
        {
            if (value < target)
            {
                value = Math.Min(value + step, target);
            }
            else
            {
                value = Math.Max(value - step, target);
            }
        }
    }
}
