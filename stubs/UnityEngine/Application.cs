// Stand-in for Unity's engine (UnityEngine): Application (platform, Quit ends the host loop, OpenURL prints).
using System;

namespace UnityEngine
{
	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static void Quit() { Engine.s_Quit = true; }
		public static void OpenURL(string url) { Console.Out.WriteLine("[OpenURL] " + url); }
	}
}
