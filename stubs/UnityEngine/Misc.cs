// Stand-in for Unity's engine (UnityEngine): Sprite, Gizmos, RenderSettings, SystemInfo, Resources; nothing is drawn or loaded.
namespace UnityEngine
{
	public sealed class Sprite : Object { }

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}

	public static class RenderSettings
	{
		public static bool fog { get; set; }
	}

	public static class SystemInfo
	{
		public static string operatingSystem { get { return "Linux " + System.Environment.OSVersion.Version; } }
	}

	public static class Resources
	{
		public static void UnloadUnusedAssets() { }
	}
}
