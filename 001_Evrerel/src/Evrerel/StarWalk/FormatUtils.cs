using System;

namespace Evrerel.StarWalk
{
	public static class FormatUtils
	{
		public static string HourToString(double hours)
		{
			throw new NotImplementedException();
		}

		public static string DegreeToString(double degrees, bool sign)
		{
			throw new NotImplementedException();
		}

		public static string FormatDistancePC(double parsecs)
		{
			throw new NotImplementedException();
		}
	}
}
