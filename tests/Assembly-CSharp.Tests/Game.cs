using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game as the Player starts it, in this process: one at a time, each with its own saved settings.
public sealed class Game : IDisposable
{
	/// <summary>
	/// A fresh directory for each game, so a new account is made unless a saved directory is passed
	/// in.
	/// </summary>
	public readonly string prefs = Path.Combine(Path.GetTempPath(), "tankstrike-test-" + Guid.NewGuid().ToString("N"));

	public Game(int port, string prefsDir = null, int testers = 0)
	{
		if (prefsDir != null) prefs = prefsDir;
		// Each game starts from a reset Host and new data managers; tests run one at a time, so
		// these shared statics never serve two games at once.
		Host.Reset();
		DataMgr.lan = new Languager(); DataMgr.sfs = new SkinFonts(); DataMgr.ppd = new PropsData(); DataMgr.tkd = new TankData();
		Program.Start("127.0.0.1", port, prefs, testers);
	}

	public void Do(params string[] commands) { foreach (string c in commands) Program.Command(c); }

	public bool Shows(string text) { return Host.drawn.Any(c => c.text == text); }

	// Taps the n-th text field on the screen, so that what is typed next goes into it.
	public void Field(int n, string text)
	{
		// n counts only text fields and text areas, in drawing order.
		Host.Control f = Host.drawn.Where(c => c.kind.EndsWith("Field") || c.kind == "TextArea").ElementAt(n);
		// Five pixels inside the field's corner, so the tap lands in it.
		Do("click " + (f.rect.x + 5) + " " + (f.rect.y + 5));
		// The backspaces clear up to 20 characters already there; longer old text would stay.
		Host.Type(new string('\b', 20) + text);
		Do("screen");
	}

	// Frames of the given seconds as fast as they run: for what waits on no server.
	public void Fast(float seconds) { for (float t = 0; t < seconds; t += 1f / 30f) Host.Frame(1f / 30f); }

	public bool WaitLevel(string level, float seconds = 10f)
	{
		// Polls in 0.2 second steps; the last check also counts a level that loads on the final
		// step.
		for (float t = 0; t < seconds && Application.loadedLevelName != level; t += 0.2f) Program.Command("wait 0.2");
		return Application.loadedLevelName == level;
	}

	// A user started (a new one, or the one of the saved settings), logged in and in the garage.
	public static Game InGarage(int port, string prefsDir = null)
	{
		Game g = new Game(port, prefsDir);
		Assert.True(g.WaitFor("BeginPlay"));
		g.Do("click BeginPlay");
		Assert.True(g.WaitFor("GetPrize"));
		g.Do("click Back");
		Assert.True(g.WaitFor("QuickGame"));
		return g;
	}

	// Runs frames until the screen shows the text, or the seconds are up.
	public bool WaitFor(string text, float seconds = 10f)
	{
		for (float t = 0; t < seconds && !Shows(text); t += 0.2f) Program.Command("wait 0.2");
		return Shows(text);
	}

	/// <summary>
	/// The prefs directory is left in place, so a later Game can log in with it again.
	/// </summary>
	public void Dispose() { Host.Reset(); }
}

// Tests against a stand-in server of their own.
public abstract class WithServer
{
	protected readonly TankServer.Server server = new TankServer.Server();
	protected readonly int port;
	protected WithServer() { port = server.Start(0); }
}
