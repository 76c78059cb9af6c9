/*
 * Exposes static heading readings; both heading methods always return 0.
 */
namespace Evrerel.WP8Plugins.Utils
{
    public class Sensors
    {

        public static double MagneticHeading()
        {
            return 0;
        }

        public static double TrueHeading()
        {
            return 0;
        }

        /// <summary>
        /// Allocates a new array of length 3 on every call, so every element is 0.
        /// </summary>
        public static double[] RawData()
        {
            return new double[3];
        }
    }
}
