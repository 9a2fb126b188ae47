/*
 * Drives each menu job through Game commands against the TankServer.Server that WithServer starts,
 * then checks both the client's state (PlayerPrefs, GameServer.i) and the account records the
 * server holds, found with server.Find. Several tests run two or three Game sessions one after
 * another and pass the first session's prefs directory to the next, so the later start reads the
 * settings the earlier one saved. Account objects taken from the server in one session are changed
 * between sessions, and the next login has to react to them. Buttons are clicked by label, text is
 * typed with Field, and WaitFor or WaitLevel polls for replies from the server.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Each menu job as a new user runs it: the menu scene as the Player lays it out, against the stand-in server.
public class MenuJobTests : WithServer
{

	[Fact]
	public void FirstStartRegistersThenTheSavedNameLogsIn()
	{
		// These values are captured in the first session so that the later sessions can be
		// compared with it.
		string prefs, name, pass;
		using (Game g = new Game(port))
		{
			Assert.True(g.WaitFor("BeginPlay"));
			pass = PlayerPrefs.GetString("userpass");
			// The saved password has to equal the one the server stored for the saved name, which
			// shows that the first start registered an account by itself and kept its credentials
			// in PlayerPrefs.
			Assert.Equal(server.Find(PlayerPrefs.GetString("username")).pass, pass);
			Assert.StartsWith("Tank", PlayerPrefs.GetString("username"));
			prefs = g.prefs;
			name = PlayerPrefs.GetString("username");
		}
		// each new account has a password of its own
		using (Game g = new Game(port))
		{
			// With no prefsDir this Game gets a fresh temp directory and no saved name, so it
			// registers a second account instead of reusing the first one.
			Assert.True(g.WaitFor("BeginPlay"));
			Assert.NotEqual(pass, PlayerPrefs.GetString("userpass"));
			Assert.True(PlayerPrefs.GetString("userpass").Length > 5);
		}
		// Reusing the first prefs directory makes this start read the saved name and password, so
		// it logs in as that account instead of registering a new one.
		using (Game g = new Game(port, prefs))
		{
			Assert.True(g.WaitFor("BeginPlay"));
			Assert.Equal(name, GameServer.i.myPlyData.name);
		}
	}
}

public class ProfileJobTests : WithServer
{

	/// <summary>
	/// Assumes the garage is showing, opens the account menu and then the named page by its label.
	/// </summary>
	static void toProfile(Game g, string page)
	{
		g.Do("click UserAccount", "click " + page);
	}

	[Fact]
	public void LoginChecksTheNameAndThePassword()
	{
		using (Game g = Game.InGarage(port))
		{
			string name = GameServer.i.myPlyData.name;
			toProfile(g, "ChangeUser");
			// A one-character name is refused before anything reaches the server, so Shows is
			// checked at once and WaitFor is not needed.
			g.Field(0, "a");
			g.Do("click OK");
			Assert.True(g.Shows("Please Enter More Than 2 Chars"));

			// Field sends twenty backspaces before its text, so this replaces the "a" typed
			// earlier rather than adding to it.
			g.Field(0, name);
			g.Field(1, "wrong1");
			g.Do("click OK");
			Assert.True(g.WaitFor("Wrong password."));

			// The password the server stored for this name is the right one, so this login
			// succeeds.
			g.Field(1, server.Find(name).pass);
			g.Do("click OK");
			Assert.True(g.WaitFor("QuickGame"));
			Assert.Equal(name, GameServer.i.myPlyData.name);
			// the sign-in days of this login only
			Assert.Equal(server.Find(name).signedDays + 9, GameServer.i.mDaySignedItems.Count);
		}
	}

	[Fact]
	public void RegisterChecksItsFieldsAndRefusesAUsedName()
	{
		using (Game g = Game.InGarage(port))
		{
			string used = GameServer.i.myPlyData.name;
			toProfile(g, "NewRegUser");
			// Here fields 0, 1 and 2 are the name, the password and its repeat; a three-character
			// password is refused on the spot.
			g.Field(0, "Rita");
			g.Field(1, "abc");
			g.Field(2, "abc");
			g.Do("click OK");
			Assert.True(g.Shows("Password8chars"));
			// The password is now long enough but the repeat differs by its last letter, and that
			// is refused without a server reply.
			g.Field(1, "abcdefg");
			g.Field(2, "abcdefh");
			g.Do("click OK");
			Assert.True(g.Shows("Passwordsarenotsame"));

			// With valid passwords only the name is wrong now, so the request reaches the server
			// and its refusal has to be waited for.
			g.Field(0, used);
			g.Field(2, "abcdefg");
			g.Do("click OK");
			Assert.True(g.WaitFor("The name is used."));

			// The page is opened again and all three fields are typed afresh before the
			// registration that succeeds.
			toProfile(g, "NewRegUser");
			g.Field(0, "Rita");
			g.Field(1, "abcdefg");
			g.Field(2, "abcdefg");
			g.Do("click OK");
			// A successful registration returns to the BeginPlay screen, makes Rita the current
			// user and saves her password in the prefs.
			Assert.True(g.WaitFor("BeginPlay"));
			Assert.Equal("Rita", GameServer.i.myPlyData.name);
			Assert.Equal("abcdefg", PlayerPrefs.GetString("userpass"));
			// The server's mail field for the new account must not contain the password.
			Assert.DoesNotContain("abcdefg", server.Find("Rita").mail);
		}
	}

	[Fact]
	public void AChangedPasswordLogsInNextTime()
	{
		string prefs;
		using (Game g = Game.InGarage(port))
		{
			toProfile(g, "ChangePwd");
			g.Field(0, "secret9");
			g.Field(1, "secret9");
			g.Do("click OK");
			Assert.True(g.WaitFor("QuickGame"));
			Assert.Equal("secret9", PlayerPrefs.GetString("userpass"));
			// The prefs are kept so the next start logs in with the changed password saved here.
			prefs = g.prefs;
		}
		using (Game g = new Game(port, prefs))
		{
			Assert.True(g.WaitFor("BeginPlay"));
			Assert.Equal("secret9", GameServer.i.cfg.userPass);
		}
	}
}

public class RoomJobTests : WithServer
{

	[Fact]
	public void QuickBattleAfterMaintenanceLoadsTheRoomsMap()
	{
		using (Game g = Game.InGarage(port))
		{
			// Quick Game first shows a maintenance prompt; OK confirms it, and then the map of
			// room 1 loads.
			g.Do("click QuickGame");
			Assert.True(g.Shows("maintain1"));
			g.Do("click OK");
			Assert.True(g.WaitLevel("BrickWalls"));
			Assert.Equal(1, GameServer.i.myPlyData.roomid);
		}
	}

	[Fact]
	public void ARefusedJoinShowsTheRoomsAndAChosenRoomIsJoined()
	{
		// With every room's capacity set to 0 the quick join fails, and the client falls back to
		// listing the rooms.
		foreach (TankServer.Room r in server.rooms) r.maxNum = 0;
		using (Game g = Game.InGarage(port))
		{
			g.Do("click QuickGame", "click OK");
			Assert.True(g.WaitFor("No room found."));
			Assert.True(g.Shows("Room.4"));
			g.Do("click Room.2");
			Assert.True(g.Shows("Player : 0/0"));
			Assert.True(g.Shows("Map : Alamein"));
			g.Do("click Join");
			Assert.True(g.WaitFor("The room is full."));
			// Giving the second room a capacity of 8 lets the next attempt on Room.2 succeed, so
			// the test relies on rooms[1] being the room listed as Room.2.
			server.rooms[1].maxNum = 8;
			g.Do("click Room.2", "click Join");
			Assert.True(g.WaitLevel("Alamein"));
			// a free for all's clock: its large font is the clock's alone
			Assert.True(g.WaitFor("] Joined Game."));
			Assert.NotEqual(28, GameServer.i.lan.skin().customStyles[0].fontSize);
			Assert.NotEqual(28, GameServer.i.lan.skin().label.fontSize);
		}
	}
}

public class ShopJobTests : WithServer
{

	/// <summary>
	/// Opens the shop, waits for the server's item list, then selects the skin and buys it.
	/// </summary>
	static void buySkin(Game g)
	{
		g.Do("click Shop");
		Assert.True(g.WaitFor("Desert Skin"));
		g.Do("click Desert Skin", "click Buy");
	}

	[Fact]
	public void MoneyBuysAnItemUnlessTheBagIsFullOrTheMoneyShort()
	{
		using (Game g = Game.InGarage(port))
		{
			// BagSize is set on the server, so with 2 the server itself refuses the purchase.
			server.BagSize = 2;
			buySkin(g);
			Assert.True(g.WaitFor("The bag is full."));

			server.BagSize = 20;
			// The shop is still open after the refusal, so only the select and buy clicks are
			// repeated.
			g.Do("click Desert Skin", "click Buy");
			Assert.True(g.WaitFor("Bought."));
			// The account starts with 5000 and the skin costs 1000, so 4000 is left on both the
			// client and the server.
			Assert.Equal(4000, GameServer.i.myPlyData.money);
			Assert.Equal(4000, server.Find(GameServer.i.myPlyData.name).money);

			// the server knows better than the client's money
			server.Find(GameServer.i.myPlyData.name).money = 10;
			// The client still believes it has 4000, but the server's 10 decides, and the server
			// sends the refusal.
			g.Do("click Desert Skin", "click Buy");
			Assert.True(g.WaitFor("Not enough money."));
		}
	}
}

public class GarageJobTests : WithServer
{
	// the tank shop's Medium Tank, bought for money; back at the sub menu
	static void buyMediumTank(Game g)
	{
		g.Do("click BuySeniorTank");
		Assert.True(g.WaitFor("Medium Tank"));
		g.Do("click Medium Tank", "click Buy");
		Assert.True(g.WaitFor("Bought."));
		g.Do("click Back");
	}

	[Fact]
	public void ABoughtTankIsUsedPutAwayAndSold()
	{
		using (Game g = Game.InGarage(port))
		{
			// This holds the server's own account object, so the mesh and slots that the client
			// changes can be read from it directly.
			TankServer.Account me = server.Find(GameServer.i.myPlyData.name);
			buyMediumTank(g);
			g.Do("click BeginPlay");
			Assert.True(g.WaitFor("QuickGame"));

			// ToUse sets the used mesh to 1001 and NoUse puts back 1000; each wait gives the
			// server time to apply the change.
			g.Do("click Medium Tank", "click ToUse", "wait 0.5");
			Assert.Equal(1001, me.mesh);
			g.Do("click Medium Tank", "click NoUse", "wait 0.5");
			Assert.Equal(1000, me.mesh);
			g.Do("click Medium Tank", "click Sale");
			Assert.True(g.WaitFor("Sold."));
			Assert.DoesNotContain(me.slots, s => s.tmpl == 1001);
		}
	}

	[Fact]
	public void TheTankListTakesATouchOnAnItemAndScrollsByADrag()
	{
		using (Game g = Game.InGarage(port))
		{
			// the top edge of the first item
			g.Do("click BeginPlay", "click 850 90");
			Assert.True(g.Shows("A fast light tank."));
			g.Do("click X");
			// five tanks: the buy button is the list's sixth item, under the page
			TankServer.Account me = server.Find(GameServer.i.myPlyData.name);
			// Four more Medium Tank slots on the server make five tanks, and requestMyItems makes
			// the client fetch its list again.
			for (int i = 0; i < 4; i++) me.slots.Add(new TankServer.Slot { tmpl = 1001, num = 1, life = 30 });
			GameServer.i.requestMyItems();
			Assert.True(g.WaitFor("Medium Tank"));
			Assert.False(g.Shows("BuyTank"));
			// A drag of 100 pixels upwards, with a pause before the release, scrolls the list
			// until its BuyTank item comes into view.
			g.Do("down 850 400", "move 850 300", "wait 1", "up 850 300");
			Assert.True(g.Shows("BuyTank"));
		}
	}

	[Fact]
	public void MaintainingABoughtTankNeedsMoney()
	{
		string prefs;
		TankServer.Account me;
		using (Game g = Game.InGarage(port))
		{
			prefs = g.prefs;
			me = server.Find(GameServer.i.myPlyData.name);
			buyMediumTank(g);
			g.Do("click BeginPlay", "click Medium Tank", "click ToUse", "wait 0.5");
		}
		// Lowered between the sessions, so the next quick game cannot pay to maintain the Medium
		// Tank in use.
		me.money = 3;
		using (Game g = Game.InGarage(port, prefs))
		{
			g.Do("click QuickGame", "click OK");
			Assert.True(g.WaitFor("Not enough money to maintain."));
			// The refusal keeps the player in MainMenu and takes no money: the server still holds
			// 3.
			Assert.Equal("MainMenu", Application.loadedLevelName);
			Assert.Equal(3, me.money);
		}
	}

	[Fact]
	public void TheSkinPageEquipsASkinThatABoughtTankWears()
	{
		using (Game g = Game.InGarage(port))
		{
			TankServer.Account me = server.Find(GameServer.i.myPlyData.name);
			g.Do("click Shop");
			Assert.True(g.WaitFor("Desert Skin"));
			g.Do("click Desert Skin", "click Buy");
			Assert.True(g.WaitFor("Bought."));
			// SikinArua opens the skin page, where choosing Desert Skin makes 2002 the account's
			// skin.
			g.Do("click Back", "click BeginPlay", "click SikinArua", "click Desert Skin", "wait 0.5");
			Assert.Equal(2002, me.skin);
			g.Do("click Back");
			Assert.True(g.Shows("QuickGame"));
			buyMediumTank(g);
			g.Do("click BeginPlay", "click Medium Tank", "click ToUse", "wait 0.5");
			Assert.Equal(1001, me.mesh);
			Assert.NotNull(GameObject.Find("TankBody"));
			// the server takes back the tank and the skin in use: the first ones are used again
			me.slots.RemoveAll(s => s.tmpl == 1001 || s.tmpl == 2002);
			// The client fetches its items again, and after the wait the server has marked the
			// first tank (1000) and the first skin (2000) as used.
			GameServer.i.requestMyItems();
			g.Do("wait 1");
			Assert.Contains(me.slots, s => s.tmpl == 1000 && s.used);
			Assert.Contains(me.slots, s => s.tmpl == 2000 && s.used);
		}
	}
}

public class MoreMenuJobTests : WithServer
{

	[Fact]
	public void TheDailyPrizeIsTakenOnceADayWithItsItem()
	{
		string prefs;
		TankServer.Account me;
		using (Game g = new Game(port))
		{
			prefs = g.prefs;
			Assert.True(g.WaitFor("BeginPlay"));
			g.Do("click BeginPlay");
			Assert.True(g.WaitFor("GetPrize"));
			Assert.True(g.Shows("Today"));
			// The first prize raises signedDays to 1 and adds 100 to the starting 5000, giving
			// 5100 on both sides.
			g.Do("click GetPrize", "wait 0.5");
			Assert.Equal(1, GameServer.i.myPlyData.signedDays);
			me = server.Find(GameServer.i.myPlyData.name);
			Assert.Equal(5100, me.money);
			Assert.Equal(5100, GameServer.i.myPlyData.money);
		}
		// the next day is the seventh, whose prize is a tank
		me.signedOn = System.DateTime.Today.AddDays(-1);
		// With the last sign-in set to yesterday and six days signed, the next claim counts as the
		// seventh day.
		me.signedDays = 6;
		using (Game g = new Game(port, prefs))
		{
			Assert.True(g.WaitFor("BeginPlay"));
			g.Do("click BeginPlay");
			Assert.True(g.WaitFor("GetPrize"));
			g.Do("click GetPrize", "wait 0.5");
			Assert.Equal(7, GameServer.i.myPlyData.signedDays);
			Assert.Contains(GameServer.i.slots.Cast<Slot>(), s => s.tmpl == 1001);
		}
	}

	[Fact]
	public void ResearchBuysAPartUntilTheMoneyIsShort()
	{
		using (Game g = Game.InGarage(port))
		{
			TankServer.Account me = server.Find(GameServer.i.myPlyData.name);
			g.Do("click Resourch");
			Assert.True(g.WaitFor("Armor 1 500"));
			// Every drawn Armor label has to start inside the screen's width.
			Assert.All(Host.drawn.Where(c => c.text.StartsWith("Armor ")), c => Assert.InRange(c.rect.x, 0, Screen.width - 1));
			g.Do("click Armor 1 500", "click Buy");
			Assert.True(g.WaitFor("Bought."));
			// The 500 part costs 5000 - 500 = 4500, and its level is shown on the client's tank
			// template as 1.
			Assert.Equal(11, me.parts[0]);
			Assert.Equal(4500, GameServer.i.myPlyData.money);
			Assert.Equal(1, GameServer.i.myPlyData.tmpl.mCmptAura[0].level);

			// Only the server's money is lowered, so the server refuses the second level and
			// parts[0] stays at 11.
			me.money = 10;
			g.Do("click Armor 2 1000", "click Buy");
			Assert.True(g.WaitFor("Not enough money."));
			Assert.Equal(11, me.parts[0]);
		}
	}

	[Fact]
	public void TopTenListsKillsAndRanks()
	{
		using (Game g = Game.InGarage(port))
		{
			// The kills are set on the server before the list is opened, so this user tops it with
			// 5.
			server.Find(GameServer.i.myPlyData.name).kills = 5;
			g.Do("click UserAccount", "click Kills");
			Assert.True(g.WaitFor(GameServer.i.myPlyData.name));
			Assert.True(g.Shows("KillsNumber"));
			Assert.Equal(10, GameServer.i.topKills.Count);
			Assert.Equal(GameServer.i.myPlyData.name, ((Top10Item)GameServer.i.topKills[0]).name);
			Assert.Equal(5, ((Top10Item)GameServer.i.topKills[0]).kills);
			g.Do("click Ranks");
			Assert.True(g.Shows("Rank 1"));
			Assert.Equal(10, GameServer.i.topRanks.Count);
		}
	}

	[Fact]
	public void TheMessageBoardSendsOnlyAMessage()
	{
		using (Game g = new Game(port))
		{
			Assert.True(g.WaitFor("BeginPlay"));
			// OK with an empty field sends nothing and shows no confirmation.
			g.Do("click CustomService", "click MessageBoard", "click OK");
			Assert.False(g.Shows("Message sent."));
			g.Field(0, "Nice game");
			g.Do("click OK");
			Assert.True(g.Shows("Message sent."));
			// The board holds exactly one entry, the player's name and the text joined by a colon.
			Assert.Equal(new[] { GameServer.i.myPlyData.name + ": Nice game" }, server.board);
			g.Do("click Back");
			Assert.True(g.Shows("BeginPlay"));
		}
	}

	[Fact]
	public void OptionsAboutHelpAndExit()
	{
		string prefs;
		using (Game g = new Game(port))
		{
			prefs = g.prefs;
			Assert.True(g.WaitFor("BeginPlay"));
			g.Do("click DisplayOptions", "click Option");
			Assert.True(g.Shows("ShowTeammateName"));
			Host.Control slider = Host.drawn.Find(c => c.kind == "Slider");
			// A click a quarter of the way along the slider sets the volume to between 0.2 and
			// 0.3.
			g.Do("click " + (slider.rect.x + slider.rect.width / 4) + " " + (slider.rect.y + 2));
			Assert.InRange(AudioListener.volume, 0.2f, 0.3f);
			Host.Control toggle = Host.drawn.Find(c => c.kind.StartsWith("Toggle"));
			// A click near the toggle's top-left corner clears it, and it is then drawn with the
			// kind Toggle[ ].
			g.Do("click " + (toggle.rect.x + 2) + " " + (toggle.rect.y + 2));
			Assert.Contains(Host.drawn, c => c.kind == "Toggle[ ]");
			g.Do("click X");
			Assert.True(g.Shows("BeginPlay"));
			// the options are kept
			g.Do("click DisplayOptions", "click Option");
			Assert.Contains(Host.drawn, c => c.kind == "Toggle[ ]");
			Assert.InRange(AudioListener.volume, 0.2f, 0.3f);
			g.Do("click X");

			g.Do("click CustomService");
			Assert.Contains(Host.drawn, c => c.text.StartsWith("Tank Strike\nAn online tank battle game.") && c.text.Contains("Version: tank1.0.9"));
			g.Do("click Help");
			Assert.Contains(Host.drawn, c => c.text.Contains("Drive with the left joystick"));
			g.Do("click Back");
			Assert.True(g.Shows("BeginPlay"));

			g.Do("click Quit");
			Assert.True(Host.quitting);
		}
		// A new Game on the same prefs has to show the toggle still cleared, so the option was
		// saved to the prefs.
		using (Game g = new Game(port, prefs))
		{
			Assert.True(g.WaitFor("BeginPlay"));
			g.Do("click DisplayOptions", "click Option");
			Assert.Contains(Host.drawn, c => c.kind == "Toggle[ ]");
		}
	}

	[Fact]
	public void ARechargeGoesOutAndIsNeverPaid()
	{
		using (Game g = Game.InGarage(port))
		{
			g.Do("click UserAccount", "click ChongZhi");
			Assert.True(g.WaitFor("VIP"));
			// The order is recorded on the server, but the money stays at 5000 and the VIP level
			// stays at 0.
			g.Do("click VIP", "click Buy", "wait 1");
			TankServer.Account me = server.Find(GameServer.i.myPlyData.name);
			Assert.Single(me.orders);
			Assert.Equal(5000, me.money);
			Assert.Equal(0, me.vip);
			Assert.True(g.Shows("5000"));
		}
	}

	[Fact]
	public void EnoughExperiencePromotesAndADriverIsChosen()
	{
		string prefs;
		TankServer.Account me;
		using (Game g = Game.InGarage(port))
		{
			prefs = g.prefs;
			me = server.Find(GameServer.i.myPlyData.name);
		}
		// Set between sessions, so the next login promotes to level 2 with 50 of the 150 left
		// over.
		me.exp = 150;
		using (Game g = Game.InGarage(port, prefs))
		{
			g.Do("wait 0.5");
			Assert.Equal(2, me.level);
			Assert.Equal(2, GameServer.i.myPlyData.level);
			Assert.Equal(50, GameServer.i.myPlyData.exp);

			g.Do("click level0");
			// FindLast takes the last drawn button labelled level0, not the first one that was
			// clicked to open the choice.
			Host.Control driver = Host.drawn.FindLast(c => c.kind == "Button" && c.text == "level0");
			g.Do("click " + (driver.rect.x + 2) + " " + (driver.rect.y + 2), "wait 0.5");
			Assert.Equal(1, me.driver);
		}
	}
}
