namespace Evrerel
{
	public static class Device
	{
		public static int Quality
		{
			get { throw new System.NotImplementedException(); }
		}
	}
}
