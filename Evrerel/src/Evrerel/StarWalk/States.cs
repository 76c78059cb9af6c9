/*
 * Holds global display flags. The two visibility flags are private, and this class never sets
 * them, so they always report true. Any caller can switch info mode.
 */
namespace Evrerel.StarWalk
{
    public static class States
    {
        static bool linesVisible = true;
        static bool imageVisible = true;
        static bool infoMode = false;

        public static bool isConstellationLinesVisible
        {
            get { return linesVisible; }
        }

        public static bool isConstellationImageVisible
        {
            get { return imageVisible; }
        }

        public static bool isInfoMode
        {
            get { return infoMode; }
            set { infoMode = value; }
        }
    }
}
