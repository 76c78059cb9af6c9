using System;
using System.Collections.Generic;
using System.IO;
using Evrerel;
using Evrerel.MathLib;
using MiniJSON;
using UnityEngine;

public abstract class PictureProvider
{
	protected GalleryProvider galleryProvider;

	Dictionary<string, GalleryPictureData> media = new Dictionary<string, GalleryPictureData>();
	/// <summary>
	/// Holds the callbacks waiting for a record download, keyed by media id. An entry exists only
	/// while that download runs.
	/// </summary>
	Dictionary<string, Action<GalleryPictureData>> pendingMedia = new Dictionary<string, Action<GalleryPictureData>>();
	/// <summary>
	/// Same as pendingMedia, but for attachment downloads, keyed by local file path.
	/// </summary>
	Dictionary<string, Action<byte[]>> pendingFiles = new Dictionary<string, Action<byte[]>>();
	Dictionary<string, Material> dummyMaterials = new Dictionary<string, Material>();
	Material imageMaterial;

	protected abstract string imageAttachment(GalleryPictureData picData, bool isThumb);

	public abstract string dummyResourcePath(bool isThumb);

	public GalleryPictureData mediaData(string mediaId)
	{
		GalleryPictureData data;
		media.TryGetValue(mediaId, out data);
		return data;
	}

	// Calls back once the record is there; a record that cannot be fetched calls nothing.
	public void mediaData(string mediaId, Action<GalleryPictureData> loaded)
	{
		GalleryPictureData data = mediaData(mediaId);
		if (data != null) {
			loaded(data);
			return;
		}
		if (pendingMedia.ContainsKey(mediaId)) {
			// Joins the download already running. The combined delegate is called once, with that
			// download's result.
			pendingMedia[mediaId] += loaded;
			return;
		}
		pendingMedia[mediaId] = loaded;
		GalleryProvider.Download(GalleryProvider.RepositoryUrl + "media/" + Uri.EscapeDataString(mediaId) + ".json", delegate(WWW www) {
			Action<GalleryPictureData> waiting = pendingMedia[mediaId];
			pendingMedia.Remove(mediaId);
			// On an error or bad JSON the waiting callbacks are dropped and never called. The key
			// was already removed, so a later call starts a new download.
			data = string.IsNullOrEmpty(www.error) ? ParseMediaData(mediaId, www.text) : null;
			if (data != null) {
				media[mediaId] = data;
				waiting(data);
			}
		});
	}

	static GalleryPictureData ParseMediaData(string mediaId, string text)
	{
		var json = Json.Deserialize(text) as Dictionary<string, object>;
		if (json == null) {
			Debug.LogWarning("Gallery: bad record " + mediaId);
			return null;
		}
		var sizes = new List<Vector2I>();
		var sizeList = Field(json, "sizes") as List<object>;
		if (sizeList != null) {
			foreach (object item in sizeList) {
				var pair = item as List<object>;
				// Entries that are not two-element lists are skipped.
				if (pair != null && pair.Count == 2) {
					sizes.Add(new Vector2I { x = Convert.ToInt32(pair[0]), y = Convert.ToInt32(pair[1]) });
				}
			}
		}
		var types = new Dictionary<string, string>();
		var typeTable = Field(json, "types") as Dictionary<string, object>;
		if (typeTable != null) {
			foreach (KeyValuePair<string, object> pair in typeTable) {
				types[pair.Key] = pair.Value as string;
			}
		}
		return new GalleryPictureData(mediaId, sizes.ToArray(), types, Field(json, "name") as string,
			Field(json, "description") as string, Field(json, "copyright") as string);
	}

	static object Field(Dictionary<string, object> json, string key)
	{
		object value;
		json.TryGetValue(key, out value);
		return value;
	}

	// The local file of the attachment, or null while the record is unknown or has no attachment.
	string attachmentPath(string mediaId, bool isThumb)
	{
		GalleryPictureData data = mediaData(mediaId);
		string attachment = imageAttachment(data, isThumb);
		if (attachment == null) {
			return null;
		}
		// For example, id "m1", attachment "thumb" and an Extension of ".jpg" give
		// <persistentDataPath>/Gallery/m1_thumb.jpg.
		return Path.Combine(Path.Combine(Utils.persistentDataPath, "Gallery"), mediaId + "_" + attachment + data.Extension(attachment));
	}

	public string imagePath(string mediaId)
	{
		return attachmentPath(mediaId, false);
	}

	public string imageContentType(string mediaId)
	{
		GalleryPictureData data = mediaData(mediaId);
		string attachment = imageAttachment(data, false);
		return attachment == null ? null : data.ContentType(attachment);
	}

	// The attachment is downloaded once into persistentDataPath; later calls load the local file.
	public void GetTextureByMediaId(string mediaId, bool isThumb, Action<string, Texture2D> loaded)
	{
		mediaData(mediaId, delegate(GalleryPictureData data) {
			string attachment = imageAttachment(data, isThumb);
			if (attachment == null) {
				// If the record has no attachment of this kind, the callback is never called.
				return;
			}
			string path = attachmentPath(mediaId, isThumb);
			Action<byte[]> show = delegate(byte[] bytes) {
				// The 2x2 size is only a starting size, because LoadImage resizes the texture to
				// the decoded image.
				Texture2D texture = new Texture2D(2, 2);
				texture.LoadImage(bytes);
				texture.name = mediaId + "/" + attachment;
				loaded(mediaId, texture);
			};
			if (pendingFiles.ContainsKey(path)) {
				pendingFiles[path] += show;
				return;
			}
			pendingFiles[path] = show;
			bool local = File.Exists(path);
			string url = local ? "file://" + path
				: GalleryProvider.RepositoryUrl + "media/" + Uri.EscapeDataString(mediaId) + "/" + attachment;
			GalleryProvider.Download(url, delegate(WWW www) {
				Action<byte[]> waiting = pendingFiles[path];
				// The entry is removed before the error check, so a failed download leaves nothing
				// pending, its waiters are not called, and the next request retries.
				pendingFiles.Remove(path);
				if (!string.IsNullOrEmpty(www.error)) {
					return;
				}
				byte[] bytes = www.bytes;
				if (!local) {
					// Only downloaded bytes are written. The Gallery folder is created on the
					// first write.
					Directory.CreateDirectory(Path.GetDirectoryName(path));
					File.WriteAllBytes(path, bytes);
				}
				waiting(bytes);
			});
		});
	}

	// Renderers copy this material; the copies keep its name as their prefix.
	public Material ImageMaterial()
	{
		// Unity's == also treats a destroyed material as null, so a destroyed material is rebuilt
		// here.
		if (imageMaterial == null) {
			imageMaterial = new Material(Shader.Find("Unlit/Transparent"));
			imageMaterial.name = "GalleryImage";
		}
		return imageMaterial;
	}

	public Material DummyMaterial(bool isThumb)
	{
		string path = dummyResourcePath(isThumb);
		Material material;
		// The same null test catches a destroyed placeholder. mainTexture is null if the resource
		// is missing or is not a Texture2D.
		if (!dummyMaterials.TryGetValue(path, out material) || material == null) {
			material = new Material(Shader.Find("Unlit/Transparent"));
			material.name = "GalleryPlaceholder";
			material.mainTexture = Resources.Load(path) as Texture2D;
			dummyMaterials[path] = material;
		}
		return material;
	}
}
