/*
 * Fetches the gallery's tag table and the media-id list of each folder as JSON, and caches both in
 * memory. Each request method answers from its cache at once when it can; otherwise it downloads
 * through Download, which queues the request on DownloadFile and logs failures. A failed or
 * unparsable download still calls back, with an empty result, and leaves the cache unset, so a
 * later request tries again. getFolderId and getFolderMedia only read the caches.
 */
using System;
using System.Collections.Generic;
using Evrerel.Network;
using MiniJSON;
using UnityEngine;

public class GalleryProvider
{
	internal const string RepositoryUrl = "http://content.sky-data.example/gallery/";

	Dictionary<string, string> tags;
	Dictionary<string, List<string>> folders = new Dictionary<string, List<string>>();

	public void RequestGalleryTags(Action<Dictionary<string, string>> loaded)
	{
		if (tags != null) {
			loaded(tags);
			return;
		}
		// Requests made before the first download finishes each start their own download, and
		// every one that succeeds replaces tags.
		Download(RepositoryUrl + "tags.json", delegate(WWW www) {
			Dictionary<string, object> json = string.IsNullOrEmpty(www.error) ? Json.Deserialize(www.text) as Dictionary<string, object> : null;
			var result = new Dictionary<string, string>();
			if (json != null) {
				foreach (KeyValuePair<string, object> pair in json) {
					// A value that is not a string is stored as null.
					result[pair.Key] = pair.Value as string;
				}
				tags = result;
			}
			loaded(result);
		});
	}

	public void RequestGalleryFolderMedia(string folderId, Action<List<string>> loaded)
	{
		List<string> cached = getFolderMedia(folderId);
		if (cached != null) {
			loaded(cached);
			return;
		}
		Download(RepositoryUrl + "folders/" + Uri.EscapeDataString(folderId) + ".json", delegate(WWW www) {
			List<object> json = string.IsNullOrEmpty(www.error) ? Json.Deserialize(www.text) as List<object> : null;
			var result = new List<string>();
			if (json != null) {
				foreach (object id in json) {
					result.Add(id as string);
				}
				folders[folderId] = result;
			}
			loaded(result);
		});
	}

	public string getFolderId(string tag)
	{
		string folderId;
		if (tags == null || !tags.TryGetValue(tag, out folderId)) {
			return null;
		}
		return folderId;
	}

	public List<string> getFolderMedia(string folderId)
	{
		List<string> media;
		folders.TryGetValue(folderId, out media);
		return media;
	}

	// Requests of the gallery run one after another in the order they were made.
	internal static void Download(string url, Action<WWW> done)
	{
		DownloadFile.Enqueue(url, null, delegate(WWW www) {
			if (!string.IsNullOrEmpty(www.error)) {
				Debug.LogWarning("Gallery: " + url + ": " + www.error);
			}
			done(www);
		});
	}
}
