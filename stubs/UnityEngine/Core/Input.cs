// Stand-in of Unity's Input, Touch, TouchPhase and KeyCode (engine host): the state that the start or a test injects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Reads what was injected. Injection (between frames): SetKey, SetMouseButton and mousePosition hold until changed;
	/// a press or release is also seen by GetKeyDown/GetKeyUp (GetMouseButtonDown/Up) during the next frame only;
	/// SetTouches and SetAxis hold for the next frame only. Clear forgets everything.
	/// </summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static readonly List<Touch> touches = new List<Touch>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		// ---- injection ----
		public static void SetKey(KeyCode key, bool pressed)
		{
			if (pressed && held.Add(key)) down.Add(key);
			else if (!pressed && held.Remove(key)) up.Add(key);
		}
		public static void SetMouseButton(int button, bool pressed) { SetKey(KeyCode.Mouse0 + button, pressed); }
		public static Vector3 mousePosition { get; set; }
		public static void SetTouches(params Touch[] current) { touches.Clear(); touches.AddRange(current); }
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
		public static void Clear()
		{
			held.Clear(); down.Clear(); up.Clear(); touches.Clear(); axes.Clear();
			mousePosition = new Vector3(0f, 0f, 0f);
		}
		internal static void EndFrame() { down.Clear(); up.Clear(); touches.Clear(); axes.Clear(); }

		// ---- reading ----
		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetKey(string name) { return held.Contains(Key(name)); }
		public static bool GetKeyDown(string name) { return down.Contains(Key(name)); }
		public static bool GetKeyUp(string name) { return up.Contains(Key(name)); }
		public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return up.Contains(KeyCode.Mouse0 + button); }
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }

		// Unity's key names: "a", "1", "escape", "`", "f1", "space" ...
		static KeyCode Key(string name)
		{
			if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
			if (name == "`") return KeyCode.BackQuote;
			KeyCode k;
			if (Enum.TryParse(name.Replace(" ", ""), true, out k)) return k;
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
		public int tapCount { get; set; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		BackQuote = 96, A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		Mouse0 = 323, Mouse1, Mouse2
	}
}
