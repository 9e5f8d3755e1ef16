// Stand-in for UnityEngine.Input: mouse and key state that the host sets from typed input.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		Mouse0 = 323, Mouse1, Mouse2,
		JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; private set; }
		public static bool anyKey { get { return held.Count > 0; } }
		public static bool anyKeyDown { get { return down.Count > 0; } }
		public static bool multiTouchEnabled { get; set; }
		/// <summary>
		/// Always 0 here, since no touches are simulated; Unity reports the fingers on the screen.
		/// </summary>
		public static int touchCount { get { return 0; } }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return up.Contains(KeyCode.Mouse0 + button); }
		/// <summary>
		/// Always 0 here for any name; Unity returns the axis value and throws for an axis not set
		/// up in the Input Manager.
		/// </summary>
		public static float GetAxis(string axisName) { return 0f; }
		/// <summary>
		/// Always false here; Unity reports the button's state and throws for a button not set up
		/// in the Input Manager.
		/// </summary>
		public static bool GetButtonDown(string buttonName) { return false; }

		// ---------- the host's side ----------
		/// <summary>Presses (or moves while pressed) the mouse / finger at a screen position.</summary>
		public static void SetMouse(float x, float y, bool pressed)
		{
			mousePosition = new Vector3(x, y, 0f);
			if (pressed) Press(KeyCode.Mouse0);
			else Release(KeyCode.Mouse0);
		}
		public static void Press(KeyCode key) { if (held.Add(key)) down.Add(key); }
		public static void Release(KeyCode key) { if (held.Remove(key)) up.Add(key); }
		/// <summary>Down this frame, up the next.</summary>
		public static void Tap(KeyCode key)
		{
			Press(key);
			pendingRelease.Add(key);
		}
		static readonly List<KeyCode> pendingRelease = new List<KeyCode>();

		internal static void EndFrame()
		{
			down.Clear();
			up.Clear();
			foreach (var k in pendingRelease) Release(k);
			pendingRelease.Clear();
		}
		internal static void Clear() { held.Clear(); down.Clear(); up.Clear(); pendingRelease.Clear(); mousePosition = Vector3.zero; }
	}
}
