/*
 * Exposes three static network-status flags; each getter returns false unconditionally, regardless
 * of device state.
 */
namespace Evrerel.WP8Plugins.Utils
{
	public sealed class Reachability
	{


		public static bool IsNetworkAvailable
		{
			get
			{

				return false;
			}
		}

		public static bool IsWifiEnabled
		{
			get
			{

				return false;

			}
		}


		public static bool IsCellularDataEnabled
		{
			get
			{
				return false;
			}
		}

	}
}
