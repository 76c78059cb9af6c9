/*
 * Awake creates one child GameObject with a SolarGameObject for each planet in ObjectsDB.Planets.
 * Each one is given the camera found under /SkyViewer and stored by planet id for
 * GetSolarGameObject. GetBaseSolarObject does not use these objects; it wraps the planet record
 * found by name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Evrerel.StarWalk
{
    // The solar system layer: one SolarGameObject per planet of ObjectsDB (the Sun included).
    public class SolarScript : MonoBehaviour
    {
        private readonly Dictionary<int, SolarGameObject> solarObjects = new Dictionary<int, SolarGameObject>();

        void Awake()
        {
            // /SkyViewer must already exist when Awake runs, or Find returns null and this line
            // throws. The true argument also finds a camera that is inactive.
            var skyCamera = GameObject.Find("/SkyViewer").GetComponentInChildren<Camera>(true);
            foreach (var planet in ObjectsDB.Planets)
            {
                var g = new GameObject(planet.name);
                g.transform.parent = transform;
                var solar = g.AddComponent<SolarGameObject>();
                solar.planet = planet;
                solar.skyCamera = skyCamera;
                // If two planets share an id, the later one replaces the earlier one here, but
                // both GameObjects remain as children.
                solarObjects[planet.id] = solar;
            }
        }

        public BaseSolarObject GetBaseSolarObject(string planetName)
        {
            return new BaseSolarObject(ObjectsDB.GetPlanet(planetName));
        }

        public SolarGameObject GetSolarGameObject(int id)
        {
            // An id that Awake did not store throws KeyNotFoundException.
            return solarObjects[id];
        }
    }
}
