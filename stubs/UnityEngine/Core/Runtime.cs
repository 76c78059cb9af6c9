// Engine stand-in: Time, Debug and Screen, driven by EngineHost.
using System;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		/// <summary>
		/// Advances by the step given to each frame, not by wall-clock time as Unity's does.
		/// </summary>
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }

		internal static void Advance(float dt)
		{
			frameCount++;
			deltaTime = dt;
			time += deltaTime;
			realtimeSinceStartup += dt;
		}

		internal static void Reset()
		{
			time = deltaTime = realtimeSinceStartup = 0f;
			frameCount = 0;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Write(Text(message)); }
		public static void LogWarning(object message) { Write("Warning: " + Text(message)); }
		public static void LogError(object message) { Write("Error: " + Text(message)); }
		public static void LogException(Exception exception) { Write("Exception: " + exception); }

		static string Text(object message) { return message == null ? "Null" : message.ToString(); }

		static void Write(string line)
		{
			lock (EngineHost.Log) EngineHost.Log.Add(line);
			if (EngineHost.EchoLog) Console.WriteLine(line);
		}
	}

	public enum ScreenOrientation
	{
		Unknown = 0, Portrait = 1, LandscapeLeft = 3, AutoRotation = 5
	}

	public static class Screen
	{
		static ScreenOrientation requested;

		public static int width { get; private set; }
		public static int height { get; private set; }
		public static float dpi { get; private set; }
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; }
		public static bool autorotateToLandscapeRight { get; set; }

		// Reads the actual orientation: a requested fixed one, else the one the screen's shape gives.
		public static ScreenOrientation orientation
		{
			get
			{
				if (requested != ScreenOrientation.Unknown && requested != ScreenOrientation.AutoRotation) return requested;
				return width >= height ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;
			}
			set { requested = value; }
		}

		static Screen() { Reset(); }

		internal static void Set(int w, int h, float d) { width = w; height = h; dpi = d; }

		internal static void Reset()
		{
			// A fixed 1280 by 720 screen at 320 dpi until the host sets one, while Unity reports
			// the real display.
			Set(1280, 720, 320f);
			requested = ScreenOrientation.Unknown;
			autorotateToPortrait = autorotateToPortraitUpsideDown = autorotateToLandscapeLeft = autorotateToLandscapeRight = true;
		}
	}
}
