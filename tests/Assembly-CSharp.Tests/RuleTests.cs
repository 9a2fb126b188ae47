/*
 * Plays Single Practice and reaches into the game's components to check damage against armor, aura
 * timing, gun cooldown and missiles, shells and the death camera, the joystick dead zone, and
 * bonus boxes and land mines. Every test starts from practice, which turns the three bots' BotAI
 * off so that only the test moves them.
 */
using UnityEngine;
using Xunit;

// The rules that the battle jobs rest on, in a practice as the Player lays it out.
public class RuleTests : WithServer
{
	/// <summary>
	/// After a 0.3 s settle, BotAI is turned off on players -1, -2 and -3.
	/// </summary>
	static Game practice(int port)
	{
		Game g = Game.InGarage(port);
		g.Do("click Single Practice");
		Assert.True(g.WaitLevel("Alamein"));
		g.Do("wait 0.3");
		foreach (int id in new[] { -1, -2, -3 }) GameMaster.Instance.GetPlayer(id).ts.GetComponent<BotAI>().enabled = false;
		return g;
	}

	[Fact]
	public void DamageIsLessTheArmorAndAtNoHealthTheTankDies()
	{
		using (Game g = practice(port))
		{
			GameMaster.Player bot = GameMaster.Instance.GetPlayer(-1);
			GameData gd = bot.ts.GetComponent<GameData>();
			Transform me = GameMaster.Instance.getMainPlayer();
			// Armor is 5. A 5-point hit takes nothing, and 30 takes 25, leaving 75. A 100-point
			// hit would take 95 from 75, so health stops at 0 and the tank is dead.
			gd.onDamaged(me, 5f);
			Assert.Equal(100f, gd.template.health);
			gd.onDamaged(me, 30f);
			Assert.Equal(75f, gd.template.health);
			Assert.False(gd.dead);
			gd.onDamaged(me, 100f);
			Assert.Equal(0f, gd.template.health);
			Assert.True(gd.dead);
			g.Do("click 286 36");
			Assert.True(g.Shows("1/0") && g.Shows("0/1"));
		}
	}

	[Fact]
	public void AurasChangeTheTankForTheirTimeThenEnd()
	{
		using (Game g = practice(port))
		{
			GameData gd = GameMaster.Instance.GetPlayer(-1).ts.GetComponent<GameData>();
			GameAura power = new GameAura();
			power.type = GameAura.Type.Powerful;
			power.remain = 1f;
			gd.onAura(power);
			// Powerful raises damage from its base of 30 to 130; Invincible below raises armor
			// from 5 to 105.
			Assert.Equal(130f, gd.template.damage);
			Assert.True(gd.hasAura(GameAura.Type.Powerful));
			GameAura shield = new GameAura();
			shield.type = GameAura.Type.Invincible;
			shield.remain = 2f;
			gd.onAura(shield);
			Assert.Equal(105f, gd.template.armor);
			// 1.5 s is past Powerful's 1 s but inside Invincible's 2 s, so only damage reverts.
			// One more second ends the shield too.
			g.Fast(1.5f);
			Assert.Equal(30f, gd.template.damage);
			Assert.Equal(105f, gd.template.armor);
			g.Fast(1f);
			Assert.Equal(5f, gd.template.armor);
			Assert.False(gd.hasAura(GameAura.Type.Invincible));
		}
	}

	[Fact]
	public void TheGunWaitsItsCooldownAndHasThreeMissiles()
	{
		using (Game g = practice(port))
		{
			FireCtrl fc = GameMaster.Instance.getMainPlayer().GetComponent<FireCtrl>();
			// The cooldown outlasts 0.1 s and is over once fireCDTime more has passed.
			fc.autoFire(Vector3.zero);
			Assert.True(fc.cding());
			g.Fast(0.1f);
			Assert.True(fc.cding());
			g.Fast(fc.fireCDTime);
			Assert.False(fc.cding());
			// Three shots leave every missile busy; 1.5 s later at least one is free again.
			fc.fire(); fc.fire(); fc.fire();
			Assert.True(fc.missileAllBusy());
			g.Fast(1.5f);
			Assert.False(fc.missileAllBusy());
			// a body without a second fire point fires from the first
			Object.DestroyImmediate(fc.transform.Find("body/Turret/GunMain/FirePoint2").gameObject);
			fc.refreshTransform();
			fc.fire(); fc.fire(); fc.fire();
			Assert.True(fc.missileAllBusy());
			// a triple shot's next shell waits for a free missile
			fc.setMissileType(Missile.Type.Shoot3);
			fc.shootContinued();
			Assert.True(fc.missileAllBusy());
		}
	}

