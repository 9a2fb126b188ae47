// A plain stand-in for Unity's UnityEngine, not Unity: the application, screen, input and the host's side of them.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { LinuxPlayer }
	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { Chinese, English }

	public static class Application
	{
		internal static string level = string.Empty;
		public static string dataPath { get; internal set; } = Path.GetFullPath("Assets");
		public static string persistentDataPath { get; internal set; } = Path.Combine(Path.GetTempPath(), "TankStrike");
		public static string temporaryCachePath { get { return Path.GetTempPath(); } }
		/// <summary>
		/// Always English here, whereas Unity reports the device's language.
		/// </summary>
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		/// <summary>
		/// Always reachable by LAN here, whereas Unity reports the device's real connection.
		/// </summary>
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static bool runInBackground { get; set; }
		// The stand-in cannot vouch for the build: the genuine check stays in force.
		public static bool genuine { get { return false; } }
		public static bool genuineCheckAvailable { get { return true; } }
		public static string loadedLevelName { get { return level; } }
		public static void LoadLevel(string name)
		{
			if (!Engine.scenes.ContainsKey(name)) { Debug.LogError("Level '" + name + "' is not in the build"); return; }
			Engine.pendingLevel = name;
		}
		public static AsyncOperation LoadLevelAsync(string name)
		{
			LoadLevel(name);
			AsyncOperation op = new AsyncOperation();
			if (Engine.pendingLevel == name) Engine.pendingOp = op; else op.isDone = true;
			return op;
		}
		public static void OpenURL(string url) { Debug.Log("OpenURL (not opened): " + url); }
		/// <summary>
		/// Unity would end the player; here only a flag is set, which Host.quitting reports to the
		/// frame loops.
		/// </summary>
		public static void Quit() { Host.quit = true; }
	}

	public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }

	public static class Screen
	{
		public static int width { get; internal set; } = 960;
		public static int height { get; internal set; } = 640;
		/// <summary>
		/// Stored but without effect here, whereas Unity uses it to keep the screen from dimming.
		/// </summary>
		public static int sleepTimeout { get; set; }
	}

	public static class SystemInfo
	{
		/// <summary>
		/// Built from the machine and user names here, not from Unity's hardware-based identifier.
		/// </summary>
		public static string deviceUniqueIdentifier { get { return Environment.MachineName + "-" + Environment.UserName; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static string deviceModel { get { return "PC"; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
	}

	public enum KeyCode { None, Escape, Return, Backspace }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		internal int id;
		internal Vector2 pos;
		internal TouchPhase ph;
		public int fingerId { get { return id; } }
		public Vector2 position { get { return pos; } }
		public TouchPhase phase { get { return ph; } }
	}

	public static class Input
	{
		internal static List<Touch> current = new List<Touch>();
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static Vector3 mouse;
		public static Vector3 mousePosition { get { return mouse; } }
		public static int touchCount { get { return current.Count; } }
		public static Touch[] touches { get { return current.ToArray(); } }
		/// <summary>
		/// True only in the frame whose queued action carried the key, because beginFrame clears
		/// keys every frame; Unity's GetKey stays true while the key is held.
		/// </summary>
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }

		internal static void beginFrame()
		{
			keys.Clear();
			current.RemoveAll(t => t.ph == TouchPhase.Ended || t.ph == TouchPhase.Canceled);
			for (int i = 0; i < current.Count; i++) { Touch t = current[i]; t.ph = TouchPhase.Stationary; current[i] = t; }
			// Takes at most one queued action per frame, whereas Unity delivers all the input that
			// arrived since the last frame.
			if (Host.input.Count == 0) return;
			Host.Action a = Host.input.Dequeue();
			if (a.key != KeyCode.None) keys.Add(a.key);
			if (a.type == EventType.KeyDown) { GUI.events.Enqueue(new Event { type = EventType.KeyDown, text = a.text, key = a.key }); return; }
			mouse = new Vector3(a.x, Screen.height - a.y, 0);
			int i2 = current.FindIndex(t => t.id == a.finger);
			Touch touch = new Touch { id = a.finger, pos = new Vector2(a.x, Screen.height - a.y), ph = a.type == EventType.MouseDown ? TouchPhase.Began : a.type == EventType.MouseUp ? TouchPhase.Ended : TouchPhase.Moved };
			if (i2 < 0) current.Add(touch); else current[i2] = touch;
			GUI.events.Enqueue(new Event { type = a.type });
		}
	}

	public enum EventType { MouseDown, MouseUp, MouseDrag, KeyDown, Repaint, Layout, Used, repaint = Repaint }

	public class Event
	{
		public EventType type;
		/// <summary>
		/// Always 0, the left button, here; Unity reports which button was used.
		/// </summary>
		public int button { get { return 0; } }
		internal string text;
		internal KeyCode key;
		public static Event current { get; internal set; } = new Event { type = EventType.Repaint };
	}

	/// <summary>The host's side of the stand-in: scenes, frames, input and the controls that the last Repaint drew.</summary>
	public static class Host
	{
		public struct Control { public string kind, text; public Rect rect; public override string ToString() { return kind + " \"" + text + "\" " + rect; } }
		internal struct Action { public EventType type; public int finger; public float x, y; public string text; public KeyCode key; }
		internal static Queue<Action> input = new Queue<Action>();
		internal static bool quit;
		internal static Dictionary<string, System.Action<GameObject>> prefabs = new Dictionary<string, System.Action<GameObject>>();
		/// <summary>What a prefab file under Resources holds, built into the blank object that Resources.Load makes of it.</summary>
		public static void RegisterPrefab(string name, System.Action<GameObject> build) { prefabs[name] = build; }

		public static bool quitting { get { return quit; } }
		public static List<Control> drawn { get { return GUI.drawn; } }
		public static bool inputPending { get { return input.Count > 0; } }
		public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }
		public static void SetPaths(string dataPath, string persistentDataPath)
		{
			Application.dataPath = dataPath;
			Application.persistentDataPath = persistentDataPath;
			PlayerPrefs.load();
		}
		public static void RegisterScene(string name, System.Action build) { Engine.scenes[name] = build; if (!Engine.sceneOrder.Contains(name)) Engine.sceneOrder.Add(name); }
		public static void LoadScene(string name) { Application.LoadLevel(name); Engine.loadLevel(); }
		public static void Frame(float deltaTime) { Engine.frame(deltaTime); }
		/// <summary>The application sent to the background and back, as a device does.</summary>
		public static void Pause(bool paused) { Engine.broadcast("OnApplicationPause", paused); }
		/// <summary>A prefab: an object that is not in the scene; Instantiate makes live copies of it.</summary>
		public static GameObject Prefab(string name) { GameObject go = new GameObject(name); go.asset = true; return go; }
		// Touch and mouse at a point of the GUI (origin top left); a touch also sends the GUI its mouse event, as on a device.
		public static void TouchDown(int finger, float x, float y) { input.Enqueue(new Action { type = EventType.MouseDown, finger = finger, x = x, y = y }); }
		public static void TouchMove(int finger, float x, float y) { input.Enqueue(new Action { type = EventType.MouseDrag, finger = finger, x = x, y = y }); }
		public static void TouchUp(int finger, float x, float y) { input.Enqueue(new Action { type = EventType.MouseUp, finger = finger, x = x, y = y }); }
		public static void Type(string text) { input.Enqueue(new Action { type = EventType.KeyDown, text = text }); }
		public static void Key(KeyCode key) { input.Enqueue(new Action { type = EventType.KeyDown, key = key, text = string.Empty }); }
		/// <summary>Ends the scene and all that it kept, as a new start of the program would.</summary>
		public static void Reset()
		{
			foreach (GameObject go in Engine.objects.ToArray()) if (go.transform.parent == null) Engine.destroyNow(go);
			Engine.destroyLater.Clear(); input.Clear(); Input.current.Clear(); GUI.events.Clear(); GUI.drawn.Clear();
			Engine.pendingLevel = null; quit = false; Time.time = 0; Time.frameCount = 0;
		}
	}
}
