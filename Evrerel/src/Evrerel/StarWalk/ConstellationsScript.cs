/*
 * Spawns one ConstellationGameObject per constellation. Each frame it picks one to highlight: the
 * selected constellation, or the on-screen one nearest the view centre. The pick must stay the
 * same for a while before it brightens, and every other constellation is driven toward 0. Global
 * fades for the lines and artwork layers, along with the style colors, are passed to every object
 * each frame.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Evrerel.StarWalk {

  public class ConstellationsScript : MonoBehaviour {
    public float AnimationSpeed = 1.0f;
    public List<ConstellationGameObject> gameObjects;
    private InterfaceScript interfaceScript;
    private SkyViewerScript skyViewer;
    private int lastNearestIndex = -1;
    /// <summary>
    /// Layer-wide fades that head toward 1 or 0 following the lines and artwork visibility
    /// switches.
    /// </summary>
    private float linesAlpha = 1, imageAlpha = 1;
    public Camera mainCamera;
    public GameObject prefab;
    /// <summary>
    /// True at the start so the first frame writes colors to every material.
    /// </summary>
    private bool colorHasChanged = true;
    private SelectionScript selection;
    private float visibleTimer = 0f;

    Color imageColor;
    Color linesColor;

    void Start () {
      // Start needs these named root objects in the scene; GameObject.Find returns null if one is
      // missing.
      skyViewer = GameObject.Find ("/SkyViewer").GetComponent<SkyViewerScript>();
      selection = GameObject.Find ("/Selection").GetComponent<SelectionScript>();
      interfaceScript = GameObject.Find ("/Interface").GetComponent<InterfaceScript>();
      FillObjects();
    }

    void FillObjects() {
      gameObjects = new List<ConstellationGameObject>();
      foreach (var constellation in SkyCore.objects.constellations) {
        var go = Instantiate(prefab).GetComponent<ConstellationGameObject>();
        go.transform.parent = transform;
        go.Create(constellation);
        gameObjects.Add(go);
      }
    }

    void Update () {
      // While RealityOpened is set the scale is 0, so every Constellation.ImageBrightness gives
      // Clamp01(2.66) = 1.
      float scale = interfaceScript.RealityOpened ? 0 : skyViewer.Scale;
      int nearestIndex = UpdateConstellationObjects (scale);
      // visibleTimer counts how long the same index has stayed the nearest, scaled by
      // AnimationSpeed.
      if (lastNearestIndex == nearestIndex) {
        visibleTimer += Time.deltaTime*AnimationSpeed;
      } else {
        lastNearestIndex = nearestIndex;
        visibleTimer = 0;
      }
      UpdateBrightness (nearestIndex);
    }

    void UpdateBrightness (int nearestIndex) {
      UpdateColors();
      MathLib.MathEx.go_to(ref linesAlpha, (States.isConstellationLinesVisible) ? 1 : 0, Time.deltaTime*AnimationSpeed);
      MathLib.MathEx.go_to(ref imageAlpha, (States.isConstellationImageVisible) ? 1 : 0, Time.deltaTime*AnimationSpeed);
      for (int i=0; i!=gameObjects.Count; i++) {
        var go = gameObjects[i];
        var targetBrightness = (i != nearestIndex) ? 0 : 1;
        // The nearest one stays at 0 until the timer reaches 0.5. With AnimationSpeed 2, that
        // takes 0.25 seconds.
        if (targetBrightness == 1 && visibleTimer < 0.5f) targetBrightness = 0;
        go.UpdateBrightness (targetBrightness, linesAlpha, imageAlpha, linesColor, imageColor, colorHasChanged);
      }
    }

    void UpdateColors () {
      var linesColor = Styles.Instance.ColorByKey("objectConstellationLines");
      var imageColor = Styles.Instance.ColorByKey ("objectConstellationImage"); 
      if (!linesColor.Equals (this.linesColor) || !imageColor.Equals (this.imageColor)) {
        this.linesColor = linesColor;
        this.imageColor = imageColor;
        colorHasChanged = true;
      }
    }

    int UpdateConstellationObjects (float scale) {
      // Larger than any angle, so the first on-screen constellation always beats it.
      float nearestDistance = 1e11f;
      int nearestIndex = -1;

      int? selectedId = null;
      if (selection.SelectedTypeNum != null && selection.SelectedTypeNum.IsType (SkyObjectType.Constellation)) {
        selectedId = selection.SelectedTypeNum.number;
      }

      for (int i=0; i!=gameObjects.Count; i++) {
        var constellationGO = gameObjects[i];
        if (constellationGO.UpdateObject (selectedId, mainCamera, scale, ref nearestDistance))
          nearestIndex = i;
      }

      // With no selection and both layers off, nothing gets highlighted.
      if (selectedId == null && !States.isConstellationLinesVisible && !States.isConstellationImageVisible) nearestIndex = -1;
      return nearestIndex;
    }

    public Constellation GetConstellation(int id) {
      return SkyCore.objects.constellations[id];
    }
  }
}
