/*
 * Owns the scene objects for one constellation: a lines mesh and an artwork image, both children
 * that switch on and off on demand. ConstellationsScript calls Create once. Then, each frame, it
 * calls UpdateObject to learn whether this constellation is the selected or nearest one, and
 * UpdateBrightness to fade it. The lines mesh is loaded from Resources the first time lines are
 * shown. The artwork texture arrives asynchronously from an asset bundle, and hiding the artwork
 * drops the texture and unloads the bundle.
 */
using System.IO;

using UnityEngine;

namespace Evrerel.StarWalk {
  public class ConstellationGameObject : SkyGameObject {
    private Constellation constellation;

    public GameObject lines;
    bool linesMeshLoaded = false;
    public Renderer linesRenderer;

    public GameObject image;
    bool imageMeshLoaded = false;
    public Renderer imageRenderer;
    public Texture2D imageTexture;

    private AssetBundle bundle;
    public bool imageLoading = false;
    /// <summary>
    /// Once set, ChangeImageState(true) no longer starts loads, and UpdateBrightness stops holding
    /// brightness at 0 for the artwork.
    /// </summary>
    bool loadingError = false;

    public Vector3 center;
    public float distance;
    public float brightness;

    /// <summary>
    /// Zoom-dependent factor from Constellation.ImageBrightness, refreshed in UpdateObject and
    /// applied in UpdateBrightness.
    /// </summary>
    private float constellationBrightness;

    /// <summary>
    /// Null at first, so the first visible update always writes the color. After that the material
    /// is written only when the alpha or the colors change.
    /// </summary>
    private float? prevLinesAlpha;
    private float? prevImageAlpha;

    override public SkyObject SkyObject {
      get { return constellation; }
    }

    public void Create (Constellation constellation) {
      this.constellation = constellation;
      name = constellation.name;
      linesRenderer = lines.GetComponent<Renderer>();
      // sharedMaterial is the material asset shared by every renderer that uses it, so this dash
      // texture reaches the lines of all constellations using that material.
      linesRenderer.sharedMaterial.SetTexture("_MainTex", TextureProvider.Instance().getDashTexture());
      imageRenderer = image.GetComponent<Renderer>();
      center = constellation.position;
    }

    public void UpdateBrighness() {}
    public void UpdateActivity () {
      // The root stays active while either child is, and turns off when both are hidden.
      var activity = lines.activeSelf || image.activeSelf;
      if (activity != gameObject.activeSelf) {
        gameObject.SetActive (activity);
      }
    }
    
    public void ChangeLinesState(bool value) {
      // The mesh is loaded only on the first switch-on and kept afterwards.
      if (!linesMeshLoaded) {
        if (value) {
          linesMeshLoaded = true;
          lines.GetComponent<MeshFilter>().mesh = Resources.Load("Meshes/Constellations/" + constellation.name) as Mesh;
        }
      }
      lines.SetActive(value);
      UpdateActivity();
    }

    public void ChangeImageState(bool value) {
      // imageLoading also acts as a cancel flag: switching off clears it, so a callback that
      // arrives later does not show the texture.
      imageLoading = value;

      if (value && !loadingError) {
        var assetBundleName = Utils.GetAssetBundlesPath(Path.Combine("Constellations", constellation.tag));
        TextureLoader.LoadTextureFromBundle(assetBundleName, constellation.tag, delegate (Texture2D texture, AssetBundle bundle) {
          if (texture != null && imageLoading) {
            imageTexture = texture;
            imageRenderer.material.SetTexture("_MainTex", texture);
            image.SetActive(true);
            this.bundle = bundle;
            UpdateActivity ();
            if (!imageMeshLoaded) {
              imageMeshLoaded = true;
              image.GetComponent<MeshFilter>().mesh = Resources.Load("Meshes/Constellations/" + constellation.name + "_image") as Mesh;
            }
          } else {
            loadingError = true;
          }
          imageLoading = false;
        });
      } else {
        image.SetActive(false);
        // Unload(true) also destroys objects loaded from the bundle, including the texture, so the
        // material's reference to it is cleared first.
        imageRenderer.material.SetTexture("_MainTex", null);
        imageTexture = null;
        imageLoading = false;
        if (this.bundle != null) {
          this.bundle.Unload(true);
        }
      }
      UpdateActivity();
    }

