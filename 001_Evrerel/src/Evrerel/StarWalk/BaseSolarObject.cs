using Evrerel.MathLib;

namespace Evrerel.StarWalk
{
	public class BaseSolarObject
	{
		public string Name;

		public Vector3D GetPosition(Navigator navigator)
		{
			throw new System.NotImplementedException();
		}
	}
}
