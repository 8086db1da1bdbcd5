// Stand-in for Unity's engine (UnityEngine): Object (identity, "destroyed == null", Destroy, Instantiate as a deep copy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextId;
		internal int m_InstanceID = ++s_NextId;
		internal bool m_Destroyed;
		internal string m_Name = "";

		public virtual string name { get { return m_Name; } set { m_Name = value; } }
		public int GetInstanceID() { return m_InstanceID; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && !this; }
		public override int GetHashCode() { return m_InstanceID; }

		static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.m_Destroyed; }
		public static implicit operator bool(Object o) { return Alive(o); }
		public static bool operator ==(Object a, Object b)
		{
			bool an = !Alive(a), bn = !Alive(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static void Destroy(Object obj, float t = 0f) { Engine.Destroy(obj, t); }

		public static T FindObjectOfType<T>() where T : Object { var all = FindObjectsOfType<T>(); return all.Length > 0 ? all[0] : null; }
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var found = new List<T>();
			// Only components are searched, so FindObjectsOfType<GameObject>() finds nothing here,
			// while Unity returns the active GameObjects.
			foreach (var go in GameObject.s_All)
				if (go.activeInHierarchy) foreach (var c in go.m_Components) if (c is T t) found.Add(t);
			return found.ToArray();
		}

		public static Object Instantiate(Object original) { return Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, position, rotation); }

		// ---- deep copy of a hierarchy, references into it remapped to the copies
		sealed class RefEq : IEqualityComparer<object>
		{
			public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(object o) { return RuntimeHelpers.GetHashCode(o); }
		}
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			var comp = original as Component;
			var go = original as GameObject ?? comp?.gameObject;
			// An object outside a hierarchy gets a shallow MemberwiseClone here, so its reference
			// fields stay shared with the original; Unity copies its serialized data.
			if (go == null)
			{
				var o = (Object)original.MemberwiseClone();
				o.m_InstanceID = ++s_NextId;
				o.m_Name = original.name + "(Clone)";
				return o;
			}
			var map = new Dictionary<object, object>(new RefEq());
			var copies = new List<GameObject>();
			GameObject root;
			Engine.s_Suspend++;
			try
			{
				root = CopyTree(go, null, map, copies);
				root.m_Name = go.m_Name + "(Clone)";
				if (go.transform.parent != null)
				{
					root.transform.position = go.transform.position;
					root.transform.rotation = go.transform.rotation;
				}
				if (position.HasValue) { root.transform.position = position.Value; root.transform.rotation = rotation.Value; }
				foreach (var pair in new List<KeyValuePair<object, object>>(map))
					if (pair.Key is Component) CopyComponent((Component)pair.Key, (Component)pair.Value, map);
			}
			finally { Engine.s_Suspend--; }
			foreach (var c in copies) Engine.ActivateObject(c);
			return comp != null ? (Object)map[comp] : root;
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map, List<GameObject> copies)
		{
			var transformType = src.transform.GetType();
			var dst = transformType == typeof(Transform) ? new GameObject(src.m_Name) : new GameObject(src.m_Name, transformType);
			dst.m_Tag = src.m_Tag;
			dst.layer = src.layer;
			dst.m_ActiveSelf = src.m_ActiveSelf;
			map[src] = dst;
			map[src.transform] = dst.transform;
			copies.Add(dst);
			if (parent != null) dst.transform.SetParent(parent, false);
			dst.transform.CopyLocalFrom(src.transform);
			foreach (var c in src.m_Components)
				if (!(c is Transform)) map[c] = dst.AddComponent(c.GetType());
			for (int i = 0; i < src.transform.childCount; i++)
				CopyTree(src.transform.GetChild(i).gameObject, dst.transform, map, copies);
			return dst;
		}

		static bool IsEngine(Type t) { var n = t.Assembly.GetName().Name; return n == "UnityEngine" || n == "Plugins"; }

		static void CopyComponent(Component src, Component dst, Dictionary<object, object> map)
		{
			for (var t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Transform); t = t.BaseType)
				CopyFields(t, src, dst, IsEngine(t), map);
			if (src is Behaviour) ((Behaviour)dst).m_Enabled = ((Behaviour)src).m_Enabled;
		}

		static void CopyFields(Type t, object src, object dst, bool engine, Dictionary<object, object> map)
		{
			foreach (var f in t.GetFields(Fields))
				if (engine || Serialized(f)) f.SetValue(dst, CopyValue(f.GetValue(src), engine, map));
		}

		static bool Serialized(FieldInfo f)
		{
			return !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && SerializableType(f.FieldType, true);
		}

		static bool SerializableType(Type t, bool allowList)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return allowList && t.GetArrayRank() == 1 && SerializableType(t.GetElementType(), false);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return allowList && SerializableType(t.GetGenericArguments()[0], false);
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsGenericType || t.IsAbstract || t.IsInterface) return false;
			return IsEngine(t) || (t.IsSerializable && t.Assembly != typeof(object).Assembly);
		}

		/// <summary>
		/// Plain serializable classes keep reference identity here: a null field stays null, and
		/// objects shared between fields or in a cycle stay shared in the copy. Unity serializes
		/// such fields by value, so shared ones become separate copies and null ones become new
		/// instances.
		/// </summary>
		static object CopyValue(object v, bool engine, Dictionary<object, object> map)
		{
			if (v == null || v is string || v is Delegate && engine) return v is Delegate ? null : v;
			object done;
			if (map.TryGetValue(v, out done)) return done;
			var t = v.GetType();
			if (v is Object || t.IsValueType) return v;
			if (v is Array a)
			{
				var c = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = c;
				for (int i = 0; i < a.Length; i++) c.SetValue(CopyValue(a.GetValue(i), engine, map), i);
				return c;
			}
			if (t.IsGenericType && v is IList list)
			{
				var c = (IList)Activator.CreateInstance(t);
				map[v] = c;
				foreach (var e in list) c.Add(CopyValue(e, engine, map));
				return c;
			}
			if (engine && t.IsGenericType && v is IDictionary dict)
			{
				var c = (IDictionary)Activator.CreateInstance(t);
				map[v] = c;
				foreach (DictionaryEntry e in dict) c[CopyValue(e.Key, engine, map)] = CopyValue(e.Value, engine, map);
				return c;
			}
			if (IsEngine(t) || (t.IsSerializable && t.Assembly != typeof(object).Assembly && !t.IsGenericType))
			{
				var c = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(t, true) : FormatterServices.GetUninitializedObject(t);
				map[v] = c;
				for (var b = t; b != null && b != typeof(object); b = b.BaseType) CopyFields(b, v, c, engine, map);
				return c;
			}
			return v;
		}
	}
}
