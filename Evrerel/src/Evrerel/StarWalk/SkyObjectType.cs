namespace Evrerel.StarWalk
{
	/// <summary>
	/// Types of the SkyObjects
	/// </summary>
	public enum SkyObjectType
	{
		/// <summary>
		/// None is 0, so an unset SkyObjectType reads as None; Comet is 9.
		/// </summary>
		None,
		Star,
		Planet,
		Constellation,
		DeepSpace,
		MeteorShower,
		Satellite,
		Asteroid,
		Dwarf,
		Comet,
		SearchObject
	}
}
