// Stand-in for Unity's engine (UnityEngine): GameObject, the holder of components in the scene hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal static List<GameObject> s_All = new List<GameObject>();
		internal List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal string m_Tag = "Untagged";
		readonly Transform m_Transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, Type.EmptyTypes) { }
		public GameObject(string name, params Type[] components)
		{
			m_Name = name;
			var transformType = typeof(Transform);
			foreach (var t in components) if (typeof(Transform).IsAssignableFrom(t)) transformType = t;
			m_Transform = transformType == typeof(Transform) ? new Transform() : (Transform)Activator.CreateInstance(transformType);
			s_All.Add(this);
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			foreach (var t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// layer takes any int here; Unity accepts only 0 to 31 and reports an error for others.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is taken as a tag and compared by CompareTag here; Unity reports an error for
		/// a tag that is not defined in the project.
		/// </summary>
		public string tag { get { return m_Tag; } set { m_Tag = value; } }
		public bool CompareTag(string tag) { return m_Tag == tag; }
		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get { var p = m_Transform.parent; return m_ActiveSelf && (p == null || p.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value || m_Destroyed) return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			if (was == activeInHierarchy) return;
			if (value) Engine.ActivateTree(this);
			else Engine.DeactivateTree(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			if (activeInHierarchy) Engine.Awaken(c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (var c in m_Components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { var a = Collect<T>(includeInactive, false, true); return a.Length > 0 ? a[0] : default(T); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return Collect<T>(includeInactive, false, false); }

		T[] Collect<T>(bool includeInactive, bool selfOnly, bool firstOnly)
		{
			var list = new List<T>();
			Collect(typeof(T), includeInactive, selfOnly, firstOnly, list);
			return list.ToArray();
		}
		void Collect<T>(Type type, bool includeInactive, bool selfOnly, bool firstOnly, List<T> into)
		{
			if (!selfOnly && !includeInactive && !activeInHierarchy) return;
			foreach (var c in m_Components)
				if (type.IsInstanceOfType(c)) { into.Add((T)(object)c); if (firstOnly) return; }
			if (selfOnly) return;
			for (int i = 0; i < m_Transform.childCount; i++)
			{
				m_Transform.GetChild(i).gameObject.Collect(type, includeInactive, false, firstOnly, into);
				if (firstOnly && into.Count > 0) return;
			}
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (var c in m_Components.ToArray())
				if (!c.m_Destroyed) received |= Messages.Send(c, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
	}
}
