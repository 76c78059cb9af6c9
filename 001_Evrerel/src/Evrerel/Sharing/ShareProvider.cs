namespace Evrerel.Sharing
{
	public static class ShareProvider
	{
		public static string GetSharingMessageLink()
		{
			throw new System.NotImplementedException();
		}
	}
}