	[Fact]
	public void AShellLeavesItsOwnTankWhateverItsHeading()
	{
		using (Game g = practice(port))
		{
			Transform me = GameMaster.Instance.getMainPlayer(), bot = GameMaster.Instance.GetPlayer(-1).ts;
			Vector3 at = me.position + new Vector3(8, 0, 8);
			// The bot stands 8 units off on x and z, turned to a 225° yaw so it faces the player.
			// Its shell has to clear the bot's own body to damage the player within 0.5 s.
			bot.GetComponent<MoveSimulator>().runStop(at, Quaternion.Euler(0, 225, 0));
			bot.GetComponent<FireCtrl>().autoFire(me.position);
			g.Fast(0.5f);
			GameData mine = me.GetComponent<GameData>();
			Assert.True(mine.template.health < mine.template.maxHealth);
		}
	}

	[Fact]
	public void ADestroyedPlayersGhostWatchesItsKiller()
	{
		using (Game g = practice(port))
		{
			Transform me = GameMaster.Instance.getMainPlayer(), bot = GameMaster.Instance.GetPlayer(-1).ts;
			// The player dies; 4.5 s later the camera must sit within 0.01 of the point
			// BattleTests.behind gives for the killer.
			me.GetComponent<GameData>().onDamaged(bot, 1000f);
			g.Fast(4.5f);
			Assert.True((BattleTests.behind(bot) - Camera.main.transform.position).magnitude < 0.01f);
		}
	}

	[Fact]
	public void TheJoystickHasADeadZone()
	{
		using (Game g = practice(port))
		{
			Transform me = GameMaster.Instance.getMainPlayer();
			Vector3 at = me.position;
			// A 5-pixel drag stays inside the dead zone and leaves the tank still; the 80-pixel
			// drag below moves it.
			g.Do("down 140 500", "move 140 495", "wait 0.5");
			Assert.Equal(at, me.position);
			g.Do("move 140 420", "wait 0.5", "up 140 420");
			Assert.NotEqual(at, me.position);
		}
	}

	[Fact]
	public void BoxAurasLastTheirTimeAndMinesSpareTheirOwnerInPractice()
	{
		using (Game g = practice(port))
		{
			GameMaster gm = GameMaster.Instance;
			Transform me = gm.getMainPlayer(), bot = gm.GetPlayer(-1).ts;
			GameAura got = null;
			foreach (GameAura.Type type in new[] { GameAura.Type.Restore, GameAura.Type.Powerful })
			{
				BonusBox box = (BonusBox)Object.Instantiate(gm.bonusBox, bot.position, Quaternion.identity);
				box.auraType = type;
				box.createAura(false);
				// The box spawns on the bot, and the callback is set before time advances so that
				// it catches the aura.
				box.callback = (user, b, aura) => got = aura;
				g.Fast(0.1f);
				Assert.Equal(type, got.type);
				Assert.Equal(type == GameAura.Type.Restore ? 0f : 20f, got.remain);
				Object.Destroy(box.gameObject);
				g.Fast(0.1f);
			}

			Transform user = null;
			LandMine mine = (LandMine)Object.Instantiate(gm.landMine, me.position, Quaternion.identity);
			// The mine belongs to this player and lies under their tank, so it stays quiet. Moved
			// onto the bot, it reports the bot as its user.
			mine.owner = GameServer.i.myPlyData.id;
			mine.callback = (u, m, owner, layer) => user = u;
			g.Fast(0.1f);
			Assert.Null(user);
			mine.transform.position = bot.position;
			g.Fast(0.1f);
			Assert.Equal(bot, user);
		}
	}
}
