using Evrerel.MathLib;

namespace Evrerel.StarWalk
{
    // A body of the solar system as SolarScript moves it: its heliocentric position from its elements.
    public class BaseSolarObject
    {
        public string Name;
        private readonly PlanetObject planet;

        public BaseSolarObject(PlanetObject planet)
        {
            this.planet = planet;
            Name = planet.name;
        }

        public Vector3D GetPosition(Navigator navigator)
        {
            return planet.HeliocentricPosition(navigator.julianDate);
        }
    }
}
