using System.Collections.Generic;

namespace Evrerel.StarWalk
{
	public class SkyObjects
	{
		public List<Constellation> constellations;
		public List<DeepSpaceObject> deepSpaceObjects;
	}
}
