// Stand-in for Unity's engine (UnityEngine): Renderer, Material; "visible" means near enough to the main camera.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		public Color color { get; set; } = Color.white;
	}

	public class Renderer : Component
	{
		static HashSet<Renderer> s_Visible = new HashSet<Renderer>();

		public bool enabled { get; set; } = true;
		/// <summary>
		/// Returns the set reference as is. Unity's getter gives each renderer its own copy.
		/// </summary>
		public Material material { get; set; }
		public bool isVisible { get { return s_Visible.Contains(this); } }

		// enabled, active and within the main camera's farClipPlane
		bool SeenBy(Camera cam)
		{
			return cam != null && enabled && gameObject.activeInHierarchy
				&& Vector3.Distance(transform.position, cam.transform.position) <= cam.farClipPlane;
		}

		// called by the player loop after LateUpdate: OnBecameVisible/OnBecameInvisible where it changed
		internal static void UpdateVisibility()
		{
			Camera cam = Camera.main;
			var visible = new HashSet<Renderer>();
			var changed = new List<Renderer>();
			foreach (GameObject go in GameObject.s_All.ToArray())
			{
				if (go.m_Destroyed) continue;
				foreach (Component c in go.m_Components)
				{
					Renderer r = c as Renderer;
					if (r == null || r.m_Destroyed) continue;
					bool now = r.SeenBy(cam);
					if (now) visible.Add(r);
					if (now != s_Visible.Contains(r)) changed.Add(r);
				}
			}
			s_Visible = visible;
			foreach (Renderer r in changed)
			{
				if (!r.m_Destroyed && r.gameObject.activeInHierarchy)
					r.gameObject.SendMessage(r.isVisible ? "OnBecameVisible" : "OnBecameInvisible", SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public class MeshRenderer : Renderer { }
}
