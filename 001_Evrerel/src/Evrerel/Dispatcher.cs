namespace Evrerel
{
	public static class Dispatcher
	{
		public static void Add(System.Action action)
		{
			throw new System.NotImplementedException();
		}
	}
}
