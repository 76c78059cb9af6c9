/*
 * Holds a named group of satellite categories, starting with an empty list that callers fill.
 */
using System.Collections.Generic;

namespace Evrerel.StarWalk
{
    public class SatellitesSection
    {
        public string name;
        public List<SatellitesCategory> categories;

        public SatellitesSection(string name)
        {
            this.name = name;
            this.categories = new List<SatellitesCategory>();
        }
    }
}
