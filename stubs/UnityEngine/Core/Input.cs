// Engine stand-in: Input (mouse, touches, keys), Touch, TouchPhase and KeyCode; the state is set by EngineHost.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		Backspace = 8
	}

	public static class Input
	{
		static Vector3 mouse;
		static readonly bool[] buttons = new bool[3];
		static Touch[] currentTouches = new Touch[0];
		static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static float scroll;

		public static Vector3 mousePosition { get { return mouse; } }
		public static int touchCount { get { return currentTouches.Length; } }
		public static Touch GetTouch(int index) { return currentTouches[index]; }

		static bool Valid(int b) { return b >= 0 && b < 3; }
		// Mouse simulated from touches (on by default in the engine): a touch that is down holds button 0, the first touch moves the mouse.
		static bool Down(int b)
		{
			if (buttons[b]) return true;
			if (b != 0) return false;
			foreach (var t in currentTouches)
				if (t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled) return true;
			return false;
		}
		public static bool GetMouseButton(int button) { return Valid(button) && Down(button); }

		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

		public static float GetAxis(string axisName) { return axisName == "Mouse ScrollWheel" ? scroll : 0f; }

		internal static void SetMouse(Vector2 p) { mouse = new Vector3(p.x, p.y, 0f); }
		internal static void SetButton(int button, bool down) { buttons[button] = down; }
		internal static void SetTouches(Touch[] t)
		{
			currentTouches = t ?? new Touch[0];
			if (currentTouches.Length > 0) SetMouse(currentTouches[0].position);
		}
		internal static void PressKey(KeyCode key) { keysDown.Add(key); }
		internal static void SetScroll(float delta) { scroll = delta; }

		// After each frame: keys, scroll and touches last one frame.
		internal static void EndFrame()
		{
			keysDown = new HashSet<KeyCode>();
			scroll = 0f;
			currentTouches = new Touch[0];
		}

		internal static void Reset()
		{
			mouse = Vector3.zero;
			for (int i = 0; i < 3; i++) buttons[i] = false;
			keysDown.Clear();
			scroll = 0f;
			currentTouches = new Touch[0];
		}
	}
}
