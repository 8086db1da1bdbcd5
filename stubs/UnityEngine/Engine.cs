// Stand-in for Unity's engine (UnityEngine): the player loop, messages by name, Invoke, coroutines, Destroy and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static readonly List<Exception> Exceptions = new List<Exception>();
		public static bool QuitRequested { get { return Engine.s_Quit; } }
		public static void RegisterScene(string name, Action build) { Engine.RegisterScene(name, build); }
		public static void LoadScene(string name) { Engine.LoadScene(name); }
		public static void Frame(float dt = 1f / 30f) { Engine.Frame(dt); }
		public static void Run(float seconds)
		{
			for (int i = 0, n = (int)Math.Round(seconds * 30f); i < n && !Engine.s_Quit; i++) Engine.Frame(1f / 30f);
		}
		public static void Reset() { Engine.Reset(); }
	}

	internal static class Messages
	{
		static readonly Dictionary<(Type, string, bool), MethodInfo> s_Cache = new Dictionary<(Type, string, bool), MethodInfo>();
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static MethodInfo Find(Type type, string name, bool withArg)
		{
			var key = (type, name, withArg);
			MethodInfo found;
			if (s_Cache.TryGetValue(key, out found)) return found;
			for (var t = type; found == null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
				foreach (var m in t.GetMethods(Flags))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n == (withArg ? 1 : 0)) { found = m; break; }
					if (withArg && n == 0 && found == null) found = m;
				}
			return s_Cache[key] = found;
		}

		internal static bool Send(Component c, string name, object arg = null)
		{
			var m = Find(c.GetType(), name, arg != null);
			if (m == null) return false;
			var ps = m.GetParameters();
			if (ps.Length == 1 && !ps[0].ParameterType.IsInstanceOfType(arg)) return false;
			try
			{
				var r = m.Invoke(c, ps.Length == 1 ? new[] { arg } : null);
				if (r is IEnumerator e && c is MonoBehaviour mb) Engine.StartCoroutine(mb, e, null);
			}
			catch (TargetInvocationException ex) { Engine.Report(ex.InnerException); }
			return true;
		}
	}

	internal static class Engine
	{
		internal sealed class InvokeEntry { public MonoBehaviour owner; public string method; public double due; public float rate; }

		internal static int s_Suspend;
		internal static bool s_Quit;
		internal static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, double>> s_Destroys = new List<KeyValuePair<Object, double>>();
		internal static readonly List<KeyValuePair<string, Action>> s_Scenes = new List<KeyValuePair<string, Action>>();
		internal static string s_ActiveScene = "", s_PendingScene;

		internal static void Report(Exception e)
		{
			EngineHost.Exceptions.Add(e);
			Console.Error.WriteLine("[exception] " + e);
		}

		// ---- activation
		internal static void Awaken(Component c)
		{
			if (s_Suspend > 0 || c.m_Destroyed) return;
			if (!c.m_Awoken) { c.m_Awoken = true; Messages.Send(c, "Awake"); }
			if (!c.m_Destroyed && (!(c is Behaviour) || ((Behaviour)c).m_Enabled) && c.m_GameObject.activeInHierarchy)
				Messages.Send(c, "OnEnable");
		}

		internal static void ActivateObject(GameObject go, bool onlyNew = true)
		{
			if (go.m_Destroyed || !go.activeInHierarchy) return;
			foreach (var c in go.m_Components.ToArray()) if (!onlyNew || !c.m_Awoken) Awaken(c);
		}

		internal static void ActivateTree(GameObject go)
		{
			ActivateObject(go, false);
			foreach (var child in Children(go)) if (child.m_ActiveSelf) ActivateTree(child);
		}

		internal static void DeactivateTree(GameObject go)
		{
			foreach (var c in go.m_Components.ToArray())
			{
				if (c.m_Awoken && !c.m_Destroyed && (!(c is Behaviour) || ((Behaviour)c).m_Enabled)) Messages.Send(c, "OnDisable");
				if (c is MonoBehaviour) StopCoroutines(co => co.owner == (object)c);
			}
			foreach (var child in Children(go)) if (child.m_ActiveSelf) DeactivateTree(child);
		}

		static List<GameObject> Children(GameObject go)
		{
			var list = new List<GameObject>();
			for (int i = 0; i < go.transform.childCount; i++) list.Add(go.transform.GetChild(i).gameObject);
			return list;
		}

		// ---- destroy
		internal static void Destroy(Object obj, float t)
		{
			if (obj) s_Destroys.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			var go = obj as GameObject;
			var comp = obj as Component;
			if (comp is Transform) { Debug.LogError("Can't destroy Transform component of '" + comp.name + "'."); return; }
			if (go != null)
			{
				if (go.activeInHierarchy) DeactivateTree(go);
				SendDestroy(go);
				if (go.transform.parent != null) go.transform.parent = null;
				MarkDestroyed(go);
			}
			else if (comp != null)
			{
				if (comp.m_Awoken && comp.m_GameObject.activeInHierarchy && (!(comp is Behaviour) || ((Behaviour)comp).m_Enabled)) Messages.Send(comp, "OnDisable");
				if (comp.m_Awoken) Messages.Send(comp, "OnDestroy");
				comp.m_GameObject.m_Components.Remove(comp);
				Forget(comp);
			}
			else obj.m_Destroyed = true;
		}

		static void SendDestroy(GameObject go)
		{
			foreach (var c in go.m_Components.ToArray()) if (c.m_Awoken) Messages.Send(c, "OnDestroy");
			foreach (var child in Children(go)) SendDestroy(child);
		}

		static void MarkDestroyed(GameObject go)
		{
			foreach (var child in Children(go)) MarkDestroyed(child);
			go.m_Destroyed = true;
			GameObject.s_All.Remove(go);
			foreach (var c in go.m_Components) Forget(c);
		}

		static void Forget(Component c)
		{
			c.m_Destroyed = true;
			if (!(c is MonoBehaviour)) return;
			s_Invokes.RemoveAll(i => i.owner == (object)c);
			StopCoroutines(co => co.owner == (object)c);
		}

		static void RunDestroys()
		{
			var due = s_Destroys.FindAll(d => d.Value <= Time.s_Time + 1e-6);
			s_Destroys.RemoveAll(d => d.Value <= Time.s_Time + 1e-6 || !d.Key);
			foreach (var d in due) DestroyNow(d.Key);
		}

		// ---- Invoke
		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
		{
			s_Invokes.Add(new InvokeEntry { owner = owner, method = method, due = Time.s_Time + time, rate = rate });
		}

		static void RunInvokes()
		{
			var due = s_Invokes.FindAll(i => i.due <= Time.s_Time + 1e-6);
			due.Sort((a, b) => a.due.CompareTo(b.due));
			foreach (var i in due)
				while (s_Invokes.Contains(i) && i.due <= Time.s_Time + 1e-6)
				{
					if (!i.owner) { s_Invokes.Remove(i); break; }
					if (i.rate > 0f) i.due += i.rate; else s_Invokes.Remove(i);
					if (!Messages.Send(i.owner, i.method))
						Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
				}
		}

		// ---- coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			s_Coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { Report(e); more = false; }
			if (co.done) return;
			if (!more)
			{
				co.done = true;
				s_Coroutines.Remove(co);
				foreach (var parent in s_Coroutines.FindAll(p => p.wait == co && !p.done)) Step(parent);
				return;
			}
			co.wait = co.routine.Current;
			co.frame = Time.s_FrameCount;
			if (co.wait is WaitForSeconds w) co.resumeAt = Time.s_Time + w.m_Seconds;
			else if (co.wait is IEnumerator nested) co.wait = StartCoroutine(co.owner, nested, null);
		}

		internal static void StopCoroutines(Predicate<Coroutine> match)
		{
			foreach (var co in s_Coroutines.FindAll(match)) co.done = true;
			s_Coroutines.RemoveAll(match);
		}

		static void RunCoroutines()
		{
			foreach (var co in s_Coroutines.ToArray())
			{
				if (co.done || co.frame >= Time.s_FrameCount) continue;
				if (co.wait is WaitForSeconds && co.resumeAt > Time.s_Time + 1e-6) continue;
				if (co.wait is Coroutine inner && !inner.done) continue;
				Step(co);
			}
		}

		// ---- the loop
		static void ForEach(string message, bool start = false)
		{
			foreach (var go in GameObject.s_All.ToArray())
			{
				if (go.m_Destroyed || !go.activeInHierarchy) continue;
				foreach (var c in go.m_Components.ToArray())
				{
					var b = c as Behaviour;
					if (b == null || !b.m_Enabled || !b.m_Awoken || b.m_Destroyed || b.m_Started == start) continue;
					if (!go.activeInHierarchy) break;
					if (start) b.m_Started = true;
					Messages.Send(b, message);
				}
			}
		}

		internal static void Frame(float dt)
		{
			if (s_PendingScene != null) { var n = s_PendingScene; s_PendingScene = null; LoadScene(n); }
			Time.s_FrameCount++;
			Time.s_Unscaled += dt;
			Time.s_Delta = dt * Time.timeScale;
			Time.s_Time += Time.s_Delta;
			ForEach("Start", true);
			Time.s_FixedAccum += Time.s_Delta;
			// Unlike Unity, which limits each frame's time step by Time.maximumDeltaTime, this
			// stub advances by the whole scaled dt and runs every fixed step that fits in it.
			while (Time.s_FixedAccum >= Time.fixedDeltaTime - 1e-6)
			{
				Time.s_FixedAccum -= Time.fixedDeltaTime;
				Time.s_FixedTime += Time.fixedDeltaTime;
				Time.s_InFixed = true;
				try { ForEach("FixedUpdate"); Physics.Simulate(Time.fixedDeltaTime); }
				finally { Time.s_InFixed = false; }
			}
			ForEach("Start", true);
			ForEach("Update");
			RunInvokes();
			RunCoroutines();
			ForEach("LateUpdate");
			Renderer.UpdateVisibility();
			Input.EndFrame();
			RunDestroys();
		}

		// ---- scenes
		internal static void RegisterScene(string name, Action build)
		{
			s_Scenes.RemoveAll(s => s.Key == name);
			s_Scenes.Add(new KeyValuePair<string, Action>(name, build));
		}

		internal static void LoadScene(string name)
		{
			var scene = s_Scenes.Find(s => s.Key == name);
			if (scene.Value == null) throw new ArgumentException("Scene '" + name + "' is not registered.");
			Console.WriteLine("[scene] " + name);
			foreach (var go in GameObject.s_All.ToArray())
				if (go.transform.parent == null) DestroyNow(go);
			s_ActiveScene = name;
			s_Suspend++;
			try { scene.Value(); }
			finally { s_Suspend--; }
			foreach (var go in GameObject.s_All.ToArray()) ActivateObject(go);
		}

		internal static void Reset()
		{
			foreach (var go in GameObject.s_All)
			{
				go.m_Destroyed = true;
				foreach (var c in go.m_Components) c.m_Destroyed = true;
			}
			GameObject.s_All.Clear();
			s_Invokes.Clear();
			foreach (var co in s_Coroutines) co.done = true;
			s_Coroutines.Clear();
			s_Destroys.Clear();
			s_PendingScene = null;
			s_ActiveScene = "";
			s_Quit = false;
			s_Suspend = 0;
			Time.Reset();
			Physics.Reset();
			EngineHost.Exceptions.Clear();
		}
	}
}
