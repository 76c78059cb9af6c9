/*
 * Describes a constellation as a SkyObject for info and search views. It has a fixed type and
 * magnitude, a target zoom derived from scale, and localized key/value lookups. It caches a
 * synonym comment and a search string, and its artwork brightness fades as the view zooms in.
 */
using System;
using UnityEngine;

namespace Evrerel.StarWalk {

  [Serializable]
  public class Constellation : SkyObject, IInfoObject {
    public string latinName { get; set; }
    public int numberOfStars { get; set; }
    public float scale { get; set; }
    public float brightness { get; set; }

    public Constellation() : base() {}

    override public SkyObjectType type { get { 
      return SkyObjectType.Constellation;
    } }

    override public float magnitude { get {
      return 10f;
    }
    set {}}

    private const float minImageScale = 0.6f; 
    private const float maxImageScale = 1.8f; 
    private const float minSkyScale = 0.6f;
    private const float maxSkyScale = 0.27f;
    private const float koefB = -0.27500004f;
    private const float koefA = 0.7650001f;
    override public float TargetScale {
      // The value is linear in scale, halved, then clamped to 0..1. For scale 1 it gives
      // (0.7650001 - 0.27500004)/2 = 0.245.
      get { return Mathf.Clamp01((koefA + scale*koefB)/2);}
    }
    override public float InfoScale { get { return TargetScale;}}

    public string[] GetFactsIdentifiers () {
      return new string[] { tag };
    }

    public string GetFiguresKind () { return "constellation"; }

    /// <summary>
    /// Unknown keys fall through to null.
    /// </summary>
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
      else if (key == "CONSTELLATION_LATIN_NAME") {
        return Localization.Localize(latinName);
      }
      else if (key == "CONSTELLATION_STAR_COUNT") {
        return numberOfStars.ToString();
      } 
      return null;
    }

    public string galleryTag { get { return tag; } }

    override public string Comment { get {
      // Null means not computed yet. A tag with no synonym leaves comment null, so the lookup runs
      // again on each access.
      if (comment == null) {
        string synonymKey = "syn_" + tag;
        string str = Localization.Localize(synonymKey);
        // If Localize hands back the key unchanged, no translation exists, and no comment is kept.
        comment = (synonymKey != str) ? str : null;
      }
      return comment;
    }}

    override public string Search { get {
      if (search == null) {
        // Built once from Title plus the synonym, if there is one, separated by a space.
        search = Title + ((Comment != null) ? " " + Comment : string.Empty);
      }
      return search;
    }}

    override public Texture Icon { get {
      // High-density screens (pixel scale at least 2) get the @2x variant. The texture is loaded
      // anew on each access.
      string suf = (Utils.PixelScale(1) >= 2f) ? "@2x" : string.Empty;
      return Resources.Load("Textures/Interface/Search/Constellations/" + tag + suf) as Texture;
    }}

    public float ImageBrightness(float mainScale) {
	    // Falls as mainScale*scale rises: a product of 0.2 clamps to 1, 0.3 gives 2.66 - 1.998 =
	    // 0.662, and 0.4 clamps to 0.
	    return Mathf.Clamp01(2.66f - 6.66f*mainScale*scale);
    }
  }
}
