// Stand-in for Unity's Input (mouse, keys, axes, typed text, touches), fed by the host each frame (BookBuddy runs outside Unity; see README)
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		// set by the host (Engine.SetMouse / PressKey / TypeText) between frames
		internal static Vector3 hostMouse;
		internal static bool hostPressed;
		internal static readonly List<KeyCode> hostKeys = new List<KeyCode>();
		internal static string hostText = "";
		internal static Touch[] hostTouches = new Touch[0];

		// what this frame sees
		static Vector3 mouse;
		static bool pressed, wasPressed;
		static readonly List<KeyCode> keysDown = new List<KeyCode>();
		static readonly List<KeyCode> keysUp = new List<KeyCode>();
		static string text = "";
		static Touch[] touchList = new Touch[0];

		// A pressed key is down (and held) the frame it is pressed and up the next frame.
		internal static void BeginFrame()
		{
			mouse = hostMouse;
			wasPressed = pressed;
			pressed = hostPressed;
			keysUp.Clear();
			keysUp.AddRange(keysDown);
			keysDown.Clear();
			keysDown.AddRange(hostKeys);
			hostKeys.Clear();
			text = hostText;
			hostText = "";
			touchList = hostTouches;
		}

		public static Vector3 mousePosition { get { return mouse; } }
		public static bool GetMouseButton(int button) { return button == 0 && pressed; }
		/// <summary>
		/// Only button 0 is reported; Unity also reports the other mouse buttons.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && pressed && !wasPressed; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !pressed && wasPressed; }

		/// <summary>
		/// True only in the frame a key is pressed, unlike Unity, where GetKey stays true while the
		/// key is held.
		/// </summary>
		public static bool GetKey(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
		public static string inputString { get { return text; } }

		// Keyboard axes without smoothing: -1, 0 or 1.
		public static float GetAxis(string axis)
		{
			switch (axis) {
			case "Horizontal": return Axis(KeyCode.RightArrow, KeyCode.D) - Axis(KeyCode.LeftArrow, KeyCode.A);
			case "Vertical": return Axis(KeyCode.UpArrow, KeyCode.W) - Axis(KeyCode.DownArrow, KeyCode.S);
			case "Jump": return Axis(KeyCode.Space, KeyCode.Space);
			default: return 0f;
			}
		}
		static float Axis(KeyCode a, KeyCode b) { return GetKey(a) || GetKey(b) ? 1f : 0f; }

		// The Player uses the mouse and no tilt; touches come only from Engine.SetTouches.
		public static int touchCount { get { return touchList.Length; } }
		public static Touch[] touches { get { return touchList; } }
		public static Touch GetTouch(int index) { return touchList[index]; }
		public static Vector3 acceleration { get { return Vector3.zero; } }
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public float deltaTime;
		public int tapCount;
		public TouchPhase phase;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, KeypadEnter = 271,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
		RightCommand = 309, LeftCommand = 310, Menu = 319, Mouse0 = 323, Mouse1 = 324
	}
}
