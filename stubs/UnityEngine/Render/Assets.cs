// Engine stand-in: Resources, TextAsset and AssetBundle over the host's asset registry and the game's Resources folder.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;

		internal TextAsset(byte[] bytes) { data = bytes; }

		public string text
		{
			get
			{
				int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(data, skip, data.Length - skip);
			}
		}

		public override string ToString() { return text; }
	}

	public static class Resources
	{
		static readonly string[] extensions = { ".json", ".txt", ".bytes", ".png", ".jpg" };
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		// A host-registered asset first, else a file under dataPath/Resources (text as TextAsset, images as Texture2D).
		public static Object Load(string path)
		{
			Object asset;
			if (EngineHost.TryGetAsset(path, out asset))
				return asset;
			if (loaded.TryGetValue(path, out asset) && asset)
				return asset;
			foreach (string ext in extensions)
			{
				string file = Application.dataPath + "/Resources/" + path + ext;
				if (!File.Exists(file))
					continue;
				byte[] data = File.ReadAllBytes(file);
				if (ext == ".png" || ext == ".jpg")
				{
					Texture2D t = new Texture2D(2, 2);
					t.LoadImage(data);
					asset = t;
				}
				else
					asset = new TextAsset(data);
				asset.name = Path.GetFileName(path);
				loaded[path] = asset;
				return asset;
			}
			return null;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (var kv in new List<KeyValuePair<string, Object>>(loaded))
				if (ReferenceEquals(kv.Value, assetToUnload))
					loaded.Remove(kv.Key);
		}

		/// <summary>
		/// Returns an operation already marked done and unloads nothing, while Unity's call runs
		/// asynchronously and frees unreferenced assets.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }

		internal static void ResetState() { loaded.Clear(); }
	}

	// A bundle file is the set of host assets registered under "<path>/<name>".
	public class AssetBundle : Object
	{
		static readonly List<AssetBundle> loaded = new List<AssetBundle>();
		string path;
		bool unloaded;

		/// <summary>
		/// Loading the same path twice gives a second bundle here, while Unity refuses an already
		/// loaded bundle and returns null.
		/// </summary>
		public static AssetBundle LoadFromFile(string path)
		{
			if (!EngineHost.HasAssetPrefix(path + "/"))
				return null;
			var bundle = new AssetBundle { path = path, name = Path.GetFileName(path) };
			loaded.Add(bundle);
			return bundle;
		}

		public static IEnumerable<AssetBundle> GetAllLoadedAssetBundles() { return loaded.ToArray(); }

		internal static void ResetState() { loaded.Clear(); }

		public Object LoadAsset(string name)
		{
			Object asset;
			return !unloaded && EngineHost.TryGetAsset(path + "/" + name, out asset) ? asset : null;
		}

		/// <summary>
		/// The flag is ignored and loaded objects stay usable, while Unity destroys them when it is
		/// true.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects) { unloaded = true; loaded.Remove(this); }
	}

#pragma warning disable CA2255
	static class RenderReset
	{
		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void Init()
		{
			EngineHost.ResetHooks += () =>
			{
				SystemInfo.ResetState();
				WebCamTexture.ResetState();
				RenderTexture.ResetState();
				Shader.ResetState();
				Resources.ResetState();
				AssetBundle.ResetState();
			};
		}
	}
#pragma warning restore CA2255
}
