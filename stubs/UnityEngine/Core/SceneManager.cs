// Engine stand-in: UnityEngine.SceneManagement; scenes are builders the host registers by name.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	/// <summary>
	/// Only Additive exists here; Unity also has Single, with value 0.
	/// </summary>
	public enum LoadSceneMode { Additive = 1 }

	public static class SceneManager
	{
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<KeyValuePair<AsyncOperation, Action>> loads = new List<KeyValuePair<AsyncOperation, Action>>();

		/// <summary>
		/// mode is ignored: every load adds the scene to the objects already present.
		/// </summary>
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			if (!Known(sceneName)) return null;
			var op = new AsyncOperation();
			loads.Add(new KeyValuePair<AsyncOperation, Action>(op, delegate { Build(sceneName); }));
			return op;
		}

		static bool Known(string sceneName)
		{
			if (sceneName != null && scenes.ContainsKey(sceneName)) return true;
			Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
			return false;
		}

		static void Build(string sceneName)
		{
			World.Suspend();
			try { scenes[sceneName](); }
			catch (Exception e) { Debug.LogError(e.ToString()); }
			finally { World.Resume(); }
		}

		// Once per frame: progress rises 0.3 a frame up to 0.9, then the scene is built and the operation is done.
		internal static void Step()
		{
			foreach (var load in loads.ToArray())
			{
				AsyncOperation op = load.Key;
				if (op.progress < 0.9f) op.progress = Math.Min(0.9f, op.progress + 0.3f);
				else
				{
					loads.Remove(load);
					load.Value();
					op.progress = 1f;
					op.isDone = true;
				}
			}
		}

		internal static void Reset()
		{
			scenes.Clear();
			loads.Clear();
		}
	}
}
