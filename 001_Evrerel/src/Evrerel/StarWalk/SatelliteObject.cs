namespace Evrerel.StarWalk
{
	public class SatelliteObject
	{
		public string modelName;
		public float baseRotationX;
		public float baseRotationY;
		public float baseRotationZ;
		public float baseRotationW;
		public float baseScale;
	}
}
