using UnityEngine;
using Xunit;

// Each menu job as a new user runs it: the menu scene as the Player lays it out, against the stand-in server.
public class MenuJobTests
{
	readonly int port = new TankServer.Server().Start(0);

	[Fact]
	public void FirstStartRegistersThenTheSavedNameLogsIn()
	{
		string prefs, name;
		using (Game g = new Game(port))
		{
			Assert.True(g.WaitFor("BeginPlay"));
			Assert.Equal("123456", PlayerPrefs.GetString("userpass"));
			Assert.StartsWith("Tank", PlayerPrefs.GetString("username"));
			prefs = g.prefs;
			name = PlayerPrefs.GetString("username");
		}
		using (Game g = new Game(port, prefs))
		{
			Assert.True(g.WaitFor("BeginPlay"));
			Assert.Equal(name, GameServer.i.myPlyData.name);
		}
	}
}
