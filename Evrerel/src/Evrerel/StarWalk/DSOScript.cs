/*
 * Builds a child DeepSpaceGameObject for each deep-space object that has a small texture, plus a
 * first entry named All from a separate default prefab. Whenever the style color changes, it
 * pushes the new color to all of them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Evrerel.StarWalk {

  public class DSOScript : MonoBehaviour {
    private List<DeepSpaceGameObject> gameObjects;
    private Color lastColor;

    void Start () {
      FillObjects();
    }

    void FillObjects() {
      gameObjects = new List<DeepSpaceGameObject>();
      // Default element for common DSO's properties
      var defaultObject = Resources.Load("Prefabs/DSODefault");
      var defaultComponent = ((GameObject)Instantiate(defaultObject)).GetComponent<DeepSpaceGameObject>();
      defaultComponent.transform.parent = transform;
      // Create is never called on this one, so its UpdateColor writes to the shared material.
      defaultComponent.name = "All";
      gameObjects.Add(defaultComponent);
      // Loading other DSO's
      Object prefab = null;
      foreach (var dso in SkyCore.objects.deepSpaceObjects) {
        if (dso.smallTextureURL == null) continue;
        // Loaded once, for the first object that needs it.
        if (prefab == null) prefab = Resources.Load("Prefabs/DSO");
        var go = ((GameObject)Instantiate(prefab)).GetComponent<DeepSpaceGameObject>();
        go.transform.parent = transform;
        go.Create(dso);
        gameObjects.Add(go);
      }
    }

    void Update () {
      var color = Styles.Instance.ColorByKey("object");
      // Compares against the last color pushed, so materials are written only on a change.
      if (!color.Equals (lastColor)) {
        lastColor = color;
        foreach (var dso in gameObjects) {
          dso.UpdateColor(color);
        }
      }
    }
  }
}
