/*
 * Reads JSON tables from Resources/Data and caches planets, stars and satellites the first time
 * each list is used, building typed objects from the rows. Lookups are linear searches by id or
 * name; they return null when nothing matches and the first match when ids repeat. Number and Text
 * read fields with defaults, so a missing key gives 0 or null instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Evrerel.StarWalk
{
    // The tables of Resources/Data: planets (the Sun included), named stars and satellites.
    public static class ObjectsDB
    {
        private static List<PlanetObject> planets;
        private static List<StarObject> stars;
        private static List<SatelliteObject> satellites;

        public static List<PlanetObject> Planets
        {
            get
            {
                // Built on first access and kept for the rest of the run.
                if (planets == null) planets = Load("planets").ConvertAll(d => new PlanetObject(d));
                return planets;
            }
        }

        private static List<StarObject> Stars
        {
            get
            {
                if (stars == null) stars = Load("stars").ConvertAll(d => new StarObject(d));
                return stars;
            }
        }

        private static List<SatelliteObject> Satellites
        {
            get
            {
                if (satellites == null) satellites = Load("satellites").ConvertAll(d => new SatelliteObject(d));
                return satellites;
            }
        }

        public static PlanetObject GetPlanet(int id)
        {
            return Planets.Find(p => p.id == id);
        }

        public static PlanetObject GetPlanet(string name)
        {
            // Exact, case-sensitive comparison with the catalog name.
            return Planets.Find(p => p.name == name);
        }

        // Null for an unknown id.
        public static SatelliteObject GetSatellite(int id)
        {
            return Satellites.Find(s => s.id == id);
        }

        public static StarObject GetStarObject(int id)
        {
            return Stars.Find(s => s.id == id);
        }

        internal static List<Dictionary<string, object>> Load(string table)
        {
            var asset = (TextAsset)Resources.Load("Data/" + table);
            // The asset must exist and hold a JSON array of objects; otherwise the text access or
            // a cast throws.
            return ((List<object>)MiniJSON.Json.Deserialize(asset.text)).ConvertAll(o => (Dictionary<string, object>)o);
        }

        internal static double Number(object value)
        {
            // Uses the invariant culture, so numeric strings parse with '.' whatever the device
            // locale; boxed long and double values convert directly.
            return Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }

        internal static double Number(Dictionary<string, object> data, string key)
        {
            object value;
            return data.TryGetValue(key, out value) ? Number(value) : 0;
        }

        internal static string Text(Dictionary<string, object> data, string key)
        {
            object value;
            // A value that is not a string also gives null.
            return data.TryGetValue(key, out value) ? value as string : null;
        }
    }
}
