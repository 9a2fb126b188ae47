// A plain stand-in for Unity's UnityEngine, not Unity: the engine's frame loop, messages, coroutines and scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal List<Routine> routines = new List<Routine>();
		internal List<Invocation> invokes = new List<Invocation>();

		public static void print(object message) { Debug.Log(message); }
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Routine r = new Routine { owner = this };
			r.stack.Push(routine);
			routines.Add(r);
			r.step();
			return r.handle;
		}
		public Coroutine StartCoroutine(string method)
		{
			MethodInfo m = Engine.method(GetType(), method, 0);
			return m == null ? null : StartCoroutine((IEnumerator)m.Invoke(this, null));
		}
		public void StopAllCoroutines() { foreach (Routine r in routines) r.done = true; routines.Clear(); }
		public void Invoke(string method, float time) { invokes.Add(new Invocation { method = method, at = Time.time + time, repeat = -1 }); }
		public void InvokeRepeating(string method, float time, float repeatRate) { invokes.Add(new Invocation { method = method, at = Time.time + time, repeat = repeatRate }); }
		public void CancelInvoke() { invokes.Clear(); }
		public void CancelInvoke(string method) { invokes.RemoveAll(i => i.method == method); }
	}

	public sealed class Coroutine { internal bool done; }
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public class AsyncOperation : YieldInstruction { internal bool isDone; }

	class Invocation { public string method; public float at, repeat; }

	class Routine
	{
		public MonoBehaviour owner;
		public Stack<IEnumerator> stack = new Stack<IEnumerator>();
		public Coroutine handle = new Coroutine();
		public float until;
		public Coroutine waitFor;
		public AsyncOperation waitOp;
		public bool done { get { return handle.done; } set { handle.done = value; } }

		public bool waiting
		{
			get { return Time.time < until || (waitFor != null && !waitFor.done) || (waitOp != null && !waitOp.isDone); }
		}
		public void step()
		{
			waitFor = null; waitOp = null;
			while (stack.Count > 0)
			{
				IEnumerator e = stack.Peek();
				if (!e.MoveNext()) { stack.Pop(); continue; }
				object y = e.Current;
				if (y is IEnumerator inner) { stack.Push(inner); continue; }
				if (y is WaitForSeconds w) until = Time.time + w.seconds;
				else if (y is Coroutine c) waitFor = c;
				else if (y is AsyncOperation op) waitOp = op;
				return;
			}
			done = true;
		}
	}

	static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> destroyLater = new List<Object>();
		internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static List<string> sceneOrder = new List<string>();
		internal static string pendingLevel;
		internal static AsyncOperation pendingOp;
		static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		internal static Type findType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name);
				if (t != null && typeof(Component).IsAssignableFrom(t)) return t;
			}
			return null;
		}

		internal static MethodInfo method(Type type, string name, int args)
		{
			var key = (type, name, args);
			if (methods.TryGetValue(key, out MethodInfo m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= args);
			return methods[key] = m;
		}

		internal static bool call(Component c, string name, params object[] args)
		{
			MethodInfo m = method(c.GetType(), name, args.Length);
			if (m == null) return false;
			object[] a = m.GetParameters().Length == 0 ? null : args;
			try { m.Invoke(c, a); }
			catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
			return true;
		}

		internal static void send(GameObject go, string name, object value, SendMessageOptions options)
		{
			bool got = false;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) got |= call(c, name, value == null ? new object[0] : new object[] { value });
			if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		internal static void awake(Component c)
		{
			if (c is MonoBehaviour mb && !mb.awoken) { mb.awoken = true; call(mb, "Awake"); }
		}
		internal static void awakeTree(GameObject go)
		{
			if (go.isAsset || !go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray()) awake(c);
			foreach (Transform t in go.transform.children.ToArray()) awakeTree(t.gameObject);
		}

		internal static IEnumerable<MonoBehaviour> live()
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go.destroyed || go.isAsset || !go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour mb && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) yield return mb;
			}
		}

		// A component's Start comes before anything else that the frame loop calls on it.
		static bool start(MonoBehaviour mb)
		{
			if (!mb.started) { mb.started = true; call(mb, "Start"); }
			return mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy;
		}
		internal static IEnumerable<MonoBehaviour> running() { return live().Where(start); }

		internal static void broadcast(string name, params object[] args)
		{
			foreach (MonoBehaviour mb in live()) call(mb, name, args);
		}

		internal static void destroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject go)
			{
				foreach (Transform t in go.transform.children.ToArray()) destroyNow(t.gameObject);
				foreach (Component c in go.components.ToArray())
				{
					if (c is MonoBehaviour mb && mb.awoken && go.activeInHierarchy)
					{
						if (mb.enabled) call(mb, "OnDisable");
						call(mb, "OnDestroy");
					}
					c.destroyed = true;
				}
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				go.destroyed = true;
				objects.Remove(go);
			}
			else if (o is Transform tr) destroyNow(tr.gameObject);
			else if (o is Component c)
			{
				if (c is MonoBehaviour mb && mb.awoken) { if (mb.enabled) call(mb, "OnDisable"); call(mb, "OnDestroy"); }
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else o.destroyed = true;
		}

		internal static Object instantiate(Object original, Action<Transform> place)
		{
			// Every instance field, private ones too, is copied from the original to its copy,
			// with references into the cloned tree remapped. Unity's Instantiate copies only
			// serialized fields and leaves the rest at their initial values.
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject copy = cloneTree(src, null, map);
			foreach (KeyValuePair<object, object> kv in map.ToArray())
				if (kv.Key is Component c && !(c is Transform)) copyFields(c, (Component)kv.Value, map);
			copy.name = src.name + "(Clone)";
			foreach (object o in map.Values) if (o is GameObject g) g.asset = false;
			if (place != null) place(copy.transform);
			awakeTree(copy);
			return (Object)map[original];
		}

		static GameObject cloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(src.name) { layer = src.layer, tag = src.tag, selfActive = src.selfActive, asset = true };
			map[src] = go;
			Transform t = go.transform;
			map[src.transform] = t;
			t.localPosition = src.transform.localPosition; t.localRotation = src.transform.localRotation; t.localScale = src.transform.localScale;
			if (parent != null) { t.setParentLocal(parent); }
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObject = go;
				go.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in src.transform.children) cloneTree(child.gameObject, t, map);
			return go;
		}

		static void copyFields(Component from, Component to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component) && t != typeof(MonoBehaviour) && t != typeof(Behaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(from);
					if (v != null && map.TryGetValue(v, out object mapped)) v = mapped;
					else if (v is IList list && !(v is Array) && list.Count > 0 && f.FieldType.IsGenericType)
					{
						IList copy = (IList)Activator.CreateInstance(v.GetType());
						foreach (object item in list) copy.Add(item != null && map.TryGetValue(item, out object m) ? m : item);
						v = copy;
					}
					else if (v is Array arr && arr.Length > 0 && v.GetType().GetElementType().IsClass)
					{
						Array copy = (Array)arr.Clone();
						for (int i = 0; i < copy.Length; i++) { object item = copy.GetValue(i); if (item != null && map.TryGetValue(item, out object m)) copy.SetValue(m, i); }
						v = copy;
					}
					f.SetValue(to, v);
				}
			if (from is Behaviour b) ((Behaviour)to).enabledField = b.enabled;
		}

		internal static void loadLevel()
		{
			string name = pendingLevel;
			pendingLevel = null;
			foreach (GameObject go in objects.ToArray())
				if (!go.keep && go.transform.parent == null) destroyNow(go);
			Application.level = name;
			scenes[name]();
			// The index passed is the scene's order of registration, not Unity's build index.
			broadcast("OnLevelWasLoaded", sceneOrder.IndexOf(name));
			if (pendingOp != null) { pendingOp.isDone = true; pendingOp = null; }
		}

		// No renderer: an enabled renderer on an active object counts as seen by the camera.
		static HashSet<Renderer> seen = new HashSet<Renderer>();
		static void visibility()
		{
			HashSet<Renderer> now = new HashSet<Renderer>();
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && !go.isAsset && go.activeInHierarchy)
					foreach (Component c in go.components) if (c is Renderer r && r.enabled && !r.destroyed) now.Add(r);
			foreach (Renderer r in now) if (!seen.Contains(r)) send(r.gameObject, "OnBecameVisible", null, SendMessageOptions.DontRequireReceiver);
			foreach (Renderer r in seen) if (!now.Contains(r) && !r.gameObject.destroyed) send(r.gameObject, "OnBecameInvisible", null, SendMessageOptions.DontRequireReceiver);
			seen = now;
		}

		internal static void frame(float dt)
		{
			Time.deltaTime = dt;
			// Game time advances by the dt passed in, not by elapsed real time as in Unity.
			Time.time += dt;
			Time.frameCount++;
			Input.beginFrame();
			foreach (MonoBehaviour mb in live()) start(mb);
			// FixedUpdate runs exactly once per frame with that frame's dt. Unity runs it on a
			// fixed timestep instead, which can mean zero or several calls in one frame.
			foreach (MonoBehaviour mb in running()) call(mb, "FixedUpdate");
			Physics.step(dt);
			foreach (MonoBehaviour mb in running()) call(mb, "Update");
			foreach (MonoBehaviour mb in running())
			{
				foreach (Invocation inv in mb.invokes.ToArray())
				{
					if (Time.time < inv.at || !mb.invokes.Contains(inv)) continue;
					if (inv.repeat < 0) mb.invokes.Remove(inv); else inv.at += Math.Max(inv.repeat, dt);
					call(mb, inv.method);
				}
				foreach (Routine r in mb.routines.ToArray())
					if (!r.done && !r.waiting) r.step();
				mb.routines.RemoveAll(r => r.done);
			}
			foreach (MonoBehaviour mb in running()) call(mb, "LateUpdate");
			visibility();
			GUI.frame();
			foreach (Object o in destroyLater.ToArray()) destroyNow(o);
			destroyLater.Clear();
			if (pendingLevel != null) loadLevel();
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
		static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
	}
}
