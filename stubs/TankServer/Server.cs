// A plain stand-in for the game's server, not the server: accounts, rooms, shop, garage and a battle room, kept in
// memory, answering what the client in src/ sends and parses (../shared/protocol.md). Nothing is ever paid here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace TankServer
{
	public class Slot { public int tmpl, num; public float life; public bool used; }

	public class Account
	{
		public int id, money = 5000, gold, kills, level = 1, exp, maxExp = 100, vip, driver, signedDays;
		public string name, pass, mail, country = "us";
		public DateTime signedOn;
		public bool signedToday { get { return signedOn == DateTime.Today; } }
		public List<string> orders = new List<string>();	// recharges and SMS orders, never paid here
		public List<Slot> slots = new List<Slot> { new Slot { tmpl = 1000, num = 1, life = 30, used = true }, new Slot { tmpl = 2000, num = 1, life = 30, used = true } };
		public int[] parts = new int[4];	// level*10 + level in use, for armor, eye, body, radio
		public int mesh { get { return slots.Where(s => s.used && s.tmpl >= 1000 && s.tmpl < 2000).Select(s => s.tmpl).DefaultIfEmpty(1000).First(); } }
		public int skin { get { return slots.Where(s => s.used && s.tmpl >= 2000 && s.tmpl < 3000).Select(s => s.tmpl).DefaultIfEmpty(2000).First(); } }
	}

	public class Room
	{
		public int id, mode, map, maxNum, timeLimit = 300, scoreLimit = 20;
		public Dictionary<int, int> score = new Dictionary<int, int>();	// the round's kills of each side: a team, or a player in a free for all
		public List<Client> players = new List<Client>();
		public List<Box> boxes = new List<Box>();
		public List<Box> mines = new List<Box>();
		public DateTime started;
		public bool dropped;
	}

	public class Box { public int id, aura, owner, team; public float x, z; }

	public class ShopItem { public int id, tmpl, num, money, level; public float day; }

	public class Client
	{
		public TcpClient tcp;
		public Account acct;
		public Room room;
		public int team;
		public float health, x, z;
		public bool inScene;
		public DateTime respawnAt = DateTime.MaxValue;
		public object sendLock = new object();
		public void Send(Reply r)
		{
			byte[] b = r.Bytes();
			try { lock (sendLock) tcp.GetStream().Write(b, 0, b.Length); } catch (Exception) { }
		}
	}

	public class Server
	{
		public const string Version = "tank1.0.9";
		readonly object sync = new object();
		readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
		readonly List<Client> clients = new List<Client>();
		public readonly List<string> board = new List<string>();
		readonly List<(Client who, int aura, DateTime end)> auras = new List<(Client, int, DateTime)>();
		static readonly int[] boxAuras = { 1, 2, 3, 8, 11, 12 };	// GameAura.Type: restore, power, invincible, speed, three shots, stealth
		int nextBox = 1;

		// the accounts that the client's NetTester logs in with
		public Server()
		{
			for (int i = 0; i < 18; i++)
				accounts["nettester" + i] = new Account { id = nextId++, name = "nettester" + i, pass = string.Empty };
		}
		int nextId = 1;

		// starting data: rooms (mode 1 team, 2 free for all; map indexes MenuUI.gameScenes), shop, parts, sign-in prizes
		public readonly List<Room> rooms = new List<Room>
		{
			new Room { id = 1, mode = 1, map = 0, maxNum = 8 }, new Room { id = 2, mode = 2, map = 1, maxNum = 8 },
			new Room { id = 3, mode = 1, map = 1, maxNum = 8 }, new Room { id = 4, mode = 2, map = 0, maxNum = 1 },
		};
		static readonly ShopItem[] shop =
		{
			new ShopItem { id = 1, tmpl = 1001, num = 2, day = 30, money = 3000, level = 2 },
			new ShopItem { id = 2, tmpl = 1002, num = 3, day = 30, money = 8000, level = 3 },
			new ShopItem { id = 3, tmpl = 2002, num = 1, day = 30, money = 1000, level = 1 },
			new ShopItem { id = 4, tmpl = 3014, num = 5, day = 0, money = 200, level = 1 },
			new ShopItem { id = 5, tmpl = 3015, num = 5, day = 0, money = 300, level = 1 },
			new ShopItem { id = 6, tmpl = 3016, num = 5, day = 0, money = 400, level = 1 },
			new ShopItem { id = 7, tmpl = 3201, num = 1, day = 30, money = 500, level = 1 },
			new ShopItem { id = 8, tmpl = 3100, num = 1, day = 30, money = 0, level = 1 },
			new ShopItem { id = 9, tmpl = 3003, num = 1, day = 0, money = 0, level = 1 },
		};
		const string tankLevelRmb = "1,2;2,4;3,6;";
		// a sign-in day's items besides its money: a tank every 7th day, a driver every 5th
		static int[] Prize(int day) { return new[] { day % 7 == 0 ? 1001 : 0, day % 5 == 0 ? 3201 : 0 }; }
		static void Give(Account a, int tmpl, int num, float day)
		{
			Slot have = a.slots.FirstOrDefault(s => s.tmpl == tmpl);
			if (have != null) { have.num += num; have.life += day; }
			else a.slots.Add(new Slot { tmpl = tmpl, num = num, life = day > 0 ? day : -1 });
		}
		static int partPrice(int level) { return 500 * level; }
		const int PartLevels = 4;	// as many as ComponentSystem lays out
		public int BagSize = 20;

		public Account Find(string name) { lock (sync) return accounts.TryGetValue(name, out Account a) ? a : null; }

		// Listens on 127.0.0.1 (port 0: any free one) and serves in the background; returns the port.
		public int Start(int port)
		{
			TcpListener l = new TcpListener(IPAddress.Loopback, port);
			l.Start();
			new Thread(Tick) { IsBackground = true }.Start();
			new Thread(() =>
			{
				while (true)
				{
					Client c = new Client { tcp = l.AcceptTcpClient() };
					lock (sync) clients.Add(c);
					new Thread(() => Serve(c)) { IsBackground = true }.Start();
				}
			}) { IsBackground = true }.Start();
			return ((IPEndPoint)l.LocalEndpoint).Port;
		}

		void Serve(Client c)
		{
			try
			{
				NetworkStream s = c.tcp.GetStream();
				byte[] len = new byte[4];
				while (true)
				{
					s.ReadExactly(len, 0, 4);
					int n = BitConverter.ToInt32(len, 0);
					if (n < 8 || n > 10240) { Console.Error.WriteLine("TankServer: bad frame length " + n); break; }
					byte[] frame = new byte[n];
					s.ReadExactly(frame, 0, n - 4);
					Reader r = new Reader(frame, 0);
					lock (sync) Handle(c, r.I32(), r, frame);
				}
			}
			catch (System.IO.IOException) { }
			catch (Exception e) { Console.Error.WriteLine("TankServer: " + e); }
			lock (sync) { Leave(c); clients.Remove(c); }
			c.tcp.Close();
		}

		static Reply Login(Account a, int online, int roomCount)
		{
			return new Reply(4610).I32(a.id).U(a.name).A(a.country).I32(roomCount).I32(online).B(a.mail != null && a.mail.Length > 0)
				.I32(a.money).I32(a.kills).U16(a.level).I32(a.exp).I32(a.maxExp).B(false).U16(a.vip);
		}

		static float[] Stats(Account a)
		{
			int m = a.mesh % 100;
			float hp = 100 + 50 * m, dmg = 30 + 10 * m, armor = 5 + 5 * m, speed = 4 - 0.5f * m;
			armor += 5 * (a.parts[0] % 10);
			dmg += 5 * (a.parts[1] % 10);
			hp += 20 * (a.parts[2] % 10);
			speed += 0.2f * (a.parts[3] % 10) + (a.driver > 0 ? 0.5f : 0f);
			return new[] { hp, dmg, armor, speed };
		}

		static Reply Items(Account a)
		{
			float[] st = Stats(a);
			Reply r = new Reply(4629).I32(a.exp).U16(a.slots.Count);
			foreach (Slot s in a.slots) r.I32(s.tmpl).I32(s.num).F(s.life).B(s.used);
			string levels = string.Join(";", Enumerable.Range(0, 6).Select(i => a.slots.Where(s => s.tmpl >= 1000 && s.tmpl < 2000 && (s.tmpl / 100) % 10 == i).Select(s => s.tmpl % 100 + 1).DefaultIfEmpty(0).Max()));
			string drivers = string.Concat(Enumerable.Range(1, a.level).Select(l => l + ";"));	// the ranks whose driver may be chosen
			return r.F(st[0]).F(st[1]).F(st[2]).F(st[3]).U16(a.vip).I32(0).A(levels).U16(a.driver).U16(0).F(4f).U16(a.mesh % 100 + 1).I32(300).A(drivers).I32(0);
		}

		// auto 0 replaces the client's list; auto 1 adds to it and shows the room page
		Reply RoomList(int auto)
		{
			Reply r = new Reply(4628).I32(auto == 0 ? rooms.Count : 0).I32(auto);
			if (auto == 0) foreach (Room rm in rooms) r.U16(rm.id).U16(rm.players.Count).U16(rm.maxNum).U16(rm.mode).U16(rm.map);
			return r;
		}

		void Handle(Client c, int cmd, Reader r, byte[] frame)
		{
			Account a = c.acct;
			switch (cmd)
			{
			case 4097: c.Send(new Reply(4609).Raw(frame.Skip(4).Take(8).ToArray())); return;
			case 4098:
			{
				string ver = r.A(), name = r.U(), pass = r.A(), mail = r.A();
				if (ver != Version) { c.Send(new Reply(4610, 2)); return; }
				if (name.Length == 0) name = "Tank" + nextId;
				if (accounts.ContainsKey(name)) { c.Send(new Reply(4610, 8)); return; }
				if (mail.Length > 0 && accounts.Values.Any(x => x.mail == mail)) { c.Send(new Reply(4610, 9)); return; }
				a = accounts[name] = new Account { id = nextId++, name = name, pass = pass, mail = mail };
				LoggedIn(c, a);
				return;
			}
			case 4099:
			{
				string ver = r.A(), name = r.U(), pass = r.A();
				if (ver != Version) { c.Send(new Reply(4610, 2)); return; }
				if (!accounts.TryGetValue(name, out Account found)) { c.Send(new Reply(4610, 11)); return; }
				if (found.pass != pass) { c.Send(new Reply(4610, 10)); return; }
				LoggedIn(c, found);
				return;
			}
			case 4125:
			{
				string name = r.U(), mail = r.U();
				bool known = accounts.Values.Any(x => x.name == name || (x.mail == mail && mail.Length > 0));
				c.Send(new Reply(4636, known ? 0 : 18));
				return;
			}
			}
			if (a == null) return;
			switch (cmd)
			{
			case 4100: Leave(c); c.acct = null; return;
			case 4102: { r.I32(); int id = r.I32(); Join(c, rooms.FirstOrDefault(x => x.id == id)); return; }
			case 4103: Join(c, rooms.FirstOrDefault(x => x.players.Count < x.maxNum)); return;
			case 4137: Join(c, rooms.FirstOrDefault(x => x.mode == 1 && x.players.Count < x.maxNum)); return;
			case 4138: Join(c, rooms.FirstOrDefault(x => x.mode == 2 && x.players.Count < x.maxNum)); return;
			case 4104: Leave(c); return;
			case 4114:
			{
				r.I32();
				int on = r.I32(), off = r.I32();
				foreach (Slot s in a.slots) { if (s.tmpl == off) s.used = false; if (s.tmpl == on) s.used = true; }
				c.Send(Items(a));
				return;
			}
			case 4118: c.Send(Info(a)); return;
			case 4119: c.Send(RoomList(0)); c.Send(RoomList(1)); return;
			case 4120: c.Send(Items(a)); return;
			case 4121:
			{
				Reply rep = new Reply(4632).I32(shop.Length);
				foreach (ShopItem it in shop) rep.I32(it.id).I32(it.tmpl).I32(it.num).F(it.day).I32(it.money).I32(it.level);
				c.Send(rep.A(tankLevelRmb));
				return;
			}
			case 4122:
			{
				r.I32();
				int id = r.I32();
				ShopItem it = shop.FirstOrDefault(x => x.id == id);
				if (it == null) { c.Send(new Reply(4633, 18)); return; }
				// items sold for real money (price 0 here) are never paid through this stand-in
				if (it.money <= 0 || a.money < it.money) { c.Send(new Reply(4633, 14)); return; }
				Slot have = a.slots.FirstOrDefault(s => s.tmpl == it.tmpl);
				if (have == null && a.slots.Count >= BagSize) { c.Send(new Reply(4633, 16)); return; }
				a.money -= it.money;
				Give(a, it.tmpl, it.num, it.day);
				c.Send(new Reply(4633).I32(a.money).I32(a.gold));
				c.Send(Items(a));
				return;
			}
			case 4123:
			{
				r.I32();
				int tmpl = r.I32();
				Slot s = a.slots.FirstOrDefault(x => x.tmpl == tmpl && !x.used);
				if (s == null) { c.Send(new Reply(4634, 18)); return; }
				a.slots.Remove(s);
				c.Send(new Reply(4634));
				c.Send(Items(a));
				return;
			}
			case 4124: c.Send(new Reply(4637, 18).I32(a.money).B(false)); return;
			case 4127:
			{
				var top = accounts.Values.OrderByDescending(x => x.kills).Take(10).ToList();
				Reply rep = new Reply(4638).I32(top.Count);
				foreach (Account x in top) rep.U(x.name).A(x.country).I32(x.kills).I32(x.level);
				top = accounts.Values.OrderByDescending(x => x.level).ThenByDescending(x => x.exp).Take(10).ToList();
				rep.I32(top.Count);
				foreach (Account x in top) rep.U(x.name).A(x.country).I32(x.kills).I32(x.level);
				c.Send(rep);
				return;
			}
			case 4128:
				if (a.exp >= a.maxExp) { a.exp -= a.maxExp; a.level++; a.maxExp = 100 * a.level; }
				c.Send(new Reply(4639).U16(a.level).I32(a.exp).I32(a.maxExp));
				return;
			case 4135: r.I32(); r.I32(); a.orders.Add(r.A()); return;	// an SMS or recharge order: never paid here
			case 4136: r.I32(); a.pass = r.A(); return;
			case 4139: r.I32(); board.Add(a.name + ": " + r.U()); return;
			case 4140:
			{
				r.I32();
				int money = r.I32();
				if (money > 0 && money <= a.money) { a.money -= money; foreach (Slot s in a.slots) if (s.life >= 0) s.life = Math.Max(s.life, 30); }
				c.Send(Items(a));
				c.Send(Info(a));
				return;
			}
			case 4142: r.I32(); a.driver = r.I32(); c.Send(Items(a)); return;
			case 4143:
				if (!a.signedToday)
				{
					a.signedOn = DateTime.Today;
					a.signedDays++;
					a.money += 100 * a.signedDays;
					foreach (int tmpl in Prize(a.signedDays).Where(t => t > 0)) Give(a, tmpl, 1, 30);
				}
				c.Send(new Reply(4653).U16(a.signedToday ? 1 : 0).I32(a.signedDays));
				c.Send(Items(a));
				c.Send(Info(a));
				return;
			case 4144:
			{
				string prizes = string.Concat(Enumerable.Range(1, a.signedDays + 9).Select(d => d + "," + 100 * d + "," + string.Join(",", Prize(d)) + ";"));
				c.Send(new Reply(4654).U16(a.signedToday ? 1 : 0).I32(a.signedDays).A(prizes));
				return;
			}
			case 4145: r.I32(); SendParts(c, r.I32()); return;
			case 4146:
			case 4147:
			{
				r.I32();
				int tank = r.I32(), type = r.U16(), level = r.U16();
				int reply = cmd == 4146 ? 4656 : 4657;
				if (type < 1 || type > 4 || level < 1 || level > PartLevels) { c.Send(new Reply(reply, 22)); return; }
				int have = a.parts[type - 1] / 10;
				if (cmd == 4146)
				{
					if (level != have + 1) { c.Send(new Reply(reply, 22)); return; }
					if (a.money < partPrice(level)) { c.Send(new Reply(reply, 23)); return; }
					a.money -= partPrice(level);
					a.parts[type - 1] = level * 10 + level;
				}
				else
				{
					if (level > have) { c.Send(new Reply(reply, 22)); return; }
					a.parts[type - 1] = have * 10 + level;
				}
				c.Send(new Reply(reply).A((type * 10 + level).ToString()));
				c.Send(Items(a));
				c.Send(Info(a));
				return;
			}
			}
			Battle(c, cmd, r);
		}

		Reply Info(Account a)
		{
			return new Reply(4626).U(a.name).I32(rooms.Count).I32(clients.Count(x => x.acct != null)).B(a.mail != null && a.mail.Length > 0).A(a.country).I32(a.money).I32(a.kills);
		}

		void SendParts(Client c, int tank)
		{
			Account a = c.acct;
			string have = string.Join(",", a.parts);
			string goods = string.Concat(Enumerable.Range(1, 4).SelectMany(t => Enumerable.Range(1, PartLevels).Select(l => (t * 10 + l) + "," + partPrice(l) + "," + (t * 10 + l) + ";")));
			c.Send(new Reply(4655).A(have).A(goods).U16(a.slots.Any(s => s.tmpl == tank) ? 1 : 0));
		}

		void LoggedIn(Client c, Account a)
		{
			foreach (Client other in clients.Where(x => x != c && x.acct == a).ToList()) { Leave(other); other.acct = null; }
			c.acct = a;
			c.Send(Login(a, clients.Count(x => x.acct != null), rooms.Count));
			c.Send(Items(a));
			c.Send(RoomList(0));
		}

		void Join(Client c, Room room)
		{
			if (room == null || room.players.Count >= room.maxNum)
			{
				c.Send(RoomList(0));
				c.Send(new Reply(4612, room == null ? 21 : 20));
				return;
			}
			Leave(c);
			Account a = c.acct;
			c.room = room;
			c.inScene = false;
			c.team = room.mode == 1 ? room.players.Count(p => p.team == 1) <= room.players.Count(p => p.team == 2) ? 1 : 2 : 0;
			float[] st = Stats(a);
			c.health = st[0];
			if (room.players.Count == 0)
			{
				room.started = DateTime.Now;
				room.score.Clear();
				room.boxes.Clear();
				room.mines.Clear();
				room.boxes.Add(new Box { id = nextBox, aura = boxAuras[nextBox++ % boxAuras.Length], x = 0, z = 6 });
			}
			room.players.Add(c);
			c.Send(new Reply(4612).I32(a.id).I32(room.id).U16(c.team).U(a.name).A(a.country).U16(room.mode).U16(room.map)
				.U16(a.mesh).F(c.health).F(st[0]).F(st[2]).F(st[1]).F(st[3]));
		}

		void Leave(Client c)
		{
			Room room = c.room;
			if (room == null || c.acct == null) return;
			room.players.Remove(c);
			c.room = null;
			foreach (Client p in room.players) p.Send(new Reply(4613).I32(c.acct.id));
			// the last one left waits for others: the round is dropped, and starts again when someone enters
			if (room.players.Count == 1)
			{
				room.dropped = true;
				room.players[0].Send(new Reply(4647));
			}
			// a team match two or more players apart: the last player of the bigger team changes sides
			if (room.mode == 1)
			{
				int t1 = room.players.Count(p => p.team == 1), t2 = room.players.Count(p => p.team == 2);
				if (Math.Abs(t1 - t2) >= 2)
				{
					Client moved = room.players.Last(p => p.team == (t1 > t2 ? 1 : 2));
					moved.team = t1 > t2 ? 2 : 1;
					foreach (Client p in room.players) p.Send(new Reply(4648).F(3f));
					foreach (Client p in room.players) p.Send(new Reply(4649).I32(moved.acct.id).I32(moved.team));
				}
			}
		}

		// the battle room: enter scene, relays of what a tank does, the round's end
		void Battle(Client c, int cmd, Reader r)
		{
			Room room = c.room;
			if (room == null) return;
			Account a = c.acct;
			switch (cmd)
			{
			case 4105:
			{
				r.I32();
				int mesh = r.I32(), skin = r.I32();
				// the newcomer's own entry first, then each entry once to each player in the scene
				Enter(c, c);
				foreach (Client p in room.players)
					if (p != c && p.inScene)
					{
						Enter(c, p);
						Enter(p, c);
					}
				c.inScene = true;
				bool restart = room.dropped;
				if (restart) { room.dropped = false; room.started = DateTime.Now; room.score.Clear(); }
				int left = Math.Max(0, room.timeLimit - (int)(DateTime.Now - room.started).TotalSeconds);
				c.Send(new Reply(4652).I32(1).U("Welcome to room " + room.id + "."));
				Reply start = new Reply(4624).I32(0).I32(room.mode).I32(left).I32(room.scoreLimit).I32(0)
					.F(room.mode == 1 ? room.score.GetValueOrDefault(1) : 0).F(room.mode == 1 ? room.score.GetValueOrDefault(2) : 0).I32(room.boxes.Count);
				foreach (Box b in room.boxes) start.I32(b.id).I32(b.aura).I32(0).F(0).F(b.x).F(0).F(b.z);
				start.I32(room.mines.Count);
				foreach (Box m in room.mines) start.I32(m.id).I32(m.owner).I32(m.team).I32(0).F(m.x).F(0).F(m.z);
				foreach (Client p in room.players) if (p == c || restart) p.Send(start);
				return;
			}
			case 4129:
			{
				r.I32();
				int to = r.I32();
				string text = r.U();
				foreach (Client p in room.players)
					if (p != c && (to == 0 || p.acct.id == to || (to == -1 && p.team == c.team)))
						p.Send(new Reply(4640).I32(a.id).I32(to).U(text));
				return;
			}
			case 4111:
			{
				r.I32();
				int money = r.I32();
				if (c.health > 0 || money <= 0 || a.money < money) return;
				a.money -= money;
				c.respawnAt = DateTime.Now;
				foreach (Client p in room.players) p.Send(p == c ? new Reply(4631).I32(a.id).I32(a.money) : new Reply(4631).I32(a.id));
				Respawn(room, c);
				return;
			}
			case 4115:
			{
				r.I32();
				int mesh = r.I32(), skin = r.I32();
				float[] st = Stats(a);
				foreach (Client p in room.players) p.Send(new Reply(4615).I32(a.id).U16(a.mesh).F(c.health).F(st[0]).F(st[2]).F(st[1]).F(st[3]).I32(mesh).I32(skin));
				return;
			}
			case 4116:
			{
				r.I32();
				int tmpl = r.I32();
				Slot s = a.slots.FirstOrDefault(x => x.tmpl == tmpl && x.used && x.num > 0);
				int aura = tmpl == 3014 ? 1 : tmpl == 3015 ? 2 : tmpl == 3016 ? 3 : tmpl == 3017 ? -1 : 0;	// the action bar's items of the shop; 3017 a mine
				if (s == null || aura == 0 || c.health <= 0) return;
				s.num--;
				c.Send(new Reply(4651).I32(tmpl));
				if (aura < 0)
				{
					Box m = new Box { id = nextBox++, owner = a.id, team = c.team, x = c.x, z = c.z };
					room.mines.Add(m);
					foreach (Client p in room.players) p.Send(new Reply(4643).I32(m.id).I32(m.owner).I32(m.team).I32(0).F(m.x).F(0).F(m.z));
					c.Send(Items(a));
					return;
				}
				foreach (Client p in room.players) p.Send(new Reply(4645).I32(a.id).I32(aura).I32(aura == 1 ? 0 : 20));
				if (aura == 1) c.health = Stats(a)[0];
				else auras.Add((c, aura, DateTime.Now.AddSeconds(20)));
				c.Send(Items(a));
				return;
			}
			case 4113:
			{
				r.I32();
				int id = r.I32();
				Box m = room.mines.FirstOrDefault(x => x.id == id);
				if (m == null || m.owner == a.id || c.health <= 0) return;
				room.mines.Remove(m);
				foreach (Client p in room.players) p.Send(new Reply(4644).I32(m.id));
				c.health = Math.Max(0f, c.health - 60f);
				foreach (Client p in room.players) p.Send(PlayerData(c));
				if (c.health <= 0)
				{
					c.respawnAt = DateTime.Now.AddSeconds(3);
					Client owner = room.players.FirstOrDefault(p => p.acct.id == m.owner);
					if (owner != null) Killed(owner, c, 0);
					foreach (Client p in room.players) p.Send(new Reply(4622).B(true).I32(m.owner).I32(0).I32(1).I32(a.id));
					Scored(room);
				}
				return;
			}
			case 4112:
			{
				r.I32();
				int id = r.I32();
				Box b = room.boxes.FirstOrDefault(x => x.id == id);
				if (b == null || c.health <= 0) return;
				room.boxes.Remove(b);
				foreach (Client p in room.players) p.Send(new Reply(4642).I32(b.id).I32(1));
				foreach (Client p in room.players) p.Send(new Reply(4645).I32(a.id).I32(b.aura).I32(b.aura == 1 ? 0 : 20));
				if (b.aura == 1) c.health = Stats(a)[0];
				else auras.Add((c, b.aura, DateTime.Now.AddSeconds(20)));
				return;
			}
			case 4110:
			{
				r.I32();
				int victim = r.I32();
				Client v = room.players.FirstOrDefault(p => p.acct.id == victim);
				if (v == null || v.health <= 0) return;
				// the auras that the server started: Powerful (2) adds to the damage, Invincible (3) to the armour
				float damage = Stats(a)[1] + (Has(c, 2) ? 100f : 0f), armor = Stats(v.acct)[2] + (Has(v, 3) ? 100f : 0f);
				v.health -= Math.Max(0f, damage - armor);
				if (v.health <= 0)
				{
					v.health = 0;
					Killed(c, v, 50);
					v.respawnAt = DateTime.Now.AddSeconds(3);
				}
				foreach (Client p in room.players) p.Send(PlayerData(v));
				foreach (Client p in room.players) p.Send(new Reply(4650).I32(0).I32(a.id).F(v.x).F(0).F(v.z));
				if (v.health <= 0)
				{
					foreach (Client p in room.players) p.Send(new Reply(4622).B(false).I32(a.id).I32(50).I32(1).I32(victim));
					foreach (Client p in room.players) p.Send(PlayerData(c));
					Scored(room);
				}
				return;
			}
			case 4106:
			case 4107:
			case 4108:
			case 4109:
			{
				if (cmd <= 4107)
				{
					// a NetTester's tank moves over the player's own connection, with the tester's id
					Reader pos = new Reader(r.Peek(), 0);
					int id = pos.I32();
					Client mover = room.players.FirstOrDefault(p => p.acct.id == id) ?? c;
					if (cmd == 4106) pos.F();
					mover.x = pos.F(); pos.F(); mover.z = pos.F();
				}
				Reply rep = new Reply(cmd == 4106 ? 4616 : cmd == 4107 ? 4617 : cmd == 4108 ? 4618 : 4619);
				rep.Raw(r.Rest());
				foreach (Client p in room.players) if (p != c) p.Send(rep);
				return;
			}
			}
		}

		bool Has(Client c, int aura) { return auras.Any(x => x.who == c && x.aura == aura); }

		// a kill: the killer's money and experience, and a point for its side unless it killed a teammate
		static void Killed(Client killer, Client victim, int money)
		{
			Account k = killer.acct;
			k.kills++;
			k.money += money;
			k.exp += 50;
			killer.Send(new Reply(4630).I32(k.money).I32(k.exp));
			killer.Send(Items(k));
			Room room = killer.room;
			if (room.mode == 1 && killer.team == victim.team) return;
			int side = room.mode == 1 ? killer.team : k.id;
			room.score[side] = room.score.GetValueOrDefault(side) + 1;
		}

		static void Scored(Room room)
		{
			if (room.score.Values.Any(n => n >= room.scoreLimit)) RoundOver(room);
		}

		// the best side's kills, the next side's, and the winning side (0 on a draw)
		static void RoundOver(Room room)
		{
			var sides = room.score.OrderByDescending(x => x.Value).ToList();
			int best = sides.Count > 0 ? sides[0].Value : 0, next = sides.Count > 1 ? sides[1].Value : 0;
			foreach (Client p in room.players) p.Send(new Reply(4625).I32(best).I32(next).I32(best > next ? sides[0].Key : 0));
			room.started = DateTime.Now;
			room.score.Clear();
		}

		static Reply PlayerData(Client who)
		{
			float[] st = Stats(who.acct);
			return new Reply(4621).I32(who.acct.id).I32(who.acct.mesh).F(who.health).F(st[0]).F(st[2]).F(st[1]).F(st[3]).I32(who.acct.money).I32(who.acct.kills);
		}

		void Enter(Client to, Client who)
		{
			Account a = who.acct;
			float[] st = Stats(a);
			int i = who.room.players.IndexOf(who);
			to.Send(new Reply(4614).I32(a.id).U16(who.room.id).U16(who.team).U(a.name).A(a.country)
				.F(10f * i).F(0).F(0).F(0).F(0).F(0).F(1).I32(a.mesh).I32(a.skin).U16(a.level).U16(a.mesh)
				.F(who.health).F(st[0]).F(st[2]).F(st[1]).F(st[3]).I32(a.mesh).I32(a.skin));
		}

		static void Respawn(Room room, Client p)
		{
			float[] st = Stats(p.acct);
			p.health = st[0];
			p.respawnAt = DateTime.MaxValue;
			int i = room.players.IndexOf(p);
			foreach (Client o in room.players)
				o.Send(new Reply(4623).I32(p.acct.id).I32(p.acct.mesh).F(p.health).F(st[0]).F(st[2]).F(st[1]).F(st[3]).F(10f * i).F(0).F(0).F(0).F(0).F(0).F(1));
		}

		void Tick()
		{
			while (true)
			{
				Thread.Sleep(1000);
				lock (sync)
					foreach (Room room in rooms)
					{
						foreach (Client p in room.players.Where(x => x.respawnAt <= DateTime.Now).ToList()) Respawn(room, p);
						foreach (var au in auras.Where(x => x.end <= DateTime.Now && x.who.room == room).ToList())
						{
							auras.Remove(au);
							foreach (Client p in room.players) p.Send(new Reply(4646).I32(au.who.acct.id).I32(au.aura).I32(0));
						}
						if (room.players.Count > 0 && (DateTime.Now - room.started).TotalSeconds >= room.timeLimit) RoundOver(room);
					}
			}
		}

		public static void Main(string[] args)
		{
			int port = 7000;
			for (int i = 0; i + 1 < args.Length; i += 2) if (args[i] == "--port") port = int.Parse(args[i + 1]);
			Console.WriteLine("TankServer stand-in listening on 127.0.0.1:" + new Server().Start(port));
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
