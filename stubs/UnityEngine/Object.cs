// A plain stand-in for Unity's UnityEngine, not Unity: objects, game objects, components and transforms.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string mName = string.Empty;
		internal bool destroyed;

		public virtual string name { get { return mName; } set { mName = value; } }

		static bool dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { bool an = dead(a), bn = dead(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !dead(o); }
		public override bool Equals(object o) { return o is Object ob ? this == ob : o == null && dead(this); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object o) { if (!dead(o)) Engine.destroyLater.Add(o); }
		public static void DestroyImmediate(Object o) { if (!dead(o)) Engine.destroyNow(o); }
		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o as GameObject ?? (o as Component)?.gameObject;
			// Marks the root of whatever object it is given, unlike Unity, which only keeps root
			// objects and warns when given a child.
			if (go != null) go.transform.root.gameObject.keep = true;
		}
		public static Object Instantiate(Object o) { return Engine.instantiate(o, null); }
		public static Object Instantiate(Object o, Vector3 position, Quaternion rotation)
		{
			return Engine.instantiate(o, t => { t.position = position; t.rotation = rotation; });
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool selfActive = true, keep, asset;
		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		internal bool isAsset { get { return transform.root.gameObject.asset; } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		public bool active
		{
			get { return selfActive; }
			set
			{
				bool was = activeInHierarchy;
				selfActive = value;
				if (!was && activeInHierarchy) Engine.awakeTree(this);
			}
		}
		internal bool activeInHierarchy
		{
			get { for (Transform t = transform; t != null; t = t.parent) if (!t.gameObject.selfActive) return false; return !destroyed; }
		}

		public T GetComponent<T>() where T : class
		{
			foreach (Component c in components) if (c is T t && !c.destroyed) return t;
			return null;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className)
		{
			Type type = Engine.findType(className);
			if (type == null) { Debug.LogError("AddComponent: no class named '" + className + "'"); return null; }
			return AddComponent(type);
		}
		internal Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			if (!isAsset && activeInHierarchy) Engine.awake(c);
			return c;
		}

		public static GameObject Find(string name)
		{
			string[] path = name.Trim('/').Split('/');
			foreach (GameObject go in Engine.objects.ToArray())
			{
				if (go.destroyed || go.isAsset || !go.activeInHierarchy || go.name != path[path.Length - 1]) continue;
				if (path.Length == 1) return go;
				Transform t = go.transform.root.Find(string.Join("/", path, 1, path.Length - 1));
				if (go.transform.root.name == path[0] && t == go.transform) return go;
			}
			return null;
		}

	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } internal set { go = value; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public T GetComponent<T>() where T : class { return go.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() where T : class
		{
			List<T> all = new List<T>();
			collect(transform, all);
			return all.ToArray();
		}
		static void collect<T>(Transform t, List<T> all) where T : class
		{
			if (!t.gameObject.activeInHierarchy) return;
			foreach (Component c in t.gameObject.components) if (c is T x && !c.destroyed) all.Add(x);
			foreach (Transform child in t.children) collect(child, all);
		}
		public void BroadcastMessage(string method, SendMessageOptions options) { BroadcastMessage(method, null, options); }
		public void BroadcastMessage(string method, object value, SendMessageOptions options)
		{
			foreach (Component c in GetComponentsInChildren<Component>()) if (c is Transform) Engine.send(c.gameObject, method, value, options);
		}
		public void SendMessageUpwards(string method, object value, SendMessageOptions options)
		{
			for (Transform t = transform; t != null; t = t.parent) Engine.send(t.gameObject, method, value, options);
		}
	}

	public class Behaviour : Component
	{
		internal bool enabledField = true;
		public bool enabled
		{
			get { return enabledField; }
			// Only disabling calls OnDisable; turning a behaviour back on calls no OnEnable,
			// unlike Unity, which calls it when the object is active.
			set { if (enabledField && !value && this is MonoBehaviour) Engine.call(this, "OnDisable"); enabledField = value; }
		}
	}

	public class Transform : Component
	{
		Transform mParent;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return mParent; }
			set
			{
				Vector3 p = position; Quaternion r = rotation;
				if (mParent != null) mParent.children.Remove(this);
				mParent = value;
				if (value != null) value.children.Add(this);
				position = p; rotation = r;
			}
		}
		internal void setParentLocal(Transform p) { mParent = p; p.children.Add(this); }
		public Transform root { get { Transform t = this; while (t.mParent != null) t = t.mParent; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int i) { return children[i]; }
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children) if (c.name == part && !c.destroyed) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		public Transform FindChild(string path) { return Find(path); }

		internal Vector3 lossyScale { get { return mParent == null ? localScale : Vector3.Scale(mParent.lossyScale, localScale); } }
		internal Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 position
		{
			get { return mParent == null ? localPosition : mParent.TransformPoint(localPosition); }
			set
			{
				if (mParent == null) { localPosition = value; return; }
				Vector3 l = Quaternion.Inverse(mParent.rotation) * (value - mParent.position), s = mParent.lossyScale;
				localPosition = new Vector3(s.x != 0 ? l.x / s.x : 0, s.y != 0 ? l.y / s.y : 0, s.z != 0 ? l.z / s.z : 0);
			}
		}
		public Quaternion rotation
		{
			get { return mParent == null ? localRotation : mParent.rotation * localRotation; }
			set { localRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
		}
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value, Vector3.up); } }
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
		public void LookAt(Transform target) { LookAt(target.position); }
		public void LookAt(Vector3 target) { if ((target - position).sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(target - position, Vector3.up); }
		public void RotateAround(Vector3 axis, float angle) { rotation = Quaternion.AngleAxis(angle * 180f / (float)Math.PI, axis) * rotation; }
		public void RotateAroundLocal(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle * 180f / (float)Math.PI, axis); }
	}
}
