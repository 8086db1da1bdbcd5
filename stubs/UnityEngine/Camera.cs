// Stand-in for Unity's engine (UnityEngine): Camera, found as Camera.main by the tag MainCamera; it renders nothing.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		// the default is nearer than Unity's 1000: Renderer.isVisible uses it as the seen distance
		public float farClipPlane { get; set; } = 100f;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.s_All)
				{
					if (go.m_Destroyed || !go.CompareTag("MainCamera") || !go.activeInHierarchy) continue;
					Camera cam = go.GetComponent<Camera>();
					if (cam != null && cam.enabled) return cam;
				}
				return null;
			}
		}
	}
}
