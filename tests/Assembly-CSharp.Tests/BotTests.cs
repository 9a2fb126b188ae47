using UnityEngine;
using Xunit;

// Single practice against bots: the battle scene as the Player lays it out, run by GameMaster offline.
public class BotTests : WithServer
{
	[Fact]
	public void BotsDriveAndADestroyedBotComesBack()
	{
		using (Game g = Game.InGarage(port))
		{
			g.Do("click Single Practice");
			Assert.True(g.WaitLevel("Alamein"));
			g.Do("wait 0.5");
			GameMaster gm = GameMaster.Instance;
			Assert.True(gm.singleGame);
			Transform me = gm.getMainPlayer();
			Assert.NotNull(me);
			GameMaster.Player bot = gm.GetPlayer(-1);
			Assert.Equal(2, bot.ts.GetComponent<BotAI>().aiLevel);
			Assert.NotNull(gm.GetPlayer(-3));
			Vector3 start = gm.GetPlayer(-2).ts.position;
			g.Fast(3);
			Assert.NotEqual(start, gm.GetPlayer(-2).ts.position);

			// one bot stands still in front of the player's gun, nearly dead; the others rest
			foreach (int id in new[] { -1, -2, -3 }) gm.GetPlayer(id).ts.GetComponent<BotAI>().enabled = false;
			// Twelve units ahead along the player's facing, so a shot from the player's gun meets
			// it.
			bot.ts.GetComponent<MoveSimulator>().runStop(me.position + me.forward * 12f, Quaternion.identity);
			GameData gd = bot.ts.GetComponent<GameData>();
			// Twenty health is low enough that the single shot below kills it.
			gd.template.health = 20;
			// The shot must go off on this click, with no cooldown left in its way.
			me.GetComponent<FireCtrl>().resetCD();
			g.Do("click 795 498", "wait 0.3");
			Assert.True(gd.dead);
			g.Do("click 286 36");
			Assert.True(g.Shows("1/0") && g.Shows("0/1"));
			g.Do("click X");

			// Only the destroyed bot's AI is turned back on; the other two stay still for the rest
			// of the test.
			bot.ts.GetComponent<BotAI>().enabled = true;
			// 21 seconds of frames, to outlast the wait before the bot comes back.
			g.Fast(21);
			Assert.False(gd.dead);
			Assert.Equal(gd.template.maxHealth, gd.template.health);

			// the bot that came back drives to the player far off, and fires at it near
			me.position = bot.ts.position + new Vector3(0, 0, 60);
			start = bot.ts.position;
			g.Fast(2);
			Assert.True((bot.ts.position - start).magnitude > 2f);
			me.position = bot.ts.position + new Vector3(0, 0, 15);
			FireCtrl gun = bot.ts.GetComponent<FireCtrl>();
			gun.resetCD();	// a shot fired on the way, while driving, is not the one counted
			bool fired = false;
			// Up to 120 frames of 1/30 s, so the bot gets about 4 seconds to fire.
			for (int i = 0; i < 120 && !fired; i++) { g.Fast(1f / 30f); fired = gun.cding(); }
			Assert.True(fired);
			// and is not ready again before its reload is over
			for (int i = 0; i < 110; i++) { g.Fast(1f / 30f); Assert.True(gun.cding()); }
		}
	}

	[Fact]
	public void NetTestersJoinThePlayersRoomAndBotsDriveThem()
	{
		using (Game g = new Game(port, null, 2))
		{
			Assert.True(g.WaitFor("BeginPlay"));
			g.Do("click BeginPlay");
			Assert.True(g.WaitFor("GetPrize"));
			g.Do("click Back", "click QuickGame", "click OK");
			Assert.True(g.WaitLevel("BrickWalls"));
			using (Peer peer = new Peer(port, "Rival", 1))
			{
				g.Do("click startCon");
				Assert.True(g.WaitFor("nettester1"));
				Assert.True(g.WaitFor("nettester0"));
				// The server's id of the tester is the id the client knows it by.
				int tester = server.Find("nettester0").id;
				BotAI bot = GameMaster.Instance.GetPlayer(tester).ts.GetComponent<BotAI>();
				Assert.True(bot.isNetTester);
				// with no one to fight, the bot drives between the waypoints and tells the server
				GameMaster.Instance.getMainPlayer().GetComponent<GameData>().dead = true;
				g.Do("wait 2");
				// The first int past the header is the mover's id; moves of any other player are
				// skipped.
				Packet moved = peer.Wait(4616);
				while (moved.readInt32() != tester) moved = peer.Wait(4616);
				// the testers' moves are theirs: the player, hit, bursts where its own tank stands
				peer.Hit(GameServer.i.myPlyData.id);
				// The burst gets up to 3 seconds to appear.
				for (int i = 0; i < 30 && GameObject.Find("explodeHit(Clone)") == null; i++) g.Do("wait 0.1");
				Vector3 burst = GameObject.Find("explodeHit(Clone)").transform.position - GameMaster.Instance.getMainPlayer().position;
				// Only the ground distance counts; the height of the burst is left out.
				Assert.True(new Vector3(burst.x, 0, burst.z).magnitude < 0.5f);
			}
		}
	}
}
