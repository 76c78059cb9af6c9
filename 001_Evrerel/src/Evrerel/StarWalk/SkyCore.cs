namespace Evrerel.StarWalk
{
	public static class SkyCore
	{
		public static SkyObjects objects;
		public static Navigator navigator;
	}
}
