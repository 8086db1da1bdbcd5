// Stand-in for Unity's engine (UnityEngine): Input, fed by the host through HostInput instead of devices.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32 }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
		internal static readonly bool[] s_Held = new bool[3], s_Down = new bool[3], s_Up = new bool[3];
		internal static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
		internal static Touch[] s_Touches = new Touch[0];
		internal static Vector3 s_MousePosition;

		public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }
		public static bool GetKey(KeyCode key) { return s_KeysDown.Contains(key); }
		public static bool GetMouseButton(int button) { return s_Held[button]; }
		public static bool GetMouseButtonDown(int button) { return s_Down[button]; }
		public static bool GetMouseButtonUp(int button) { return s_Up[button]; }
		public static Vector3 mousePosition { get { return s_MousePosition; } }
		public static int touchCount { get { return s_Touches.Length; } }
		public static Touch GetTouch(int index) { return s_Touches[index]; }

		public static float GetAxis(string axisName)
		{
			float v;
			return s_Axes.TryGetValue(axisName, out v) ? v : 0f;
		}

		// called by the player loop after LateUpdate: one-frame events end
		internal static void EndFrame()
		{
			s_KeysDown.Clear();
			for (int i = 0; i < 3; i++) s_Down[i] = s_Up[i] = false;
		}
	}

	// host-facing: what the devices would report; keys and button edges last one frame, the rest until changed
	public static class HostInput
	{
		public static void PressKey(KeyCode key) { Input.s_KeysDown.Add(key); }

		public static void SetMouseButton(int button, bool held)
		{
			if (held != Input.s_Held[button]) (held ? Input.s_Down : Input.s_Up)[button] = true;
			Input.s_Held[button] = held;
		}

		public static void SetMousePosition(Vector3 position) { Input.s_MousePosition = position; }
		public static void SetAxis(string axisName, float value) { Input.s_Axes[axisName] = value; }
		public static void SetTouches(params Touch[] touches) { Input.s_Touches = touches ?? new Touch[0]; }

		public static void Clear()
		{
			Input.EndFrame();
			for (int i = 0; i < 3; i++) Input.s_Held[i] = false;
			Input.s_Axes.Clear();
			Input.s_Touches = new Touch[0];
			Input.s_MousePosition = Vector3.zero;
		}
	}
}
