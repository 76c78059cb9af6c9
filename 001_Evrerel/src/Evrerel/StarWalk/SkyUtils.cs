using UnityEngine;

namespace Evrerel.StarWalk
{
	public static class SkyUtils
	{
		public static Color ColorFromBV(float bv)
		{
			throw new System.NotImplementedException();
		}
	}
}
