using System;

namespace Evrerel.Network
{
	public class DownloadFile
	{
		public enum DownloadStatus
		{
			Complete,
			NotModified
		}

		public static void EnqueueLoadWithCheck(Uri uri, string localPath, Action<DownloadStatus> finished)
		{
			throw new NotImplementedException();
		}
	}
}
