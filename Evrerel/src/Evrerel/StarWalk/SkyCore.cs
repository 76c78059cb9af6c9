namespace Evrerel.StarWalk
{
    public static class SkyCore
    {
        private static SkyObjects s_objects;
        private static Navigator s_navigator;

        // The catalogue, loaded from Resources/Data on first use.
        public static SkyObjects objects
        {
            get
            {
                if (s_objects == null) s_objects = new SkyObjects();
                return s_objects;
            }
        }

        // The observer: a fixed place and the time of its creation until set otherwise.
        public static Navigator navigator
        {
            get
            {
                if (s_navigator == null) s_navigator = new Navigator();
                return s_navigator;
            }
            set { s_navigator = value; }
        }
    }
}
