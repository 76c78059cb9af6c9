/*
 * Builds a star from a data dictionary: the shared fields through Read, plus bv, a fixed Star type
 * and an icon loaded from Resources.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Evrerel.StarWalk
{
    // A named star: direction from RA/Dec, colour index B-V.
    public class StarObject : SkyObject
    {
        public float bv;

        public StarObject(Dictionary<string, object> data)
        {
            Read(data);
            bv = (float)ObjectsDB.Number(data, "bv");
        }

        public override SkyObjectType type
        {
            get { return SkyObjectType.Star; }
        }

        public override Texture Icon
        {
            // The texture is loaded again on every get, and the result is null if the resource is
            // missing or is not a Texture.
            get { return Resources.Load("Textures/Interface/Search/Stars/Star") as Texture; }
        }
    }
}
