/*
 * Exposes a static logical DPI reading that always returns 0.0f.
 */
namespace Evrerel.WP8Plugins.Utils
{
    public class DPI
    {
        public static float LogicalDpi
        {
            get
            {
                return 0.0f;
            }
        }
    }
}
