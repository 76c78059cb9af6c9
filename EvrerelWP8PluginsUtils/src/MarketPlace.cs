/*
 * Declares a non-static class with no members beyond its default constructor.
 */
namespace Evrerel.WP8Plugins.Utils
{
    public class MarketPlace
    {
    }
}
