// Engine stand-in: WWW; file:// reads the file at once, http:// runs through HttpClient with the current default proxy.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IEngineAwaitable
	{
		static readonly object gate = new object();
		static HttpClient client;
		static IWebProxy clientProxy;

		volatile bool done;
		byte[] data;
		string err;
		Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public WWW(string url) : this(url, null, null) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				string path = url.Substring(7);
				if (File.Exists(path))
					data = File.ReadAllBytes(path);
				else
					err = "Couldn't open file " + path;
				done = true;
				return;
			}
			Task.Run(() => Send(headers));
		}

		public string url { get; private set; }
		public bool keepWaiting { get { return !done; } }
		public string error { get { return done ? err : null; } }
		public byte[] bytes { get { return done && data != null ? data : new byte[0]; } }
		public Dictionary<string, string> responseHeaders { get { return done ? headers : new Dictionary<string, string>(); } }

		public string text
		{
			get
			{
				byte[] b = bytes;
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}

		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(2, 2);
				t.LoadImage(bytes);
				return t;
			}
		}

		static HttpClient Client()
		{
			lock (gate)
			{
				IWebProxy proxy = HttpClient.DefaultProxy;
				if (client == null || !ReferenceEquals(proxy, clientProxy))
				{
					client = new HttpClient(new HttpClientHandler { UseProxy = true, Proxy = proxy });
					clientProxy = proxy;
				}
				return client;
			}
		}

		async Task Send(Dictionary<string, string> sendHeaders)
		{
			try
			{
				// Always a GET here: the postData given to the constructor is never sent, whereas
				// Unity's WWW posts it.
				var req = new HttpRequestMessage(HttpMethod.Get, url);
				if (sendHeaders != null)
					foreach (var h in sendHeaders)
						req.Headers.TryAddWithoutValidation(h.Key, h.Value);
				using (HttpResponseMessage resp = await Client().SendAsync(req))
				{
					int code = (int)resp.StatusCode;
					headers["STATUS"] = "HTTP/" + resp.Version.ToString(2) + " " + code + " " + resp.ReasonPhrase;
					foreach (var h in resp.Headers.Concat(resp.Content.Headers))
						headers[h.Key] = string.Join(", ", h.Value);
					data = await resp.Content.ReadAsByteArrayAsync();
					if (!resp.IsSuccessStatusCode)
						err = code + " " + resp.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				err = e.Message;
			}
			done = true;
		}
	}
}
