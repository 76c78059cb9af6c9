// Engine stand-in: Application (paths, user authorization) and its enums.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum ThreadPriority { BelowNormal = 1, High = 4 }

	public enum UserAuthorization { WebCam = 1 }

	public static class Application
	{
		static string data, persistent;
		static readonly Dictionary<UserAuthorization, bool> answers = new Dictionary<UserAuthorization, bool>();
		static readonly Dictionary<UserAuthorization, AsyncOperation> prompts = new Dictionary<UserAuthorization, AsyncOperation>();

		// The game's folder: the directory named Evrerel beside (or above) the running binaries.
		public static string dataPath
		{
			get
			{
				if (data == null)
				{
					for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
						if (Directory.Exists(Path.Combine(d.FullName, "Evrerel"))) { data = Path.Combine(d.FullName, "Evrerel"); break; }
					if (data == null) data = AppContext.BaseDirectory;
				}
				return data;
			}
		}

		public static string persistentDataPath
		{
			get
			{
				// Defaults to a folder under the system temp path, not Unity's per-product
				// location.
				if (persistent == null) persistent = Path.Combine(Path.GetTempPath(), "EvrerelPersistent");
				Directory.CreateDirectory(persistent);
				return persistent;
			}
			internal set { persistent = value; }
		}

		public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }
		/// <summary>
		/// A fixed string here; Unity reads it from the build's player settings.
		/// </summary>
		public static string identifier { get { return "com.example.skyviewer"; } }
		public static string bundleIdentifier { get { return identifier; } }
		/// <summary>
		/// Only stored here; unlike Unity, nothing paces frames by it.
		/// </summary>
		public static int targetFrameRate { get; set; } = -1;
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

		// The request stays pending, as while a permission prompt is up, until the host answers it.
		public static AsyncOperation RequestUserAuthorization(UserAuthorization mode)
		{
			AsyncOperation op;
			if (!prompts.TryGetValue(mode, out op))
				prompts[mode] = op = new AsyncOperation { isDone = answers.ContainsKey(mode) };
			return op;
		}

		public static bool HasUserAuthorization(UserAuthorization mode) { bool value; return answers.TryGetValue(mode, out value) && value; }

		internal static void SetAuthorization(UserAuthorization mode, bool value)
		{
			answers[mode] = value;
			AsyncOperation op;
			if (prompts.TryGetValue(mode, out op)) op.isDone = true;
		}

		internal static void Reset()
		{
			answers.Clear();
			prompts.Clear();
			targetFrameRate = -1;
			backgroundLoadingPriority = ThreadPriority.BelowNormal;
		}
	}
}
