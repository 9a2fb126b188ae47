using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game as the Player starts it, in this process: one at a time, each with its own saved settings.
public sealed class Game : IDisposable
{
	public readonly string prefs = Path.Combine(Path.GetTempPath(), "tankstrike-test-" + Guid.NewGuid().ToString("N"));

	public Game(int port, string prefsDir = null)
	{
		if (prefsDir != null) prefs = prefsDir;
		Host.Reset();
		DataMgr.lan = new Languager(); DataMgr.sfs = new SkinFonts(); DataMgr.ppd = new PropsData(); DataMgr.tkd = new TankData();
		Program.Start("127.0.0.1", port, prefs);
	}

	public void Do(params string[] commands) { foreach (string c in commands) Program.Command(c); }

	public bool Shows(string text) { return Host.drawn.Any(c => c.text == text); }

	// Runs frames until the screen shows the text, or the seconds are up.
	public bool WaitFor(string text, float seconds = 10f)
	{
		for (float t = 0; t < seconds && !Shows(text); t += 0.2f) Program.Command("wait 0.2");
		return Shows(text);
	}

	public void Dispose() { Host.Reset(); }
}
