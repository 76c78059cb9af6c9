using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Evrerel.Network
{
	public class DownloadFile : MonoBehaviour
	{
		public enum DownloadStatus
		{
			Complete,
			NotModified,
			Failed
		}

		class Request
		{
			public Uri uri;
			public string localPath;
			public Action<DownloadStatus> finished;
		}

		static DownloadFile instance;
		readonly Queue<Request> queue = new Queue<Request>();
		bool running;

		/// <summary>
		/// Downloads one file after another. An existing file is sent as If-Modified-Since, so an
		/// unchanged one reports NotModified and stays as it is.
		/// </summary>
		public static void EnqueueLoadWithCheck(Uri uri, string localPath, Action<DownloadStatus> finished)
		{
			if (instance == null)
			{
				var go = new GameObject("DownloadFile");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<DownloadFile>();
			}
			var request = new Request();
			request.uri = uri;
			request.localPath = localPath;
			request.finished = finished;
			instance.queue.Enqueue(request);
			if (!instance.running)
			{
				instance.running = true;
				instance.StartCoroutine(instance.Run());
			}
		}

		IEnumerator Run()
		{
			while (queue.Count > 0)
			{
				var request = queue.Dequeue();
				var headers = new Dictionary<string, string>();
				if (File.Exists(request.localPath))
				{
					headers["If-Modified-Since"] = File.GetLastWriteTimeUtc(request.localPath).ToString("r", CultureInfo.InvariantCulture);
				}
				var www = new WWW(request.uri.AbsoluteUri, null, headers);
				yield return www;
				request.finished(Save(www, request.localPath));
			}
			running = false;
		}

		static DownloadStatus Save(WWW www, string localPath)
		{
			string value;
			if (www.responseHeaders.TryGetValue("STATUS", out value) && value.Contains(" 304"))
			{
				return DownloadStatus.NotModified;
			}
			if (www.error != null)
			{
				Debug.LogWarning("Download of " + www.url + " failed: " + www.error);
				return DownloadStatus.Failed;
			}
			try
			{
				Directory.CreateDirectory(Path.GetDirectoryName(localPath));
				File.WriteAllBytes(localPath, www.bytes);
			}
			catch (IOException e)
			{
				Debug.LogWarning("Saving " + localPath + " failed: " + e.Message);
				return DownloadStatus.Failed;
			}
			DateTime modified;
			if (www.responseHeaders.TryGetValue("Last-Modified", out value) &&
				DateTime.TryParseExact(value, "r", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out modified))
			{
				File.SetLastWriteTimeUtc(localPath, modified);
			}
			return DownloadStatus.Complete;
		}
	}
}
