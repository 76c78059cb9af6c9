/*
 * Downloads files one at a time through a single hidden MonoBehaviour, which is created on first
 * use and kept across scene loads. Enqueue adds a request and starts the Run coroutine only when
 * none is active. Run dequeues each request, adds If-Modified-Since from the local file's write
 * time, waits for the WWW and hands it to the request's callback. Save then turns the response
 * into a status and writes the bytes. It also copies the server's Last-Modified onto the file's
 * write time, so the next request asks about exactly the time the server reported.
 */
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
			public string url;
			public string localPath;
			public Action<WWW> done;
		}

		static DownloadFile instance;
		readonly Queue<Request> queue = new Queue<Request>();
		/// <summary>
		/// True while a Run coroutine is active; it keeps a second one from starting.
		/// </summary>
		bool running;

		/// <summary>
		/// Downloads one file after another. An existing file is sent as If-Modified-Since, so an
		/// unchanged one reports NotModified and stays as it is.
		/// </summary>
		public static void EnqueueLoadWithCheck(Uri uri, string localPath, Action<DownloadStatus> finished)
		{
			// The callback passes the same localPath to Save that Run used for the header.
			Enqueue(uri.AbsoluteUri, localPath, delegate (WWW www)
			{
				finished(Save(www, localPath));
			});
		}

		/// <summary>
		/// Queues a request behind the others; with a localPath, an existing file there is sent as
		/// If-Modified-Since.
		/// </summary>
		internal static void Enqueue(string url, string localPath, Action<WWW> done)
		{
			if (instance == null)
			{
				var go = new GameObject("DownloadFile");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<DownloadFile>();
			}
			var request = new Request();
			request.url = url;
			request.localPath = localPath;
			request.done = done;
			instance.queue.Enqueue(request);
			// A request added while Run is waiting is still handled, because Run's loop checks the
			// queue again after each download.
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
				if (request.localPath != null && File.Exists(request.localPath))
				{
					// Uses the file's UTC write time in the RFC 1123 "r" format that HTTP date
					// headers use.
					headers["If-Modified-Since"] = File.GetLastWriteTimeUtc(request.localPath).ToString("r", CultureInfo.InvariantCulture);
				}
				var www = new WWW(request.url, null, headers);
				yield return www;
				// A failing callback must not stop the queue.
				try
				{
					request.done(www);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
			running = false;
		}

		static DownloadStatus Save(WWW www, string localPath)
		{
			string value;
			// The 304 check comes before the error check, so a not-modified answer counts as
			// NotModified whatever WWW reports in error.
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
				// Creates any missing parent folders first; only an IOException while saving is
				// turned into Failed.
				Directory.CreateDirectory(Path.GetDirectoryName(localPath));
				File.WriteAllBytes(localPath, www.bytes);
			}
			catch (IOException e)
			{
				Debug.LogWarning("Saving " + localPath + " failed: " + e.Message);
				return DownloadStatus.Failed;
			}
			DateTime modified;
			// Without a parsable Last-Modified header, the file keeps its local write time.
			if (www.responseHeaders.TryGetValue("Last-Modified", out value) &&
				DateTime.TryParseExact(value, "r", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out modified))
			{
				File.SetLastWriteTimeUtc(localPath, modified);
			}
			return DownloadStatus.Complete;
		}
	}
}
