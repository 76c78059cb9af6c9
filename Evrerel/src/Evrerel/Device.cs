using UnityEngine;

namespace Evrerel
{
	public static class Device
	{
		private static int quality = -1;

		/// <summary>
		/// One point per two cores, per GB of memory and per 512 MB of graphics memory; computed on first use.
		/// </summary>
		public static int Quality
		{
			get
			{
				if (quality < 0)
					quality = SystemInfo.processorCount / 2 + SystemInfo.systemMemorySize / 1024 + SystemInfo.graphicsMemorySize / 512;
				return quality;
			}
		}
	}
}
