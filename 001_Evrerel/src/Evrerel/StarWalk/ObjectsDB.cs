using System;

namespace Evrerel.StarWalk
{
	public static class ObjectsDB
	{
		public static PlanetObject GetPlanet(int id)
		{
			throw new NotImplementedException();
		}

		public static SatelliteObject GetSatellite(int id)
		{
			throw new NotImplementedException();
		}

		public static StarObject GetStarObject(int id)
		{
			throw new NotImplementedException();
		}
	}
}
