/*
 * Starts the game against three kinds of port: one with nothing listening, one whose server
 * accepts and never answers, and one whose server closes at once. Each case checks the menu's
 * message and the way back to NetConnect.
 */
using System.Net;
using System.Net.Sockets;
using Xunit;

public class StartTests
{
	[Fact]
	public void WithNoServerTheMainMenuSaysItCannotConnect()
	{
		// Binding port 0 picks a free port; stopping leaves nothing there to accept.
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		using (Game g = new Game(port))
		{
			Assert.True(g.WaitFor("Can't Connect Server"));
			Assert.True(g.Shows("NetConnect"));
			g.Do("click NetConnect");
			Assert.True(g.Shows("Your Game Has been Hacked, Please reinstall it."));
		}
	}
}

public class ConnectionTests
{
	[Fact]
	public void BackWhileLoadingAndALostConnectionReturnToTheMainMenu()
	{
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		using (Game g = new Game(((IPEndPoint)l.LocalEndpoint).Port))
		{
			// a server that takes the connection and never answers: the loading frame waits
			while (!l.Pending()) g.Do("wait 0.1");
			TcpClient peer = l.AcceptTcpClient();
			Assert.True(g.WaitFor("Back"));
			g.Do("click Back");
			Assert.True(g.Shows("NetConnect"));
			peer.Close();
		}
		using (Game g = new Game(((IPEndPoint)l.LocalEndpoint).Port))
		{
			while (!l.Pending()) g.Do("wait 0.1");
			l.AcceptTcpClient().Close();
			Assert.True(g.WaitFor("You have been disconnected"));
			Assert.True(g.Shows("NetConnect"));
		}
		l.Stop();
	}
}
