// Stand-in for Unity's engine (UnityEngine): plain physics on world axis-aligned boxes (colliders, rigidbodies, queries, contact messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, Acceleration = 5 }

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32,
		FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	public struct LayerMask
	{
		/// <summary>
		/// Layer names are fixed here, with layers 8 to 11 set in code; Unity reads them from the
		/// project's layer settings.
		/// </summary>
		static readonly string[] s_Names = new string[32];
		static LayerMask()
		{
			s_Names[0] = "Default"; s_Names[1] = "TransparentFX"; s_Names[2] = "Ignore Raycast"; s_Names[4] = "Water"; s_Names[5] = "UI";
			s_Names[8] = "Terrain"; s_Names[9] = "Enemy"; s_Names[10] = "EnemyDead"; s_Names[11] = "Player";
		}
		int m_Mask;
		public int value { get { return m_Mask; } set { m_Mask = value; } }
		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }
		public static int NameToLayer(string layerName) { return Array.IndexOf(s_Names, layerName); }
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
		public Transform transform { get { var rb = rigidbody; return rb != null ? rb.transform : collider != null ? collider.transform : null; } }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { var rb = rigidbody; return rb != null ? rb.gameObject : collider.gameObject; } }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
		public Transform transform { get { var rb = rigidbody; return rb != null ? rb.transform : collider.transform; } }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (var t = transform; t != null; t = t.parent) { var rb = t.gameObject.GetComponent<Rigidbody>(); if (rb != null) return rb; }
				return null;
			}
		}
		public Bounds bounds { get { return WorldBounds(); } }

		/// <summary>
		/// Every shape reduces to a world axis-aligned box for raycasts, overlaps and contacts: the
		/// base Collider, and so MeshCollider, is a unit cube on its transform. Unity tests the
		/// real oriented shape and the assigned mesh.
		/// </summary>
		internal virtual Bounds WorldBounds() { return BoxBounds(Vector3.zero, Vector3.one); }
		internal Bounds BoxBounds(Vector3 center, Vector3 size)
		{
			var t = transform;
			var h = size * 0.5f;
			var b = new Bounds(t.TransformPoint(center + new Vector3(-h.x, -h.y, -h.z)), Vector3.zero);
			for (int i = 1; i < 8; i++)
				b.Encapsulate(t.TransformPoint(center + new Vector3((i & 1) != 0 ? -h.x : h.x, (i & 2) != 0 ? -h.y : h.y, (i & 4) != 0 ? -h.z : h.z)));
			return b;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		internal override Bounds WorldBounds() { return BoxBounds(center, size); }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		/// <summary>
		/// The sphere acts as the cube around it, so points near that cube's corners count as
		/// inside, unlike Unity.
		/// </summary>
		internal override Bounds WorldBounds()
		{
			var s = transform.lossyScale;
			float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r) * 2f);
		}
	}

	public class MeshCollider : Collider { }

	/// <summary>
	/// Only position is simulated: there is no rotation, angular velocity, friction or bounce, and
	/// the rotation flags of constraints do nothing, unlike Unity.
	/// </summary>
	public class Rigidbody : Component
	{
		internal Vector3 m_Accel;
		public Vector3 velocity { get; set; }
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public RigidbodyConstraints constraints { get; set; }

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (mode == ForceMode.Force) m_Accel += force / mass;
			else if (mode == ForceMode.Acceleration) m_Accel += force;
			else velocity += force / mass;
		}
		internal bool Frozen(int axis) { return (constraints & (RigidbodyConstraints)(2 << axis)) != 0; }
		internal bool Immovable { get { return isKinematic || (constraints & RigidbodyConstraints.FreezePosition) == RigidbodyConstraints.FreezePosition; } }
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = ~IgnoreRaycastLayer, AllLayers = ~0;
		const float Touching = 0.01f;
		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		sealed class Contact { public Collider a, b; public bool trigger; }
		static Dictionary<long, Contact> s_Contacts = new Dictionary<long, Contact>();

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit { distance = float.PositiveInfinity };
			var d = direction.normalized;
			foreach (var c in Colliders(layerMask))
			{
				float dist; Vector3 normal;
				if (RayBox(origin, d, c.bounds, out dist, out normal) && dist <= maxDistance && dist < hitInfo.distance)
					hitInfo = new RaycastHit { collider = c, distance = dist, normal = normal, point = origin + d * dist };
			}
			return hitInfo.collider != null;
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		}
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			var found = new List<Collider>();
			foreach (var c in Colliders(layerMask))
			{
				var b = c.bounds;
				var p = new Vector3(Mathf.Clamp(position.x, b.min.x, b.max.x), Mathf.Clamp(position.y, b.min.y, b.max.y), Mathf.Clamp(position.z, b.min.z, b.max.z));
				if ((p - position).sqrMagnitude <= radius * radius) found.Add(c);
			}
			return found.ToArray();
		}

		static List<Collider> Colliders(int layerMask = AllLayers)
		{
			var list = new List<Collider>();
			foreach (var go in GameObject.s_All)
				if ((layerMask & (1 << go.layer)) != 0 && go.activeInHierarchy)
					foreach (var c in go.m_Components) if (c is Collider col && col.enabled) list.Add(col);
			return list;
		}

		static float Axis(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }
		static Vector3 Unit(int i, float s) { return new Vector3(i == 0 ? s : 0f, i == 1 ? s : 0f, i == 2 ? s : 0f); }

		static bool RayBox(Vector3 o, Vector3 d, Bounds b, out float dist, out Vector3 normal)
		{
			float tmin = 0f, tmax = float.PositiveInfinity;
			int axis = -1;
			dist = 0f; normal = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				float oi = Axis(o, i), di = Axis(d, i), lo = Axis(b.min, i), hi = Axis(b.max, i);
				if (Math.Abs(di) < 1e-8f) { if (oi < lo || oi > hi) return false; continue; }
				float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
				if (t1 > t2) { var s = t1; t1 = t2; t2 = s; }
				if (t1 > tmin) { tmin = t1; axis = i; }
				tmax = Math.Min(tmax, t2);
				if (tmin > tmax) return false;
			}
			if (axis < 0) return false; // the origin is inside the box: Unity does not report it
			dist = tmin;
			normal = Unit(axis, Axis(d, axis) > 0 ? -1f : 1f);
			return true;
		}

		static bool Touch(Bounds a, Bounds b)
		{
			for (int i = 0; i < 3; i++)
				if (Axis(a.min, i) > Axis(b.max, i) + Touching || Axis(b.min, i) > Axis(a.max, i) + Touching) return false;
			return true;
		}

		internal static void Reset() { s_Contacts.Clear(); }

		internal static void Simulate(float dt)
		{
			var cols = Colliders();
			var bodies = new Rigidbody[cols.Count];
			for (int i = 0; i < cols.Count; i++) bodies[i] = cols[i].attachedRigidbody;
			// Obstacles are static colliders and kinematic or position-frozen bodies; two dynamic
			// bodies pass through each other here and still get collision messages, where Unity
			// would push them apart.
			var obstacles = new List<Bounds>();
			for (int i = 0; i < cols.Count; i++)
				if (!cols[i].isTrigger && (bodies[i] == null || bodies[i].Immovable)) obstacles.Add(cols[i].bounds);

			foreach (var go in GameObject.s_All.ToArray())
			{
				var rb = go.activeInHierarchy ? go.GetComponent<Rigidbody>() : null;
				if (rb == null || rb.isKinematic) continue;
				var v = rb.velocity + rb.m_Accel * dt + (rb.useGravity ? gravity * dt : Vector3.zero);
				rb.m_Accel = Vector3.zero;
				v *= Mathf.Clamp01(1f - rb.drag * dt);
				v = new Vector3(rb.Frozen(0) ? 0f : v.x, rb.Frozen(1) ? 0f : v.y, rb.Frozen(2) ? 0f : v.z);
				rb.velocity = v;
				if (rb.Immovable) continue;
				rb.transform.position += v * dt;
				for (int i = 0; i < cols.Count; i++)
					if (bodies[i] == rb && !cols[i].isTrigger) PushOut(rb, cols[i], obstacles);
			}

			var now = new Dictionary<long, Contact>();
			var boxes = new Bounds[cols.Count];
			for (int i = 0; i < cols.Count; i++) boxes[i] = cols[i].bounds;
			for (int i = 0; i < cols.Count; i++)
				for (int j = 0; j < cols.Count && bodies[i] != null; j++)
				{
					Rigidbody ra = bodies[i], rb = bodies[j];
					if (rb != null && j <= i || ra == rb || !Touch(boxes[i], boxes[j])) continue;
					bool trigger = cols[i].isTrigger || cols[j].isTrigger;
					if (!trigger && (ra == null || ra.isKinematic) && (rb == null || rb.isKinematic)) continue;
					long key = ((long)cols[i].GetInstanceID() << 32) ^ (uint)cols[j].GetInstanceID();
					if (trigger) key = ~key;
					now[key] = new Contact { a = cols[i], b = cols[j], trigger = trigger };
				}

			var old = s_Contacts;
			s_Contacts = now;
			foreach (var pair in old) if (!now.ContainsKey(pair.Key)) Notify(pair.Value, "Exit");
			foreach (var pair in now) Notify(pair.Value, old.ContainsKey(pair.Key) ? "Stay" : "Enter");
		}

		/// <summary>
		/// Unlike Unity's contact solver, a body is only moved out along the axis of least overlap
		/// and loses just its velocity toward the obstacle on that axis; overlaps of 1, 0.2 and 1
		/// lift it 0.2 on y.
		/// </summary>
		static void PushOut(Rigidbody rb, Collider col, List<Bounds> obstacles)
		{
			foreach (var ob in obstacles)
			{
				var b = col.bounds;
				int axis = -1;
				float best = float.PositiveInfinity, dir = 0f;
				for (int i = 0; i < 3; i++)
				{
					float overlap = Math.Min(Axis(b.max, i), Axis(ob.max, i)) - Math.Max(Axis(b.min, i), Axis(ob.min, i));
					if (overlap <= 0f) { axis = -1; break; }
					if (!rb.Frozen(i) && overlap < best) { best = overlap; axis = i; dir = Axis(b.center, i) >= Axis(ob.center, i) ? 1f : -1f; }
				}
				if (axis < 0) continue;
				rb.transform.position += Unit(axis, dir * best);
				if (Axis(rb.velocity, axis) * dir < 0f) rb.velocity -= Unit(axis, Axis(rb.velocity, axis));
			}
		}

		static void Notify(Contact c, string phase)
		{
			if (c.trigger) { Deliver(c.a, "OnTrigger" + phase, c.b); Deliver(c.b, "OnTrigger" + phase, c.a); }
			else { Deliver(c.a, "OnCollision" + phase, new Collision { collider = c.b }); Deliver(c.b, "OnCollision" + phase, new Collision { collider = c.a }); }
		}

		static void Deliver(Collider self, string message, object other)
		{
			if (self.m_Destroyed || !self.m_GameObject.activeInHierarchy) return;
			foreach (var comp in self.m_GameObject.m_Components.ToArray()) if (!comp.m_Destroyed) Messages.Send(comp, message, other);
			var rb = self.attachedRigidbody;
			if (rb != null && rb.m_GameObject != self.m_GameObject && rb.m_GameObject.activeInHierarchy)
				foreach (var comp in rb.m_GameObject.m_Components.ToArray()) if (!comp.m_Destroyed) Messages.Send(comp, message, other);
		}
	}
}
