// Stand-in for Unity's engine (UnityEngine): Input, fed by the host through HostInput instead of devices.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { Escape = 27 }

	public enum TouchPhase { Moved = 1 }

	// no touch screen here: there are no touches
	public struct Touch
	{
		public Vector2 deltaPosition { get; }
		public TouchPhase phase { get; }
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
		internal static readonly bool[] s_Held = new bool[3];
		internal static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
		static readonly Touch[] s_Touches = new Touch[0];

		public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }
		public static bool GetMouseButton(int button) { return s_Held[button]; }
		public static int touchCount { get { return s_Touches.Length; } }
		public static Touch GetTouch(int index) { return s_Touches[index]; }

		/// <summary>
		/// An axis never set gives 0; Unity throws for an axis not set up.
		/// </summary>
		public static float GetAxis(string axisName)
		{
			float v;
			return s_Axes.TryGetValue(axisName, out v) ? v : 0f;
		}

		// called by the player loop after LateUpdate: one-frame events end
		internal static void EndFrame()
		{
			s_KeysDown.Clear();
		}
	}

	// host-facing: what the devices would report; keys last one frame, the rest until changed
	public static class HostInput
	{
		public static void PressKey(KeyCode key) { Input.s_KeysDown.Add(key); }

		public static void SetMouseButton(int button, bool held) { Input.s_Held[button] = held; }
		public static void SetAxis(string axisName, float value) { Input.s_Axes[axisName] = value; }

		public static void Clear()
		{
			Input.EndFrame();
			for (int i = 0; i < 3; i++) Input.s_Held[i] = false;
			Input.s_Axes.Clear();
		}
	}
}
