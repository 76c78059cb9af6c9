// Engine stand-in: Input (mouse, touches, keys), Touch, TouchPhase and KeyCode; the state is set by EngineHost.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public TouchPhase phase { get; set; }
		public int tapCount { get; set; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Delete = 127,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		Menu = 319, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
	}

	public static class Input
	{
		static Vector3 mouse;
		static readonly bool[] buttons = new bool[3], previous = new bool[3];
		static Touch[] currentTouches = new Touch[0];
		static HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
		static float scroll;

		public static Vector3 mousePosition { get { return mouse; } }
		public static Vector2 mouseScrollDelta { get { return new Vector2(0f, scroll); } }
		public static bool multiTouchEnabled { get; set; } = true;
		public static int touchCount { get { return currentTouches.Length; } }
		public static Touch[] touches { get { return (Touch[])currentTouches.Clone(); } }
		public static Touch GetTouch(int index) { return currentTouches[index]; }

		static bool Valid(int b) { return b >= 0 && b < 3; }
		public static bool GetMouseButton(int button) { return Valid(button) && buttons[button]; }
		public static bool GetMouseButtonDown(int button) { return Valid(button) && buttons[button] && !previous[button]; }
		public static bool GetMouseButtonUp(int button) { return Valid(button) && !buttons[button] && previous[button]; }

		static int Button(KeyCode key) { return key >= KeyCode.Mouse0 && key <= KeyCode.Mouse2 ? key - KeyCode.Mouse0 : -1; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key) || GetMouseButtonDown(Button(key)); }
		public static bool GetKey(KeyCode key) { return keysDown.Contains(key) || GetMouseButton(Button(key)); }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key) || GetMouseButtonUp(Button(key)); }
		public static bool anyKeyDown { get { return keysDown.Count > 0 || GetMouseButtonDown(0) || GetMouseButtonDown(1) || GetMouseButtonDown(2); } }

		public static float GetAxis(string axisName) { return axisName == "Mouse ScrollWheel" ? scroll : 0f; }

		internal static void SetMouse(Vector2 p) { mouse = new Vector3(p.x, p.y, 0f); }
		internal static void SetButton(int button, bool down) { buttons[button] = down; }
		internal static void SetTouches(Touch[] t) { currentTouches = t ?? new Touch[0]; }
		internal static void PressKey(KeyCode key) { keysDown.Add(key); }
		internal static void SetScroll(float delta) { scroll = delta; }

		// After each frame: edges are measured against this frame; keys, scroll and touches last one frame.
		internal static void EndFrame()
		{
			buttons.CopyTo(previous, 0);
			keysUp = keysDown;
			keysDown = new HashSet<KeyCode>();
			scroll = 0f;
			currentTouches = new Touch[0];
		}

		internal static void Reset()
		{
			mouse = Vector3.zero;
			for (int i = 0; i < 3; i++) buttons[i] = previous[i] = false;
			keysDown.Clear();
			keysUp.Clear();
			scroll = 0f;
			currentTouches = new Touch[0];
			multiTouchEnabled = true;
		}
	}
}
