namespace Evrerel.StarWalk
{
	public abstract class StaticObject : SkyObject
	{
		public string constellation;
		public double distance;
		public string smallTextureURL;
		public float smallTextureX;
		public float smallTextureY;
		public float smallTextureWidth;
		public float smallTextureHeight;
	}
}
