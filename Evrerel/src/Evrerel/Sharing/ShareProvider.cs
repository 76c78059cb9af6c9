namespace Evrerel.Sharing
{
	public static class ShareProvider
	{
		const string LinkKey = "SHARE_LINK";

		// The link that shared messages end with, from the strings; empty when the strings have none.
		public static string GetSharingMessageLink()
		{
			string link = Localization.Localize(LinkKey);
			return link == null || link == LinkKey ? string.Empty : link;
		}
	}
}
