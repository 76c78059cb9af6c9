/*
 * Describes a deep-space object for info and search views. It has an apparent size floored at 0.1,
 * a position at a fixed scale along its direction, and a target zoom based on size. Its facts are
 * keyed by tag and type, and its title joins the tag with a localized name, or with the type name
 * if there is none.
 */
using System;
using UnityEngine;
using Evrerel.MathLib;

namespace Evrerel.StarWalk {

  [Serializable]
  public class DeepSpaceObject : StaticObject, IInfoObject {
    private float _dimension;

    public int objectType { get; set; }
    public float dimension { get {
      // The floor keeps a zero or negative stored size away from TargetScale and the mesh size.
      return Mathf.Max(_dimension, 0.1f);
    }
    set {
      _dimension = value;
    }}
    /// <summary>
    /// The position is direction scaled by 16384, whatever the distance field holds.
    /// </summary>
    override public Vector3D position { get { return direction*16384; } }

    public DeepSpaceObject(): base() {}

    override public SkyObjectType type { get { 
      return SkyObjectType.DeepSpace;
    } }

    override public float TargetScale {
      // Larger objects get a smaller target scale: dimension 2 gives 1 - 2/5 = 0.6, and 5 or more
      // gives 0.
      get { return Mathf.Clamp01(1 - (dimension < 0.1f ? 0 : dimension)/5.0f);}
    }
    override public float InfoScale { get { return TargetScale;}}


    public string[] GetFactsIdentifiers () {
      return new string[] { tag, "Mtype" + objectType.ToString() };
    }

    public string GetFiguresKind () { return "dso"; }

    public string GetValueForKey (string key) {
      if (key == "RA") {
        return FormatUtils.HourToString(ra);
      }
      else if (key == "DEC") {
        return FormatUtils.DegreeToString(dec, true);
      }
      else if (key == "VISUAL_MAGNITUDE") {
        return magnitude.ToString();
      }
      else if (key == "AZM") {
        return FormatUtils.DegreeToString(azm, true);
      }
      else if (key == "ALT") {
        return FormatUtils.DegreeToString(alt, true);
      }
      else if (key == "CONSTELLATION") {
        // Null when the object has no constellation; otherwise the localized name_ key.
        return (constellation == null) ? null : Localization.Localize("name_" + constellation);
      }
      else if (key == "DISTANCE_FROM_SUN") {
        return FormatUtils.FormatDistancePC(distance);
      }
      else if (key == "DSO_TYPE") {
        return Localization.Localize("Mtype" + objectType.ToString());
      }
      return null;
    }

    public string galleryTag { get { return tag; } }

    override public string Title { get {
      if (title == null) {
        var key = "name_" + tag;
        var name = Localization.Localize(key);
        // If Localize returns either the tag or the key, there is no translated name, so the
        // localized object type is used instead.
        if (name == tag || name == key) {
          name = Localization.Localize("Mtype" + objectType.ToString());
        }
        // The cached result always begins with the tag, followed by a space and the name.
        title = tag + " " + name;
      }
      return title;
    }}

    override public Texture Icon { get {
      string suf = (Utils.PixelScale(1) >= 2f) ? "@2x" : string.Empty;
      return Resources.Load("Textures/Interface/Search/DSO/" + tag + suf) as Texture;
    }}
  }
}
