using UnityEngine;
using Xunit;

// The online battle: the battle scene as the Player lays it out, with a second player in the room.
public class BattleTests
{
	readonly int port = new TankServer.Server().Start(0);

	static Game inBattle(int port)
	{
		Game g = Game.InGarage(port);
		g.Do("click QuickGame", "click OK");
		Assert.True(g.WaitLevel("BrickWalls"));
		Assert.True(g.WaitFor("] Joined Game."));
		return g;
	}

	[Fact]
	public void BothTanksAppearAndTheRoundStarts()
	{
		using (Game g = inBattle(port))
		using (Peer peer = new Peer(port, "Rival", 1))
		{
			Transform me = GameMaster.Instance.getMainPlayer();
			Assert.NotNull(me);
			Assert.NotNull(me.Find("body/Turret/GunMain/FirePoint"));
			Assert.True(GameMaster.Instance.isGameStarted());
			Assert.Contains(Host.drawn, c => c.text.StartsWith("04:"));
			Assert.True(g.WaitFor("Rival"));
			Assert.NotNull(GameMaster.Instance.GetPlayer(peer.id).ts);
			Assert.Equal(PlayerTeam.Self, GameMaster.Instance.checkPlayerTeam(me));
			// the peer sees the player's tank in its enter-scene replies
			Assert.Equal(GameServer.i.myPlyData.id, peer.Wait(4614).readInt32());
		}
	}

	[Fact]
	public void TheOtherPlayersMovesReachItsTank()
	{
		using (Game g = inBattle(port))
		using (Peer peer = new Peer(port, "Rival", 1))
		{
			Assert.True(g.WaitFor("Rival"));
			Transform rival = GameMaster.Instance.GetPlayer(peer.id).ts;
			Vector3 start = rival.position;
			Packet p = new Packet();
			p.writeInt32(4106); p.writeInt32(peer.id); p.writeFloat(4f);
			p.writeVector3(start.x, start.y, start.z); p.writeVector4(0, 0, 0, 1);
			p.writeVector3(0, 0, 1); p.writeVector3(start.x, start.y, start.z + 4); p.writeFloat(0);
			peer.Send(p);
			g.Do("wait 1");
			Assert.True(rival.position.z > start.z + 1f);
			Vector3 stop = rival.position + new Vector3(0, 0, 1);
			p = new Packet();
			p.writeInt32(4107); p.writeInt32(peer.id); p.writeVector3(stop.x, stop.y, stop.z); p.writeVector4(0, 0, 0, 1);
			peer.Send(p);
			g.Do("wait 0.5");
			Assert.Equal(stop, rival.position);
			g.Do("wait 0.5");
			Assert.Equal(stop, rival.position);
		}
	}
}
