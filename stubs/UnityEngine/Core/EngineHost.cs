// Engine stand-in: the host side of the engine (frames, scenes, assets, screen and input); only the example and the tests call it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineHost
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		static bool loaded;

		public static List<string> Log { get; } = new List<string>();
		public static bool EchoLog { get; set; }

		// Other engine files register here to clear their own state on Reset.
		internal static event Action ResetHooks;

		public static void Reset()
		{
			World.Clear();
			loaded = false;
			foreach (Object a in assets.Values) if (a is GameObject g) MarkDestroyed(g);
			assets.Clear();
			SceneManager.Reset();
			lock (Log) Log.Clear();
			Input.Reset();
			Time.Reset();
			Screen.Reset();
			Application.Reset();
			if (ResetHooks != null) ResetHooks();
		}

		static void MarkDestroyed(GameObject g)
		{
			g.destroyed = true;
			foreach (Component c in g.components) c.destroyed = true;
			foreach (Transform t in g.transform.children) MarkDestroyed(t.gameObject);
		}

		/// <summary>
		/// No FixedUpdate or OnGUI is sent in this frame, unlike Unity's loop, which sends both.
		/// </summary>
		public static void Frame(float deltaTime = 1f / 30f)
		{
			Time.Advance(deltaTime);
			if (!loaded)
			{
				loaded = true;
				foreach (var m in AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetReferencedAssemblies().Any(r => r.Name == "UnityEngine"))
					.SelectMany(a => a.GetTypes()).SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					.Where(m => m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false)))
					World.Invoke(m, null, null);
			}
			MonoBehaviour[] all = World.Behaviours();
			foreach (MonoBehaviour mb in all) if (mb.awoken && mb.isActiveAndEnabled && !mb.started) Start(mb);
			foreach (MonoBehaviour mb in all)
			{
				if (!mb.awoken || !mb.isActiveAndEnabled) continue;
				if (!mb.started) Start(mb);
				if (mb.isActiveAndEnabled) World.Call(mb, "Update");
			}
			World.StepCoroutines(false);
			foreach (MonoBehaviour mb in all) if (mb.started && mb.isActiveAndEnabled) World.Call(mb, "LateUpdate");
			var cameras = Object.FindAll<Camera>().Where(c => c.enabled && c.gameObject.activeInHierarchy).OrderBy(c => c.depth).ToList();
			foreach (Camera cam in cameras) cam.Render();
			World.StepCoroutines(true);
			// Destroy calls are carried out here after the cameras render and the end-of-frame
			// coroutines run, while Unity carries them out before rendering.
			World.ProcessDestroys();
			SceneManager.Step();
			Input.EndFrame();
		}

		static void Start(MonoBehaviour mb)
		{
			mb.started = true;
			World.Call(mb, "Start");
		}

		public static void RunFrames(int count, float deltaTime = 1f / 30f)
		{
			for (int i = 0; i < count; i++) Frame(deltaTime);
		}

		public static bool RunUntil(Func<bool> done, int maxFrames = 600, float deltaTime = 1f / 30f)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (done()) return true;
				Frame(deltaTime);
			}
			return done();
		}

		public static void RegisterScene(string name, Action build) { SceneManager.scenes[name] = build; }

		// A GameObject registered here leaves the scene and becomes a prefab: no messages, not found by Find.
		public static void RegisterAsset(string path, Object asset)
		{
			if (asset is GameObject g) World.MakeAsset(g);
			assets[path] = asset;
		}

		// Builds a prefab with Awake held back (prefabs never wake), then registers it under path.
		public static GameObject RegisterPrefab(string path, Func<GameObject> build)
		{
			GameObject g;
			World.Suspend();
			try
			{
				g = build();
				World.MakeAsset(g);
			}
			finally { World.Resume(); }
			assets[path] = g;
			return g;
		}

		public static bool TryGetAsset(string path, out Object asset) { return assets.TryGetValue(path, out asset); }

		internal static bool HasAssetPrefix(string prefix) { return assets.Keys.Any(k => k.StartsWith(prefix, StringComparison.Ordinal)); }

		public static void SetScreen(int width, int height, float dpi) { Screen.Set(width, height, dpi); }
		public static void SetMouse(Vector2 position) { Input.SetMouse(position); }
		public static void SetMouseButton(int button, bool down) { Input.SetButton(button, down); }
		public static void SetTouches(params Touch[] touches) { Input.SetTouches(touches); }
		public static void PressKey(KeyCode key) { Input.PressKey(key); }
		public static void SetScroll(float delta) { Input.SetScroll(delta); }
		public static void SetUserAuthorization(UserAuthorization auth, bool granted) { Application.SetAuthorization(auth, granted); }
		public static void SetPersistentDataPath(string path) { Application.persistentDataPath = path; }
	}
}
