namespace Evrerel.StarWalk
{
    public abstract class StaticObject : SkyObject
    {
        public string constellation;
        // Parsecs from the Sun.
        public double distance;
        // A Resources path when the texture is bundled, else its download URL.
        public string smallTextureURL;
        public float smallTextureX;
        public float smallTextureY;
        public float smallTextureWidth;
        public float smallTextureHeight;
    }
}
