using System.Net;
using System.Net.Sockets;
using Xunit;

public class StartTests
{
	[Fact]
	public void WithNoServerTheMainMenuSaysItCannotConnect()
	{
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
