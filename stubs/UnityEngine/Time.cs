// Stand-in for Unity's engine (UnityEngine): Time, advanced by EngineHost.Frame (scaled by timeScale).
namespace UnityEngine
{
	public static class Time
	{
		internal static double s_Time, s_Unscaled, s_FixedTime, s_FixedAccum;
		internal static float s_Delta;
		internal static int s_FrameCount;
		internal static bool s_InFixed;

		public static float deltaTime { get { return s_InFixed ? fixedDeltaTime : s_Delta; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static float time { get { return (float)(s_InFixed ? s_FixedTime : s_Time); } }
		public static float unscaledTime { get { return (float)s_Unscaled; } }

		internal static void Reset()
		{
			s_Time = s_Unscaled = s_FixedTime = s_FixedAccum = 0;
			s_Delta = 0f;
			s_FrameCount = 0;
			s_InFixed = false;
			fixedDeltaTime = 0.02f;
			timeScale = 1f;
		}
	}
}
