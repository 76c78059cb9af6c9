/*
 * Declares an empty static class with no members in this namespace.
 */
using Evrerel.WP8Plugins.Utils;

namespace Evrerel.WP8Plugins.Utils
{
    public static class Device
    {
    }
}
