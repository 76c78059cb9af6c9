/*
 * Builds the constellation and deep-sky lists from the "constellations" and "deepsky" tables every
 * time it is constructed. It reads the shared fields with SkyObject.Read and the rest field by
 * field. Unlike ObjectsDB, it caches nothing across instances.
 */
using System.Collections.Generic;

namespace Evrerel.StarWalk
{
    public class SkyObjects
    {
        // Indexed by id: the data lists them with ids 0, 1, 2...
        public List<Constellation> constellations = new List<Constellation>();
        public List<DeepSpaceObject> deepSpaceObjects = new List<DeepSpaceObject>();

        public SkyObjects()
        {
            foreach (var data in ObjectsDB.Load("constellations"))
            {
                var c = new Constellation();
                c.Read(data);
                c.latinName = ObjectsDB.Text(data, "latinName");
                c.numberOfStars = (int)ObjectsDB.Number(data, "stars");
                // Missing numeric keys become 0 through ObjectsDB.Number.
                c.scale = (float)ObjectsDB.Number(data, "scale");
                constellations.Add(c);
            }
            foreach (var data in ObjectsDB.Load("deepsky"))
            {
                var d = new DeepSpaceObject();
                d.Read(data);
                d.objectType = (int)ObjectsDB.Number(data, "type");
                d.dimension = (float)ObjectsDB.Number(data, "size");
                d.constellation = ObjectsDB.Text(data, "constellation");
                d.distance = ObjectsDB.Number(data, "distance");
                d.smallTextureURL = ObjectsDB.Text(data, "texture");
                // "atlas" is read with the indexer, so unlike the other keys it must be present.
                // It holds four numbers: x, y, width and height of the small texture in its atlas.
                var atlas = (List<object>)data["atlas"];
                d.smallTextureX = (float)ObjectsDB.Number(atlas[0]);
                d.smallTextureY = (float)ObjectsDB.Number(atlas[1]);
                d.smallTextureWidth = (float)ObjectsDB.Number(atlas[2]);
                d.smallTextureHeight = (float)ObjectsDB.Number(atlas[3]);
                deepSpaceObjects.Add(d);
            }
        }
    }
}
