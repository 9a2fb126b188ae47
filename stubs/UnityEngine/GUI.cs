// A plain stand-in for Unity's UnityEngine, not Unity: immediate-mode GUI without a renderer. Controls answer the
// input that the host queues, and each control that a Repaint pass draws is kept for the host to show as text.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum FontStyle { Normal, Bold }

	public class Texture : Object
	{
		internal int w = 1, h = 1;
		public int width { get { return w; } }
		public int height { get { return h; } }
	}
	public class Texture2D : Texture { }
	public enum RenderTextureFormat { ARGB32 }
	public enum RenderTextureReadWrite { sRGB }
	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite) { w = width; h = height; name = "RenderTexture"; }
		public bool isPowerOfTwo { get; set; }
		/// <summary>
		/// Always true in this stub, unlike Unity, where a new RenderTexture reports false until
		/// Create is called or it is first used.
		/// </summary>
		public bool IsCreated() { return true; }
	}

	public class Font : Object
	{
		public Material material { get; set; } = new Material(Shader.Find("Font"));
		/// <summary>
		/// Answers from a fixed cutoff on the character code and never looks at glyphs, unlike
		/// Unity, where HasCharacter asks the font itself.
		/// </summary>
		public bool HasCharacter(char c) { return c < 0x2E80; }
	}

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState(), focused = new GUIStyleState();
		public GUIStyleState onNormal = new GUIStyleState(), onHover = new GUIStyleState(), onActive = new GUIStyleState();
		public TextAnchor alignment;
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public bool wordWrap;
		public GUIStyle() { }
		public Vector2 CalcSize(GUIContent content)
		{
			float size = fontSize > 0 ? fontSize : 14;
			// Estimates the size from the character count and font size alone, unlike Unity, which
			// measures the text with the style's font, padding and wrapping.
			return new Vector2((content.text ?? string.Empty).Length * size * 0.55f + (content.image ? size : 0), size * 1.3f);
		}
		/// <summary>
		/// Ignores the hover, active, on and focus flags and records a plain Label, unlike Unity,
		/// which draws the style's background for that state.
		/// </summary>
		public void Draw(Rect position, string text, bool isHover, bool isActive, bool on, bool hasKeyboardFocus) { GUI.record("Label", text, position); }
	}

	public class GUISkin : Object
	{
		public Font font;
		public GUIStyle box = new GUIStyle(), button = new GUIStyle(), label = new GUIStyle(), textArea = new GUIStyle(), textField = new GUIStyle(), toggle = new GUIStyle();
		public GUIStyle horizontalSlider = new GUIStyle(), horizontalSliderThumb = new GUIStyle();
		public GUIStyle[] customStyles = new GUIStyle[0];
	}

	public class GUIContent
	{
		public string text = string.Empty;
		public Texture image;
		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
		internal string shown { get { return text.Length > 0 || !image ? text : image.name; } }
	}

	public sealed class GUILayoutOption { internal float height; }

	public static class GUILayout
	{
		public static GUILayoutOption Height(float height) { return new GUILayoutOption { height = height }; }
		public static void Label(string text, params GUILayoutOption[] options)
		{
			float h = options.Length > 0 ? options[0].height : 20f;
			GUI.record("Label", text, new Rect(0, GUI.layoutY, GUI.groupWidth, h));
			GUI.layoutY += h;
		}
	}

	public static class GUI
	{
		internal static Queue<Event> events = new Queue<Event>();
		internal static List<Host.Control> drawn = new List<Host.Control>();
		static List<Host.Control> recording;
		static Stack<Rect> groups = new Stack<Rect>();
		static Rect pressed, focus;
		static bool hasPressed, hasFocus;
		static GUISkin defaultSkin = new GUISkin { name = "default" };
		internal static float layoutY;

		public static GUISkin skin { get; set; } = defaultSkin;
		public static Color color { get; set; } = Color.white;
		public static Color contentColor { get; set; } = Color.white;
		public static bool enabled { get; set; } = true;

		internal static float groupWidth { get { return groups.Count > 0 ? groups.Peek().width : Screen.width; } }

		internal static void frame()
		{
			while (events.Count > 0) { Event e = events.Dequeue(); pass(new Event { type = EventType.Layout }); pass(e); }
			pass(new Event { type = EventType.Layout });
			recording = new List<Host.Control>();
			pass(new Event { type = EventType.Repaint });
			drawn = recording;
			recording = null;
		}

		static void pass(Event e)
		{
			Event.current = e;
			foreach (MonoBehaviour mb in Engine.running())
			{
				skin = defaultSkin; color = Color.white; contentColor = Color.white; enabled = true; groups.Clear(); layoutY = 0;
				Engine.call(mb, "OnGUI");
			}
		}

		static Rect screen(Rect r)
		{
			foreach (Rect g in groups) { r.x += g.x; r.y += g.y; }
			return r;
		}
		static Vector2 mouse { get { return new Vector2(Input.mouse.x, Screen.height - Input.mouse.y); } }

		internal static void record(string kind, string text, Rect r)
		{
			if (recording != null && Event.current.type == EventType.Repaint) recording.Add(new Host.Control { kind = kind, text = text ?? string.Empty, rect = screen(r) });
		}

		public static void BeginGroup(Rect position) { groups.Push(position); layoutY = 0; }
		public static void EndGroup() { if (groups.Count > 0) groups.Pop(); }

		public static void Label(Rect position, string text) { record("Label", text, position); }
		public static void Label(Rect position, string text, GUIStyle style) { record("Label", text, position); }
		public static void Label(Rect position, Texture image) { record("Image", image ? image.name : "", position); }
		public static void Label(Rect position, Texture image, GUIStyle style) { Label(position, image); }
		public static void Label(Rect position, GUIContent content) { record("Label", content.shown, position); }
		public static void Label(Rect position, GUIContent content, GUIStyle style) { Label(position, content); }

		public static void Box(Rect position, string text) { record("Box", text, position); }
		public static void Box(Rect position, string text, GUIStyle style) { record("Box", text, position); }
		public static void Box(Rect position, Texture image) { record("Box", image ? image.name : "", position); }
		public static void Box(Rect position, Texture image, GUIStyle style) { Box(position, image); }
		public static void Box(Rect position, GUIContent content) { record("Box", content.shown, position); }
		public static void Box(Rect position, GUIContent content, GUIStyle style) { Box(position, content); }

		public static void DrawTexture(Rect position, Texture image) { if (image) record("Image", image.name, position); }
		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { DrawTexture(position, image); }

		// A press on a control and its release on the same control: a click, as Unity's hot control makes it.
		static bool click(Rect position)
		{
			Event e = Event.current;
			Rect r = screen(position);
			if (!enabled) return false;
			if (e.type == EventType.MouseDown && r.Contains(mouse)) { pressed = r; hasPressed = true; e.type = EventType.Used; }
			else if (e.type == EventType.MouseUp && hasPressed && same(pressed, r))
			{
				hasPressed = false;
				e.type = EventType.Used;
				return r.Contains(mouse);
			}
			return false;
		}
		static bool same(Rect a, Rect b) { return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height; }

		public static bool Button(Rect position, string text) { return Button(position, new GUIContent(text)); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, new GUIContent(text)); }
		public static bool Button(Rect position, Texture image) { return Button(position, new GUIContent(string.Empty, image)); }
		public static bool Button(Rect position, Texture image, GUIStyle style) { return Button(position, image); }
		public static bool Button(Rect position, GUIContent content, GUIStyle style) { return Button(position, content); }
		public static bool Button(Rect position, GUIContent content)
		{
			record("Button", content.shown, position);
			return click(position);
		}

		public static bool Toggle(Rect position, bool value, string text) { return Toggle(position, value, text, skin.toggle); }
		public static bool Toggle(Rect position, bool value, string text, GUIStyle style)
		{
			record(value ? "Toggle[x]" : "Toggle[ ]", text, position);
			return click(position) ? !value : value;
		}

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb)
		{
			record("Slider", value.ToString("0.##"), position);
			Event e = Event.current;
			Rect r = screen(position);
			// A drag moves the value only while the pointer is inside the rect, unlike Unity,
			// where the slider keeps following a drag that started on it.
			if (!enabled || (e.type != EventType.MouseDown && e.type != EventType.MouseDrag) || !r.Contains(mouse)) return value;
			e.type = EventType.Used;
			return leftValue + (rightValue - leftValue) * Math.Clamp((mouse.x - r.x) / r.width, 0f, 1f);
		}

		static string edit(string kind, Rect position, string text, string shown)
		{
			text = text ?? string.Empty;
			Event e = Event.current;
			Rect r = screen(position);
			record(kind, shown ?? text, position);
			if (!enabled) return text;
			if (e.type == EventType.MouseDown) { if (r.Contains(mouse)) { focus = r; hasFocus = true; e.type = EventType.Used; } return text; }
			if (e.type != EventType.KeyDown || !hasFocus || !same(focus, r)) return text;
			e.type = EventType.Used;
			// There is no cursor or selection: typed characters go on the end and a backspace
			// drops the last one, unlike Unity, which edits at the cursor.
			foreach (char c in e.text) text = c == '\b' ? (text.Length > 0 ? text.Substring(0, text.Length - 1) : text) : text + c;
			return text;
		}
		public static string TextField(Rect position, string text, GUIStyle style) { return edit("TextField", position, text, null); }
		public static string TextArea(Rect position, string text, GUIStyle style) { return edit("TextArea", position, text, null); }
		public static string PasswordField(Rect position, string password, char maskChar, GUIStyle style)
		{
			return edit("PasswordField", position, password, new string(maskChar, (password ?? string.Empty).Length));
		}
	}
}
