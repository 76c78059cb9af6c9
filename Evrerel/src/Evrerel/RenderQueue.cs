/*
 * Render queue values matching Unity's built-in material queue numbers.
 */
namespace Evrerel
{
    public enum RenderQueue
    {
        Background = 1000,
        Geometry = 2000,
        AlphaTest = 2450,
        Transparent = 3000,
        Overlay = 4000
    }
}
