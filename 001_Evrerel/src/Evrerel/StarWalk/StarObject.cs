namespace Evrerel.StarWalk
{
	public class StarObject
	{
		public float bv;
	}
}
