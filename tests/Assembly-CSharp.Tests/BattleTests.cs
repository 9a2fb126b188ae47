/*
 * Drives the game client through online battles against the test server; most tests enter the
 * BrickWalls level from the garage through inBattle, then join scripted Peer clients under given
 * names. Peers send hand-built Packets that start with a command code and the peer's id, and Wait
 * blocks for a server message of one code, whose fields are then read in order. Game.Do replays
 * clicks, drags, waits and pauses, while WaitFor and Shows check the text recorded in Host.drawn.
 * Cases are set up by editing the inherited server's room and account records directly, and
 * results are read through GameMaster.Instance and GameServer.i.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The online battle: the battle scene as the Player lays it out, with a second player in the room.
public class BattleTests : WithServer
{

	static Game inBattle(int port)
	{
		// Quick Game and its confirmation lead from the garage into BrickWalls; waiting for the
		// join message makes sure the main player exists before callers look it up.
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
			// A label starting with 04: shows that the round's clock is running and drawn.
			Assert.Contains(Host.drawn, c => c.text.StartsWith("04:"));
			// the clock's large font is the clock's alone
			GUISkin skin = GameServer.i.lan.skin();
			// Both the skin's first custom style and its label are checked, since either could
			// carry the size 28.
			Assert.NotEqual(28, skin.customStyles[0].fontSize);
			Assert.NotEqual(28, skin.label.fontSize);
			Assert.True(g.WaitFor("Rival"));
			// The rival's name is waited for first, so that its record already holds a tank
			// transform.
			Assert.NotNull(GameMaster.Instance.GetPlayer(peer.id).ts);
			Assert.Equal(PlayerTeam.Self, GameMaster.Instance.checkPlayerTeam(me));
			// the peer sees the player's tank in its enter-scene replies
			Assert.Equal(peer.id, peer.Wait(4614).readInt32());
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
			// A 4106 packet carries the peer's id, a float 4, the start position, an identity
			// rotation, the direction +z, a point 4 further on z and a float 0; after a second the
			// rival must be more than 1 past its start on z.
			p.writeInt32(4106); p.writeInt32(peer.id); p.writeFloat(4f);
			p.writeVector3(start.x, start.y, start.z); p.writeVector4(0, 0, 0, 1);
			p.writeVector3(0, 0, 1); p.writeVector3(start.x, start.y, start.z + 4); p.writeFloat(0);
			peer.Send(p);
			g.Do("wait 1");
			Assert.True(rival.position.z > start.z + 1f);
			Vector3 stop = rival.position + new Vector3(0, 0, 1);
			p = new Packet();
			// 4107 with a point and a rotation sets the rival exactly at stop; the second check
			// half a second later shows that the earlier move does not carry it on.
			p.writeInt32(4107); p.writeInt32(peer.id); p.writeVector3(stop.x, stop.y, stop.z); p.writeVector4(0, 0, 0, 1);
			peer.Send(p);
			g.Do("wait 0.5");
			Assert.Equal(stop, rival.position);
			g.Do("wait 0.5");
			Assert.Equal(stop, rival.position);
		}
	}

	[Fact]
	public void TheJoystickDrivesTheTankAndTheOtherPlayerSeesIt()
	{
		using (Game g = inBattle(port))
		using (Peer peer = new Peer(port, "Rival", 1))
		{
			Transform me = GameMaster.Instance.getMainPlayer();
			Vector3 start = me.position;
			// Pressing at 140,500 and dragging up to 140,400 works the on-screen stick, which must
			// carry the tank more than 1 along +z within a second.
			g.Do("down 140 500", "move 140 400", "wait 1");
			Assert.True(me.position.z > start.z + 1f);
			// The peer hears the player's move as 4616: the player's id, then a float that must be
			// positive.
			Packet moved = peer.Wait(4616);
			Assert.Equal(GameServer.i.myPlyData.id, moved.readInt32());
			Assert.True(moved.readFloat() > 0);
			// Releasing the stick must send 4617 to the peer, and another half second must leave
			// the tank where it stopped.
			g.Do("up 140 400", "wait 0.5");
			Vector3 stopped = me.position;
			Assert.Equal(GameServer.i.myPlyData.id, peer.Wait(4617).readInt32());
			g.Do("wait 0.5");
			Assert.Equal(stopped, me.position);
		}
	}

	// the rival stops in front of the player's gun, nearly dead, and the player fires
	Transform shootRival(Game g, Peer peer)
	{
		Assert.True(g.WaitFor("Rival"));
		Packet p = new Packet();
		// The rival is set at (0,0,12), the point the test aims the player's gun at.
		p.writeInt32(4107); p.writeInt32(peer.id); p.writeVector3(0, 0, 12); p.writeVector4(0, 0, 0, 1);
		peer.Send(p);
		g.Do("wait 0.5");
		Transform rival = GameMaster.Instance.GetPlayer(peer.id).ts;
		Assert.Equal(new Vector3(0, 0, 12), rival.position);
		// Health is changed on the server's record of the rival, not on the client's.
		server.rooms[0].players.Find(c => c.acct.id == peer.id).health = 20;
		// 795,498 is where the test clicks to fire; the wait gives the shot time to reach the
		// server.
		g.Do("click 795 498", "wait 0.5");
		return rival;
	}

	[Fact]
	public void AShotThatHitsDestroysTheTankWhichComesBack()
	{
		using (Game g = inBattle(port))
		using (Peer peer = new Peer(port, "Rival", 1))
		{
			Transform rival = shootRival(g, peer);
			// 4619 reports the shot with the shooter's id first, and the gun must then be cooling
			// down.
			Packet shot = peer.Wait(4619);
			Assert.Equal(GameServer.i.myPlyData.id, shot.readInt32());
			Assert.True(GameMaster.Instance.getMainPlayer().GetComponent<FireCtrl>().cding());
			Packet death = peer.Wait(4622);
			// In 4622 a bool comes before the killer's id; it is read only to reach the id.
			death.readBool();
			Assert.Equal(GameServer.i.myPlyData.id, death.readInt32());
			Assert.True(rival.GetComponent<GameData>().dead);
			Assert.Contains(Host.drawn, c => c.text == "Rival");
			// The kill is counted on the server's account for the player.
			Assert.Equal(1, server.Find(GameServer.i.myPlyData.name).kills);

			// Polls up to 25 times every 0.2 s, five seconds in all, and stops as soon as the
			// rival is alive again.
			for (int i = 0; i < 25 && rival.GetComponent<GameData>().dead; i++) g.Do("wait 0.2");
			Assert.False(rival.GetComponent<GameData>().dead);
			// The tank that comes back has its health at the maximum.
			Assert.Equal(rival.GetComponent<GameData>().template.maxHealth, rival.GetComponent<GameData>().template.health);
		}
	}

	[Fact]
	public void KillsEarnExperienceUntilThePromotion()
	{
		using (Game g = inBattle(port))
		using (Peer peer = new Peer(port, "Rival", 1))
		{
			// From exp 50 the kill brings the player to 100; the promotion to level 2 is only
			// expected after the prize screen in the main menu is passed.
			server.Find(GameServer.i.myPlyData.name).exp = 50;
			shootRival(g, peer);
			Assert.Equal(100, GameServer.i.myPlyData.exp);
			// 43,36 opens the exit box and OK confirms leaving the battle.
			g.Do("click 43 36", "click OK");
			Assert.True(g.WaitLevel("MainMenu"));
			Assert.True(g.WaitFor("GetPrize"));
			g.Do("click Back", "click OK", "wait 0.5");
			Assert.Equal(2, GameServer.i.myPlyData.level);
		}
	}

	[Fact]
	public void ThePowerfulAuraCountsInTheDamage()
	{
		using (Game g = inBattle(port))
		using (Peer peer = new Peer(port, "Rival", 1))
		{
			Assert.True(g.WaitFor("Rival"));
			TankServer.Box box = server.rooms[0].boxes[0];
			// The test relies on the room's first box carrying aura 2.
			Assert.Equal(2, box.aura);
			Packet p = new Packet();
			// 4112 picks up the box by its id; the 4645 reply confirms it before the peer hits the
			// player.
			p.writeInt32(4112); p.writeInt32(peer.id); p.writeInt32(box.id);
			peer.Send(p);
			peer.Wait(4645);
			peer.Hit(GameServer.i.myPlyData.id);
			// 30 and 100 damage less 5 armour take all of 100 health
			GameData me = GameMaster.Instance.getMainPlayer().GetComponent<GameData>();
			// Polls up to 20 times every 0.1 s for the death to reach the client.
			for (int i = 0; i < 20 && !me.dead; i++) g.Do("wait 0.1");
			Assert.True(me.dead);
		}
	}

	static void kill(TankServer.Server server, Peer killer, Peer victim)
	{
		// Server health 1 makes the killer's single hit fatal; waiting for 4622 on the victim
		// blocks until the death has gone out.
		server.rooms[0].players.Find(c => c.acct.id == victim.id).health = 1;
		killer.Hit(victim.id);
		victim.Wait(4622);
	}

	[Fact]
	public void AnEntrantSeesTheRoundsKillsAndTheScoreLimitEndsIt()
	{
		// With a score limit of 2 the second kill ends the round; the first is made before the
		// player enters, so the entrant must be shown it.
		server.rooms[0].scoreLimit = 2;
		using (Peer alpha = new Peer(port, "Alpha", 1))
		using (Peer bravo = new Peer(port, "Bravo", 1))
		{
			kill(server, alpha, bravo);
			using (Game g = Game.InGarage(port))
			{
				g.Do("click QuickGame", "click OK");
				Assert.True(g.WaitLevel("BrickWalls"));
				Assert.True(g.WaitFor("Bravo"));
				// The kill made before entry must be drawn as a 1 at x 359.
				Assert.Contains(Host.drawn, c => c.text == "1" && c.rect.x == 359);
				kill(server, alpha, bravo);
				Assert.True(g.WaitFor("Exit"));
				// Alpha's 4625 gives three ints, checked as 2, 0 and 1.
				Packet over = alpha.Wait(4625);
				Assert.Equal(2, over.readInt32());
				Assert.Equal(0, over.readInt32());
				Assert.Equal(1, over.readInt32());
			}
		}
	}

	[Fact]
	public void TheSecondToEnterSeesTheFirstAndARepeatedEntryIsNoNewTank()
	{
		using (Peer peer = new Peer(port, "Rival", 1))
		using (Game g = Game.InGarage(port))
		{
			g.Do("click QuickGame", "click OK");
			Assert.True(g.WaitLevel("BrickWalls"));
			Assert.True(g.WaitFor("Rival"));
			// 286,36 opens the rank view, which must list both Light Tanks before X closes it.
			g.Do("click 286 36");
			Assert.Equal(2, Host.drawn.Count(c => c.text == "Light Tank"));
			g.Do("click X");

			Transform rival = GameMaster.Instance.GetPlayer(peer.id).ts;
			Packet p = new Packet();
			// A repeated 4105 from the peer must keep the same transform and must not be reported
			// as a leave.
			p.writeInt32(4105); p.writeInt32(peer.id); p.writeInt32(1000); p.writeInt32(2000);
			peer.Send(p);
			g.Do("wait 0.5");
			Assert.Same(rival, GameMaster.Instance.GetPlayer(peer.id).ts);
			Assert.False(g.Shows("] Left Game."));
		}
	}

	[Fact]
	public void TheRoundEndsAndExitLeavesTheRoomForTheGarage()
	{
		// A short time limit ends the round without any kills.
		server.rooms[0].timeLimit = 2;
		using (Game g = inBattle(port))
		{
			// Not in a using block, because the peer leaves by hand in the middle of the test.
			Peer peer = new Peer(port, "Rival", 1);
			Assert.True(g.WaitFor("Exit"));
			Assert.True(GameMaster.Instance.isGameEnded());
			// the other leaves the round that is over: it stays over
			peer.Dispose();
			g.Do("wait 1");
			Assert.True(g.Shows("Exit"));
			g.Do("click Rank");
			Assert.Contains(Host.drawn, c => c.text == GameServer.i.myPlyData.name);
			// closing the score board of an ended round leaves it, as its Exit does
			g.Do("click X");
			Assert.True(g.WaitLevel("MainMenu"));
			Assert.True(g.WaitFor("GetPrize"));
			g.Do("click Back");
			Assert.True(g.Shows("gameEndInfo1"));
			// The server's room holds no players once the player is back in the garage.
			Assert.Empty(server.rooms[0].players);
			// the menu that the battle replaced no longer hears the server
			foreach (string e in new[] { "onFindPassEnd", "onResearchChanged", "onBuyComponentSuccess", "onUseComponentError" })
				Assert.Single(((System.Delegate)typeof(GameServer).GetField(e, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GameServer.i)).GetInvocationList());
		}
	}

	[Fact]
	public void NameTagsShowTheOthersAndTeammatesByTheOption()
	{
		using (Game g = inBattle(port))
		{
			// 124,36 opens the settings, and clicking their first toggle turns teammate names off,
			// as the settings test shows through showteamname.
			g.Do("click 124 36");
			Host.Control toggle = Host.drawn.Find(c => c.kind.StartsWith("Toggle"));
			g.Do("click " + (toggle.rect.x + 2) + " " + (toggle.rect.y + 2), "click X");
			using (Peer enemy = new Peer(port, "Enemy", 1))
			using (Peer mate = new Peer(port, "Mate", 1))
			{
				Assert.True(g.WaitFor("Mate"));
				TextMesh e = GameMaster.Instance.GetPlayer(enemy.id).ts.GetComponent<GameData>().charName;
				TextMesh m = GameMaster.Instance.GetPlayer(mate.id).ts.GetComponent<GameData>().charName;
				Assert.Equal("Enemy", e.text);
				Assert.True(e.renderer.enabled);
				Assert.Equal("Mate", m.text);
				// With the option off the enemy's tag still renders and the teammate's does not;
				// this relies on the first peer joining the other team and the second the
				// player's.
				Assert.False(m.renderer.enabled);
			}
		}
	}

	/// <summary>
	/// The point the camera must sit at: 16 units back along the tank's forward direction and 12
	/// up, compared within 0.01.
	/// </summary>
	internal static Vector3 behind(Transform t) { return t.position - t.forward * 16f + Vector3.up * 12f; }

	[Fact]
	public void ADeadPlayerWatchesTheOthersUntilItComesBack()
	{
		using (Game g = inBattle(port))
		using (Peer peer = new Peer(port, "Rival", 1))
		{
			Assert.True(g.WaitFor("Rival"));
			Transform me = GameMaster.Instance.getMainPlayer(), rival = GameMaster.Instance.GetPlayer(peer.id).ts;
			Assert.True((behind(me) - Camera.main.transform.position).magnitude < 0.01f);
			// Money is set on the server, so the value read after death must come from the server.
			server.Find(GameServer.i.myPlyData.name).money = 1234;
			server.rooms[0].players.Find(c => c.acct.id == GameServer.i.myPlyData.id).health = 1;
			peer.Hit(GameServer.i.myPlyData.id);
			GameData gd = me.GetComponent<GameData>();
			for (int i = 0; i < 20 && !gd.dead; i++) g.Do("wait 0.1");
			Assert.True(gd.dead);
			// the hit bursts where the tank stands, and the money is the server's
			Assert.True((GameObject.Find("explodeHit(Clone)").transform.position - me.position).magnitude < 0.01f);
			Assert.Equal(1234, GameServer.i.myPlyData.money);

			// The rightmost 110-wide button is taken as the one that moves the view on; after it
			// the camera must sit behind the rival.
			Host.Control next = Host.drawn.Where(c => c.kind == "Button" && c.rect.width == 110).OrderBy(c => c.rect.x).Last();
			g.Do("click " + (next.rect.x + 5) + " " + (next.rect.y + 5));
			Assert.True((behind(rival) - Camera.main.transform.position).magnitude < 0.01f);
			// Up to five seconds for the player to come back, after which the camera returns
			// behind the player's own tank.
			for (int i = 0; i < 25 && gd.dead; i++) g.Do("wait 0.2");
			Assert.False(gd.dead);
			Assert.True((behind(me) - Camera.main.transform.position).magnitude < 0.01f);
		}
	}

	[Fact]
	public void SettingsRankViewsAndTheExitBox()
	{
		using (Game g = inBattle(port))
		{
			g.Do("click 124 36");
			Assert.True(g.Shows("ShowTeammateName"));
			Host.Control toggle = Host.drawn.Find(c => c.kind.StartsWith("Toggle"));
			g.Do("click " + (toggle.rect.x + 2) + " " + (toggle.rect.y + 2), "click X");
			Assert.False(g.Shows("ShowTeammateName"));
			Assert.Equal("False", PlayerPrefs.GetString("showteamname"));

			g.Do("click 286 36");
			Assert.True(g.Shows("Light Tank"));
			g.Do("click X");
			Assert.False(g.Shows("Light Tank"));

			// 836,36 switches the turret view and 755,36 the telescope; turning the telescope on
			// leaves the turret view on.
			g.Do("click 836 36");
			Assert.True(ChangeViewPort.bUseTurretViewPort);
			g.Do("click 836 36", "click 755 36");
			Assert.True(TelescopeViewport.bUseTelescope);
			Assert.True(ChangeViewPort.bUseTurretViewPort);
			// the telescope put away, the turret view's sight is on the screen
			g.Do("click 755 36", "click 836 36");
			// The 256-wide cross is the turret view's sight and must lie within the screen.
			Host.Control sight = Host.drawn.Find(c => c.text == "cross" && c.rect.width == 256);
			Assert.InRange(sight.rect.x, 0, Screen.width);
			Assert.InRange(sight.rect.y, 0, Screen.height);
			// the gun is loaded: its bar is full
			Assert.Contains(Host.drawn, c => c.text == "cross" && c.rect.width == 10 && c.rect.height == -128);
			g.Do("click 755 36");

			// Opening the exit box turns the telescope off before OK leaves.
			g.Do("click 43 36");
			Assert.False(TelescopeViewport.bUseTelescope);
			g.Do("click OK");
			Assert.True(g.WaitLevel("MainMenu"));
		}
	}

	[Fact]
	public void ADragTurnsTheTurretAndTheOtherPlayerSeesIt()
	{
		using (Game g = inBattle(port))
		using (Peer peer = new Peer(port, "Rival", 1))
		{
			Transform turret = GameMaster.Instance.getMainPlayer().Find("body/Turret");
			Quaternion before = turret.rotation;
			// A horizontal drag across the middle of the screen must change the turret's rotation,
			// and the peer then gets 4618 with the player's id.
			g.Do("down 480 300", "move 560 300", "move 640 300", "up 640 300");
			Assert.NotEqual(before.y, turret.rotation.y);
			Packet aim = peer.Wait(4618);
			Assert.Equal(GameServer.i.myPlyData.id, aim.readInt32());
		}
	}

	[Fact]
	public void ChatGoesBothWaysAndAnEmptyMessageStaysHere()
	{
		using (Game g = inBattle(port))
		using (Peer peer = new Peer(port, "Rival", 1))
		{
			Assert.True(g.WaitFor("Rival"));
			// 205,36 opens chat; sending with the field empty must send nothing, so the short Wait
			// for 4640 has to time out.
			g.Do("click 205 36", "click Send");
			Assert.Throws<System.TimeoutException>(() => peer.Wait(4640, 1));
			g.Do("click 205 36");
			// Field 0 is the chat's text box.
			g.Field(0, "hello");
			g.Do("click Send");
			Packet said = peer.Wait(4640);
			Assert.Equal(GameServer.i.myPlyData.id, said.readInt32());
			// The int after the sender's id must be 0, as the peer's own 4129 also sends.
			Assert.Equal(0, said.readInt32());
			Assert.Equal("hello", said.readUTF8String());
			Assert.True(g.Shows("You said:"));

			Packet p = new Packet();
			// 4129 from the peer carries its id, 0 and the text, which the player must see with
			// its said: line.
			p.writeInt32(4129); p.writeInt32(peer.id); p.writeInt32(0); p.writeUTF8String("hi there");
			peer.Send(p);
			Assert.True(g.WaitFor("hi there"));
			Assert.True(g.Shows("] said:"));
		}
	}

	[Fact]
	public void MoneyRelivesADeadTankAtOnce()
	{
		using (Game g = inBattle(port))
		using (Peer peer = new Peer(port, "Rival", 1))
		{
			Assert.True(g.WaitFor("Rival"));
			server.rooms[0].players.Find(c => c.acct.id == GameServer.i.myPlyData.id).health = 1;
			peer.Hit(GameServer.i.myPlyData.id);
			GameData me = GameMaster.Instance.getMainPlayer().GetComponent<GameData>();
			for (int i = 0; i < 20 && !me.dead; i++) g.Do("wait 0.1");
			Assert.True(me.dead);
			Host.Control relive = Host.drawn.Find(c => c.text == "reliveBtn");
			// Clicks the centre of the relive button while the player is dead.
			g.Do("click " + (relive.rect.x + relive.rect.width / 2) + " " + (relive.rect.y + relive.rect.height / 2), "wait 0.5");
			Assert.False(me.dead);
			// After paying for the relive, client and server must both hold 4998.
			Assert.Equal(4998, GameServer.i.myPlyData.money);
			Assert.Equal(4998, server.Find(GameServer.i.myPlyData.name).money);
		}
	}

	[Fact]
	public void ATankThatDrivesIntoABoxTakesItsAura()
	{
		using (Game g = inBattle(port))
		{
			Assert.Single(server.rooms[0].boxes);
			int aura = server.rooms[0].boxes[0].aura;
			GameData me = GameMaster.Instance.getMainPlayer().GetComponent<GameData>();
			// Two seconds of forward stick drive the tank into the room's only box; the server
			// then drops the box and the tank holds its aura.
			g.Do("down 140 500", "move 140 400", "wait 2", "up 140 400", "wait 0.5");
			Assert.Empty(server.rooms[0].boxes);
			Assert.Contains((GameAura.Type)aura, me.gameAuras);
			Assert.True(me.hasAura((GameAura.Type)aura));
		}
	}

	[Fact]
	public void TheActionBarUsesAnItemOnceTheRoundRuns()
	{
		string prefs;
		using (Game g = Game.InGarage(port))
		{
			// The first session only keeps its prefs, so that the slot added on the server is
			// loaded when the second session starts with them.
			prefs = g.prefs;
			server.Find(GameServer.i.myPlyData.name).slots.Add(new TankServer.Slot { tmpl = 3016, num = 2, life = -1, used = true });
		}
		using (Game g = Game.InGarage(port, prefs))
		{
			g.Do("click QuickGame", "click OK");
			Assert.True(g.WaitLevel("BrickWalls"));
			// Waiting for 2 waits for the item's count to be drawn on the action bar.
			Assert.True(g.WaitFor("2"));
			Host.Control item = Host.drawn.Find(c => c.text == "btn3016");
			GameData me = GameMaster.Instance.getMainPlayer().GetComponent<GameData>();
			// The count is drawn 32 wide at the item button's x.
			Assert.Contains(Host.drawn, c => c.text == "2" && c.rect.x == item.rect.x && c.rect.width == 32);
			g.Do("click " + (item.rect.x + 5) + " " + (item.rect.y + 5), "wait 0.5");
			Assert.True(me.hasAura(GameAura.Type.Invincible));
			// Using the item once leaves one on the server.
			Assert.Equal(1, server.Find(GameServer.i.myPlyData.name).slots.Find(x => x.tmpl == 3016).num);
			// the item's cooldown counts down from 30 s over it, and its count says one is left
			Assert.Contains(Host.drawn, c => (c.text == "29" || c.text == "30") && c.rect.x == item.rect.x && c.rect.width == item.rect.width);
			Assert.Contains(Host.drawn, c => c.text == "1" && c.rect.x == item.rect.x && c.rect.width == 32);
		}
	}

	[Fact]
	public void APauseStopsTheTankAndALeavingPlayerIsGone()
	{
		using (Game g = inBattle(port))
		{
			Peer peer = new Peer(port, "Rival", 1);
			Assert.True(g.WaitFor("Rival"));
			// A pause must disable both movement and firing, and ending it must turn movement back
			// on.
			g.Do("pause");
			Transform me = GameMaster.Instance.getMainPlayer();
			Assert.False(me.GetComponent<MoveCtrl>().enabled);
			Assert.False(me.GetComponent<FireCtrl>().enabled);
			g.Do("pause off");
			Assert.True(me.GetComponent<MoveCtrl>().enabled);

			// Disposing the peer makes it leave, after which the player's game must drop its
			// record.
			peer.Dispose();
			Assert.True(g.WaitFor("] Left Game."));
			Assert.Null(GameMaster.Instance.GetPlayer(peer.id));
		}
	}

	[Fact]
	public void AnEnemyMineHurtsTheTankThatDrivesOntoIt()
	{
		using (Game g = inBattle(port))
		using (Peer peer = new Peer(port, "Rival", 1))
		{
			Assert.True(g.WaitFor("Rival"));
			// The rival is given one mine in its server slots before asking with 4116 to plant it.
			server.Find("Rival").slots.Add(new TankServer.Slot { tmpl = 3017, num = 1, life = -1, used = true });
			Packet p = new Packet();
			p.writeInt32(4107); p.writeInt32(peer.id); p.writeVector3(0, 0, 6); p.writeVector4(0, 0, 0, 1);
			peer.Send(p);
			p = new Packet();
			p.writeInt32(4116); p.writeInt32(peer.id); p.writeInt32(3017);
			peer.Send(p);
			Assert.True(g.WaitFor("] has plant a landmine."));
			GameObject mine = GameObject.Find("LandMine(Clone)");
			// To the player the rival's mine is not its own and stays hidden.
			Assert.False(mine.GetComponent<LandMine>().isMine);
			Assert.False(mine.GetComponent<MeshRenderer>().enabled);

			p = new Packet();
			// The rival moves away to (10,0,0), and the player then drives forward onto the mine
			// planted at (0,0,6).
			p.writeInt32(4107); p.writeInt32(peer.id); p.writeVector3(10, 0, 0); p.writeVector4(0, 0, 0, 1);
			peer.Send(p);
			GameData me = GameMaster.Instance.getMainPlayer().GetComponent<GameData>();
			g.Do("down 140 500", "move 140 400", "wait 2", "up 140 400", "wait 0.5");
			// After the blast the player's health must be 40 and the mine gone.
			Assert.Equal(40f, me.template.health);
			Assert.Null(GameObject.Find("LandMine(Clone)"));
		}
	}

	[Fact]
	public void SystemMessagesAndAvatarChangesShow()
	{
		using (Game g = inBattle(port))
		using (Peer peer = new Peer(port, "Rival", 1))
		{
			Assert.True(g.WaitFor("Welcome to room 1."));
			Assert.True(g.WaitFor("Rival"));
			Packet p = new Packet();
			// 4115 from the peer with 1001 and 2002 must leave 1001 as the rival's meshID.
			p.writeInt32(4115); p.writeInt32(peer.id); p.writeInt32(1001); p.writeInt32(2002);
			peer.Send(p);
			g.Do("wait 0.5");
			Assert.Equal(1001, GameMaster.Instance.GetPlayer(peer.id).meshID);
		}
	}

	[Fact]
	public void TeamsTooFarApartAreBalanced()
	{
		using (Game g = inBattle(port))
		{
			// Alpha's team against the player and Bravo's, until Alpha leaves
			Peer alpha = new Peer(port, "Alpha", 1);
			using (Peer bravo = new Peer(port, "Bravo", 1))
			{
				Assert.True(g.WaitFor("Bravo"));
				// Alpha lands on team 2 and Bravo on team 1, the player's side, until Alpha
				// leaves.
				Assert.Equal(2, GameMaster.Instance.GetPlayer(alpha.id).teamid);
				Assert.Equal(1, GameMaster.Instance.GetPlayer(bravo.id).teamid);
				alpha.Dispose();
				Assert.True(g.WaitFor("] Left Game."));
				g.Do("wait 0.3");
				// Within 0.3 s of Alpha leaving a countdown text is drawn and the balance message
				// shown, and Bravo ends up on team 2.
				Assert.Contains(Host.drawn, c => c.text.StartsWith("Team Balance will start in"));
				Assert.True(g.Shows("Team Balanced : ["));
				Assert.Equal(2, GameMaster.Instance.GetPlayer(bravo.id).teamid);
			}
		}
	}

	[Fact]
	public void ARoundLeftAloneIsDroppedUntilSomeoneComes()
	{
		using (Game g = inBattle(port))
		{
			Peer peer = new Peer(port, "Rival", 1);
			Assert.True(g.WaitFor("Rival"));
			peer.Dispose();
			Assert.True(g.WaitFor("] Left Game."));
			g.Do("wait 0.3");
			// With the only other player gone the round is stopped and no 04: clock is drawn.
			Assert.False(GameMaster.Instance.isGameStarted());
			Assert.DoesNotContain(Host.drawn, c => c.text.StartsWith("04:"));
			using (Peer next = new Peer(port, "Next", 1))
			{
				Assert.True(g.WaitFor("Next"));
				g.Do("wait 0.3");
				Assert.True(GameMaster.Instance.isGameStarted());
				// A newcomer starts the round again, its clock showing 05: or 04:.
				Assert.Contains(Host.drawn, c => c.text.StartsWith("05:") || c.text.StartsWith("04:"));
			}
		}
	}
}