    public void UpdateBrightness (float value, float linesAlpha, float imageAlpha, Color linesColor, Color imageColor, bool colorHasChanged) {
      // While artwork is enabled but its texture is not loaded yet, brightness heads to 0. Lines
      // and image share this value, so the lines wait for the artwork, unless it failed to load.
      float targetBrightness = (!States.isConstellationImageVisible || imageTexture != null || loadingError) ? value : 0.0f;
      MathLib.MathEx.go_to(ref brightness, targetBrightness, Time.deltaTime);
      constellation.brightness = brightness * constellationBrightness;
      UpdateLinesBrightness(value, linesAlpha * constellation.brightness, linesColor, colorHasChanged);
      UpdateImageBrightness(value, imageAlpha * constellation.brightness, imageColor, colorHasChanged);
    }

    void UpdateLinesBrightness (float value, float alpha, Color color, bool colorHasChanged) {
      // Lines switch on as soon as this constellation is targeted, but switch off only once alpha
      // has faded to 0, so a fade-out finishes before the mesh hides.
      if (value != 0 && !lines.activeSelf && States.isConstellationLinesVisible) ChangeLinesState(true);
      if (value == 0 || !States.isConstellationLinesVisible) if (alpha == 0 && lines.activeSelf) ChangeLinesState(false);
      if (!lines.activeSelf) return;
      var linesColorAlpha = color.a * alpha;
      // Writes to the material only when the color or the alpha changes.
      if (colorHasChanged || prevLinesAlpha != linesColorAlpha) {
        prevLinesAlpha = linesColorAlpha;
        color.a = linesColorAlpha;
        linesRenderer.material.SetColor("_Color", color);
      }
    }

    void UpdateImageBrightness (float value, float alpha, Color color, bool colorHasChanged) {
      // The !imageLoading check keeps a second load from starting while one is in flight.
      if (value != 0 && !image.activeSelf && States.isConstellationImageVisible && !imageLoading) ChangeImageState(true);
      if (value == 0 || !States.isConstellationImageVisible)
        if (alpha == 0 && image.activeSelf) ChangeImageState(false);
      if (!image.activeSelf) return;
      var imageColorAlpha = color.a * alpha;
      if (colorHasChanged || prevImageAlpha != imageColorAlpha) {
        prevImageAlpha = imageColorAlpha;
        color.a = imageColorAlpha;
        imageRenderer.material.SetColor("_Color", color);
      }
    }

    void UpdateScreenPosition (Camera mainCamera, ref Vector3 screenPosition) {
      // Shifts viewport coordinates from 0..1 to -0.5..0.5 around the screen centre and drops
      // depth. distance is the angle in degrees between the camera's view direction and the
      // constellation.
      screenPosition = screenPosition-Vector3.one*0.5f;
      screenPosition.z = 0;
      distance = Vector3.Angle(mainCamera.transform.rotation*Vector3.forward, constellation.position);
    }

    public bool UpdateObject (int? selectedId, Camera mainCamera, float mainScale, ref float nearestDistance) {
      // In viewport coordinates, x and y run 0..1 across the screen, and z is negative behind the
      // camera.
      Vector3 screenPosition = mainCamera.WorldToViewportPoint(center);

      // Refreshed for every constellation before any early return, so UpdateBrightness always uses
      // the current zoom.
      constellationBrightness = constellation.ImageBrightness(mainScale);
      if (selectedId != null) {
        // With a selection, only the selected constellation reports true, whatever its screen
        // position.
        if (selectedId == constellation.id) {
          UpdateScreenPosition (mainCamera, ref screenPosition);
          return true;
        } else {
          return false;
        }
      } else {
        // -1 marks a constellation that was off-screen or unmeasured this frame.
        distance = -1;
        if (screenPosition.z < 0 || screenPosition.x > 1 ||
            screenPosition.y > 1 || screenPosition.x < 0 ||
            screenPosition.y < 0)
          return false;
        UpdateScreenPosition (mainCamera, ref screenPosition);
        // The caller scans in order and keeps the last index that reports true. Angles of 30, 12
        // and 20 give true, true, false, so the second one wins.
        if (distance < nearestDistance) {
          nearestDistance = distance;
          return true;
        }
      }
      return false;
    }

  }
}
