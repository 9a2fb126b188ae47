// The host's part: starts the game on the stand-in engine, drives its frame loop at about 30 frames a second,
// turns typed commands into input and prints the controls that the last frame drew.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// The step that every frame gets as Time.deltaTime; frames also sleeps 33 ms after each one,
	/// so game time runs close to wall-clock time.
	/// </summary>
	const float dt = 1f / 30f;

	/// <summary>
	/// Runs seconds/dt frames, truncated, but always at least one: "wait 0.01" still runs a single
	/// frame. It stops early once the game has asked to quit.
	/// </summary>
	static void frames(float seconds)
	{
		for (int i = 0; i < Math.Max(1, (int)(seconds / dt)) && !Host.quitting; i++) { Host.Frame(dt); Thread.Sleep(33); }
	}

	/// <summary>
	/// Lists every control that the last drawn frame recorded, under the name of the loaded scene.
	/// </summary>
	static void print()
	{
		Console.WriteLine("--- " + Application.loadedLevelName + " ---");
		foreach (Host.Control c in Host.drawn) Console.WriteLine(c);
		Console.WriteLine("---");
	}

	/// <summary>
	/// Queues a press and a release at the same point; Input.beginFrame takes one queued action per
	/// frame, so they reach the game on two frames in a row.
	/// </summary>
	static void tap(float x, float y)
	{
		Host.TouchDown(0, x, y);
		Host.TouchUp(0, x, y);
	}

	// Runs one command; false when the program is to end.
	public static bool Command(string line)
	{
		// Splits off only the first word, so arg keeps its inner spaces for "type" and "click
		// TEXT".
		string[] w = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return true;
		string arg = w.Length > 1 ? w[1] : string.Empty;
		// A word that is not a number becomes NaN instead of failing, so "click Start" gives n =
		// [NaN], xy is false and the click falls through to the search by text.
		float[] n = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(s => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : float.NaN).ToArray();
		bool xy = n.Length >= 2 && !float.IsNaN(n[0]) && !float.IsNaN(n[1]);
		// An optional third number picks the finger, as in "down 100 200 1"; without it, finger 0
		// is used.
		int finger = n.Length >= 3 && !float.IsNaN(n[2]) ? (int)n[2] : 0;
		switch (w[0])
		{
			case "quit": return false;
			case "screen": break;
			// Without a valid number, this waits one second.
			case "wait": frames(n.Length > 0 && !float.IsNaN(n[0]) ? n[0] : 1f); break;
			// The two characters backslash and b are turned into a real backspace character.
			case "type": Host.Type(arg.Replace("\\b", "\b")); break;
			// Any argument other than "off", including none, pauses.
			case "pause": Host.Pause(arg != "off"); break;
			// An unknown key name sends KeyCode.None.
			case "key": Host.Key(Enum.TryParse(arg, true, out KeyCode k) ? k : KeyCode.None); break;
			case "down": if (xy) Host.TouchDown(finger, n[0], n[1]); break;
			case "move": if (xy) Host.TouchMove(finger, n[0], n[1]); break;
			case "up": if (xy) Host.TouchUp(finger, n[0], n[1]); break;
			case "click":
				if (xy) { tap(n[0], n[1]); break; }
				// Controls are matched on their trimmed text. OrderBy is stable and puts Buttons
				// first, so if a label and a button share a text, the button's centre is tapped.
				Host.Control[] hits = Host.drawn.Where(c => c.text.Trim() == arg.Trim()).OrderBy(c => c.kind == "Button" ? 0 : 1).ToArray();
				// Returns before any frames run, so nothing is printed after this message.
				if (hits.Length == 0) { Console.WriteLine("no control \"" + arg + "\""); return true; }
				tap(hits[0].rect.x + hits[0].rect.width / 2, hits[0].rect.y + hits[0].rect.height / 2);
				break;
			// Unknown commands print this help and run no frames.
			default: Console.WriteLine("commands: click TEXT | click X Y | type TEXT | key NAME | down/move/up X Y [FINGER] | pause [off] | wait SECONDS | screen | quit"); return true;
		}
		while (Host.inputPending && !Host.quitting) frames(dt);
		// The loop above runs frames until every queued action is taken. These extra frames then
		// give the game time to react before the screen is printed.
		frames(0.2f);
		print();
		// Becomes false once the game has called Application.Quit.
		return !Host.quitting;
	}

	/// <summary>
	/// The order matters. The screen size is set before anything lays itself out. SetPaths loads
	/// the saved prefs. Scenes are registered before the load, because LoadLevel rejects a name it
	/// doesn't know.
	/// </summary>
	public static void Start(string ip, int port, string prefs, int testers = 0)
	{
		Host.SetScreen(960, 640);
		// The data folder comes from the assembly's "DataPath" metadata; First throws if that
		// entry is missing.
		string data = typeof(Program).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "DataPath").Value;
		Host.SetPaths(data, prefs);
		Scenes.Register(ip, port, testers);
		Host.LoadScene("MainMenu");
	}

	public static int Main(string[] args)
	{
		string ip = "127.0.0.1", prefs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".tankstrike");
		int port = 7000, testers = 0;
		// Arguments are read in pairs. Unknown flags and a trailing lone argument are ignored, and
		// a port or tester count that is not a number makes int.Parse throw.
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--ip") ip = args[i + 1];
			else if (args[i] == "--port") port = int.Parse(args[i + 1]);
			else if (args[i] == "--prefs") prefs = args[i + 1];
			else if (args[i] == "--testers") testers = int.Parse(args[i + 1]);
		}
		Start(ip, port, prefs, testers);
		BlockingCollection<string> lines = new BlockingCollection<string>();
		// Console lines are read on their own thread, so the loop below keeps running frames while
		// nobody types. IsBackground keeps this thread from holding the process open, and
		// CompleteAdding marks the end of input.
		new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Add(l); lines.CompleteAdding(); }) { IsBackground = true }.Start();
		frames(0.2f);
		print();
		while (!Host.quitting)
		{
			// Waits up to 33 ms for a line. If none comes, one frame runs; once input has ended
			// and been drained, the program stops.
			if (lines.TryTake(out string line, 33)) { if (!Command(line)) break; }
			else if (lines.IsCompleted) break;
			else Host.Frame(dt);
		}
		return 0;
	}
}
