// Stand-in for Unity's engine (UnityEngine): Application (platform, Quit ends the host loop, OpenURL prints).
using System;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static void Quit() { Engine.s_Quit = true; }
		public static void OpenURL(string url) { Console.Out.WriteLine("[OpenURL] " + url); }
	}
}
