// A plain stand-in for Unity's UnityEngine, not Unity: cameras, renderers, materials, audio and particles keep their
// state and put nothing out; assets come from the files under Application.dataPath + "/Resources".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	public class ExecuteInEditMode : Attribute { }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public RenderTexture targetTexture;
		Rect? mPixelRect;
		public Rect pixelRect { get { return mPixelRect ?? new Rect(0, 0, Screen.width, Screen.height); } set { mPixelRect = value; } }
		float? mAspect;
		public float aspect { get { return mAspect ?? pixelRect.width / pixelRect.height; } set { mAspect = value; } }
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.objects)
					if (go.tag == "MainCamera" && !go.destroyed && !go.isAsset && go.activeInHierarchy && go.GetComponent<Camera>() is Camera c && c.enabled) return c;
				return null;
			}
		}
		public static Camera mainCamera { get { return main; } }
		float tan { get { return (float)Math.Tan(fieldOfView * Math.PI / 360.0); } }
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 l = transform.InverseTransformDirection(p - transform.position);
			float z = Math.Abs(l.z) < 1e-5f ? 1e-5f : l.z;
			Rect r = pixelRect;
			return new Vector3(r.x + (l.x / (z * tan * aspect) + 1f) * 0.5f * r.width, r.y + (l.y / (z * tan) + 1f) * 0.5f * r.height, l.z);
		}
		public Ray ScreenPointToRay(Vector3 s)
		{
			Rect r = pixelRect;
			Vector3 l = new Vector3(((s.x - r.x) / r.width * 2f - 1f) * tan * aspect, ((s.y - r.y) / r.height * 2f - 1f) * tan, 1f);
			return new Ray(transform.position, transform.TransformDirection(l));
		}
	}

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new Shader of that name in this stub, unlike Unity, which gives null
		/// for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		public Shader shader;
		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : "Material"; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { textures.TryGetValue("_MainTex", out Texture t); return t; } set { SetTexture("_MainTex", value); } }
		public Color GetColor(string name) { return colors.TryGetValue(name, out Color c) ? c : Color.white; }
		public void SetColor(string name, Color c) { colors[name] = c; }
		public void SetTexture(string name, Texture t) { textures[name] = t; }
		/// <summary>
		/// Does nothing in this stub, whereas Unity sets the offset of the named texture.
		/// </summary>
		public void SetTextureOffset(string name, Vector2 offset) { }
		public bool SetPass(int pass) { return true; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material[] mats;
		/// <summary>
		/// Returns the first material itself in this stub, whereas Unity's renderer.material hands
		/// back a copy made for this renderer.
		/// </summary>
		public Material material { get { return materials[0]; } set { materials = new[] { value }; } }
		public Material[] materials { get { return mats ??= new[] { new Material(Shader.Find("Diffuse")) }; } set { mats = value; } }
		/// <summary>
		/// Only the position and lossy scale make these bounds here, whereas Unity's bounds enclose
		/// the rendered mesh in world space.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}
	public class MeshRenderer : Renderer { }
	public class ParticleRenderer : Renderer { }

	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public void Emit() { }
	}

	public class AudioClip : Object { }
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// Only a flag is set here, and it stays set until Stop, unlike Unity, where isPlaying
		/// turns false once the clip ends.
		/// </summary>
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
	}
	public static class AudioListener { public static float volume { get; set; } = 1f; }

	public class GUIText : Behaviour
	{
		public Font font;
		public Material material;
		public string text = string.Empty;
	}
	public class TextMesh : Component
	{
		public float characterSize = 1f;
		public Font font;
		public string text = string.Empty;
	}

	public static class GL
	{
		public const int LINES = 1, QUADS = 7;
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Color(Color c) { }
		public static void LoadOrtho() { }
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void TexCoord2(float x, float y) { }
		public static void Vertex(Vector3 v) { }
		public static void Vertex3(float x, float y, float z) { }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string file { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
		internal static void load()
		{
			values = new Dictionary<string, string>();
			if (File.Exists(file))
				foreach (string line in File.ReadAllLines(file)) { int i = line.IndexOf('\t'); if (i > 0) values[line.Substring(0, i)] = line.Substring(i + 1); }
		}
		static Dictionary<string, string> all { get { if (values == null) load(); return values; } }
		static void save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(file, all.Select(kv => kv.Key + "\t" + kv.Value));
		}
		public static bool HasKey(string key) { return all.ContainsKey(key); }
		public static string GetString(string key) { return all.TryGetValue(key, out string v) ? v : string.Empty; }
		public static float GetFloat(string key) { return all.TryGetValue(key, out string v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float f) ? f : 0f; }
		/// <summary>
		/// Each set writes the whole file at once and turns line breaks into spaces, unlike Unity,
		/// which keeps the string as given and writes to disk on Save or on quitting.
		/// </summary>
		public static void SetString(string key, string value) { all[key] = (value ?? string.Empty).Replace('\n', ' '); save(); }
		public static void SetFloat(string key, float value) { all[key] = value.ToString(System.Globalization.CultureInfo.InvariantCulture); save(); }
	}

	public static class Resources
	{
		static Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		static string root { get { return Path.Combine(Application.dataPath, "Resources"); } }

		static Object asset(string file)
		{
			if (loaded.TryGetValue(file, out Object o) && o) return o;
			string name = Path.GetFileNameWithoutExtension(file);
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".png":
					Texture2D t = new Texture2D { name = name };
					byte[] head = new byte[24];
					using (FileStream s = File.OpenRead(file)) s.ReadExactly(head, 0, Math.Min(24, (int)s.Length));
					t.w = head[16] << 24 | head[17] << 16 | head[18] << 8 | head[19];
					t.h = head[20] << 24 | head[21] << 16 | head[22] << 8 | head[23];
					o = t; break;
				case ".guiskin":	// a blank skin: one line for each of its custom styles
					o = new GUISkin { name = name, customStyles = File.ReadAllLines(file).Select(l => new GUIStyle()).ToArray() }; break;
				case ".ttf": o = new Font { name = name }; break;
				case ".prefab":
					GameObject go = Host.Prefab(name);
					go.keep = true;
					if (Host.prefabs.TryGetValue(name, out Action<GameObject> build)) build(go);
					o = go; break;
				default: return null;
			}
			return loaded[file] = o;
		}

		public static Object Load(string path)
		{
			string dir = Path.Combine(root, Path.GetDirectoryName(path) ?? string.Empty), name = Path.GetFileName(path);
			if (!Directory.Exists(dir)) return null;
			foreach (string f in Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal))
				if (Path.GetFileNameWithoutExtension(f) == name && asset(f) is Object o) return o;
			return null;
		}
		public static Object[] LoadAll(string path)
		{
			string dir = Path.Combine(root, path);
			if (!Directory.Exists(dir)) return new Object[0];
			return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal).Select(asset).Where(o => o != null).ToArray();
		}
	}

	public class WWW : IDisposable
	{
		public bool isDone { get; private set; }
		public string text { get; private set; }
		public WWW(string url)
		{
			Uri uri = new Uri(url);
			text = uri.IsFile && File.Exists(uri.LocalPath) ? File.ReadAllText(uri.LocalPath) : string.Empty;
			if (!uri.IsFile) Debug.LogWarning("WWW: only file:// addresses are read here: " + url);
			isDone = true;
		}
		public void Dispose() { }
	}

	// There is no Android and no payment SDK here: every call does nothing, so nothing is ever paid through it.
	public class AndroidJavaObject
	{
		public void Call(string method, params object[] args) { Debug.Log("AndroidJavaObject.Call " + method + ": no Android here"); }
		public void CallStatic(string method, params object[] args) { Debug.Log("AndroidJavaObject.CallStatic " + method + ": no Android here"); }
		public T GetStatic<T>(string field) where T : class { return typeof(T) == typeof(AndroidJavaObject) ? new AndroidJavaObject() as T : null; }
	}
	public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) { } }
}
