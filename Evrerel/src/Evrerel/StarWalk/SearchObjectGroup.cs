/*
 * Wraps a name and a SkyObjectType into a SkyObject. Its tag is that name, its title is the
 * localized name, and its icon is a fixed texture chosen by type. Its magnitude is 99.9 and
 * ignores writes.
 */
using System;
using UnityEngine;

namespace Evrerel.StarWalk {

  [Serializable]
  public class SearchObjectGroup : SkyObject {
    private SkyObjectType _type;

    public SearchObjectGroup(string name, SkyObjectType t) {
      this.name = name;
      this._type = t;
    }

    override public SkyObjectType type { get { 
      return _type;
    } }

    override public string tag { get {
      return name;
    } }

    override public string Title { get {
      if (title == null) {
        title = Localization.Localize(tag);
      }
      return title;
    }}

    override public Texture Icon { get {
      // The @2x variant is used when pixel scale is at least 2.
      string suf = (Utils.PixelScale(1) >= 2f) ? "@2x": string.Empty;
      
      if (type == SkyObjectType.Asteroid) {
        return Resources.Load("Textures/Interface/Search/Asteroids/Asteroid" + suf) as Texture;
      }
      if (type == SkyObjectType.Comet) {
        return Resources.Load("Textures/Interface/Search/Other/Comet" + suf) as Texture;
      }
      if (type == SkyObjectType.Dwarf) {
        return Resources.Load("Textures/Interface/Search/Dwarfs/Dwarf" + suf) as Texture;
      }
      if (type == SkyObjectType.MeteorShower) {
        return Resources.Load("Textures/Interface/Search/Other/MeteorShower" + suf) as Texture;
      }
      if (type == SkyObjectType.SearchObject) {
        return Resources.Load("Textures/Interface/Search/Other/Search" + suf) as Texture;
      }
      // Any other type has no icon, so this returns null.
      return null;
    }}

    override public float magnitude {
      get { return 99.9f; }
      set { }
    }
  }
}
