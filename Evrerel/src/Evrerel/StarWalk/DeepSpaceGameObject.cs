/*
 * Shows one deep-space object as a sky mesh carrying its small texture. If the texture is bundled,
 * it comes from Resources. Otherwise the object hides while the file downloads into persistent
 * storage, and a coroutine on the parent DSOScript loads it and shows the object again.
 * UpdateColor tints the object's own material copy, or the shared material if it has none.
 */
using System;
using System.Collections;
using System.IO;

using UnityEngine;

using Evrerel.Network;

namespace Evrerel.StarWalk {

  public class DeepSpaceGameObject : SkyGameObject {
    private DeepSpaceObject dso;

    [SerializeField] private Renderer thisRenderer;
    /// <summary>
    /// Cleared by CreateMaterial. From then on UpdateColor writes renderer.material, a per-renderer
    /// copy, instead of the shared asset.
    /// </summary>
    bool isUsedSharedMaterial = true;

    override public SkyObject SkyObject {
      get { return dso; }
    }

    public void Create (DeepSpaceObject dso) {
      this.dso = dso;
      name = dso.name;
      if (dso.smallTextureURL != null) {
        CreateMaterial();
        CreateMesh();
      }
    }

    void CreateMaterial () {
      Texture texture = Resources.Load(dso.smallTextureURL) as Texture2D;
      if (texture == null) {
        gameObject.SetActive(false);
        // The target path is StaticObjects/small under persistentDataPath, plus the URL's file
        // name.
        var path = Path.Combine(Application.persistentDataPath, "StaticObjects/small");
        path = Path.Combine(path, Path.GetFileName(dso.smallTextureURL));
        DownloadFile.EnqueueLoadWithCheck(new Uri(dso.smallTextureURL), path, delegate (DownloadFile.DownloadStatus status) {
          // NotModified means the file already saved is current, so it gets loaded as well.
          if (status == DownloadFile.DownloadStatus.Complete || status == DownloadFile.DownloadStatus.NotModified) {
            // This object is inactive until the texture loads, so the active layer runs the load.
            transform.parent.GetComponent<DSOScript>().StartCoroutine (LoadTextureFromFile(path));
          }
        });
      } else {
        thisRenderer.material.SetTexture("_MainTex", texture);
      }
      isUsedSharedMaterial = false;
    }

    void CreateMesh () {
      var mf = gameObject.GetComponent<MeshFilter>();
      // The size is dimension/20; dimension is at least 0.1, so the size is at least 0.005.
      mf.mesh = MeshHelper.CreateSkyMesh(dso.direction, dso.dimension/20.0f, 0, new Vector2(dso.smallTextureX, dso.smallTextureY), new Vector2(dso.smallTextureWidth, dso.smallTextureHeight));
    }

    IEnumerator LoadTextureFromFile (string path) {
      var www = new WWW("file://" + path);
      yield return www;
      // On an error the object stays inactive.
      if (www.error == null) {
        thisRenderer.material.SetTexture("_MainTex", www.texture);
        gameObject.SetActive (true);
      }
    }

    public void UpdateColor (Color color) {
      if (!isUsedSharedMaterial) {
        thisRenderer.material.SetColor("_Color", color);
      } else {
        thisRenderer.sharedMaterial.SetColor("_Color", color);
      }
    }
  }
}
