namespace Evrerel.StarWalk
{
	public class PlanetObject
	{
		public string name;
		public int id;
		public float orrerySize;
		public float atmosphereColorR;
		public float atmosphereColorG;
		public float atmosphereColorB;
		public float atmosphereRadius;
	}
}
