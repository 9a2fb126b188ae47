/*
 * Holds every tank of one battle in mPlayers by player id and keeps the round's clock and state
 * for GameUI. Messages that name a player id look the tank up there and pass the event on to its
 * GameData, FireCtrl, MoveSimulator or MoveCtrl and to GameUI. Events that name a Transform are
 * settled here when singleGame is set, and startSingleGame builds that practice. Otherwise the
 * main player's shots, aim, mine and box touches, chat and action-bar items go out as Packets
 * through gameServer. Awake must run first, since it hands mPlayers to BotAI.
 */
using UnityEngine;
using System.Collections.Generic;

//the battle's controller, between GameServer's replies and the battle classes
public class GameMaster : MonoBehaviour
{
	/// <summary>
	/// What is kept of each tank in the battle. ts is its instantiated Transform, which can be a
	/// destroyed object by the time it is read, so callers test it with Unity's bool conversion
	/// before use.
	/// </summary>
	public class Player
	{
		public int id;
		public string name = string.Empty;
		public int teamid;
		public string ctry = string.Empty;
		public Transform ts;
		public int meshID = 1000;
		public int grade;
	}

	/// <summary>
	/// Set in Awake and cleared in OnDestroy only while it still points at this object, so
	/// destroying an older GameMaster does not unset a newer one.
	/// </summary>
	public static GameMaster Instance;

	public GameServer gameServer;
	/// <summary>
	/// True for a practice against bots. Start builds it without the server, missile hits and box
	/// pickups are applied here, and no shot, aim, mine, box or action-bar packets go out.
	/// </summary>
	public bool singleGame = false;
	/// <summary>
	/// Each level adds one bot and spreads all bots more finely over the waypoints. From level 1
	/// up, bots get aiLevel 2 instead of 1.
	/// </summary>
	public int singleGameHardLevel = 0;
	/// <summary>
	/// 1 means a team match: checkPlayerTeam reports teammates as Friend, the team is a chat
	/// target, and mines of the own team are not reported to the server.
	/// </summary>
	public int winMode = 0;
	/// <summary>
	/// Its children are the spawn waypoints, read by index. There must be at least one, since the
	/// main player of a practice starts at child 0.
	/// </summary>
	public Transform RoadPoint;
	public BonusBox bonusBox;
	public LandMine landMine;

	/// <summary>
	/// Every tank by player id; practice bots get -1, -2 and so on. Awake hands this same
	/// dictionary to BotAI, so replacing it would leave BotAI reading the old one.
	/// </summary>
	protected Dictionary<int, Player> mPlayers = new Dictionary<int, Player>();
	protected Transform mMainPlayer;
	/// <summary>
	/// The tank the camera follows instead of the main player while it is dead. Null means the main
	/// player, and each respawn of the main player clears it.
	/// </summary>
	protected Transform mWatched;
	protected GameUI mGameUI;
	protected bool mStarted = false;
	protected bool mEnded = false;
	protected float mTimeLeft = 0f;
	/// <summary>
	/// Boxes and mines by the id given to them. Removal goes through these maps, so an id not in
	/// them is ignored.
	/// </summary>
	protected Dictionary<int, BonusBox> mBoxes = new Dictionary<int, BonusBox>();
	protected Dictionary<int, LandMine> mMines = new Dictionary<int, LandMine>();

	void Awake()
	{
		Instance = this;
		// BotAI reads this same dictionary, so tanks added later are seen by all bots without
		// further calls.
		BotAI.players = mPlayers;
	}

	void Start()
	{
		// GameUI must sit on the main camera, since every UI call below goes through this
		// reference.
		mGameUI = Camera.main.GetComponent<GameUI>();
		if (!singleGame)
			gameServer.enterScene(gameServer.myPlyData.id);
		else
			Invoke("startSingleGame", 0.1f);
	}

	void Update()
	{
		// Nothing is counted before gameStarted, after onGameOver, or while gameDrop has cleared
		// mStarted.
		if (!mStarted || mEnded)
			return;
		mTimeLeft -= Time.deltaTime;
		mGameUI.onGameInfoUpdate(mTimeLeft);
		// Only a practice ends the round on its own clock; online the round ends when onGameOver
		// is called from outside.
		if (singleGame && mTimeLeft <= 0f)
			onGameOver(0, 0, 0);
	}

	/// <summary>
	/// Fixed stats for practice bots. They are also used for the player when the player's template
	/// has no positive maxHealth.
	/// </summary>
	protected PlayerTmpl botTmpl()
	{
		PlayerTmpl pt = new PlayerTmpl();
		pt.health = pt.maxHealth = 100f;
		pt.damage = 30f;
		pt.armor = 5f;
		pt.speed = 4f;
		return pt;
	}

	/// <summary>
	/// Every tank, the player's included, gets a BotAI wired to its GameData, FireCtrl and a new
	/// MoveSimulator, so the prefab must carry the first two and the main camera a StaticPrefabs.
	/// Callers set the remaining flags such as isPlayerCtrled and isMainPlayer afterwards.
	/// </summary>
	protected BotAI addBot(Transform t, int aiLevel)
	{
		BotAI bot = t.gameObject.AddComponent<BotAI>();
		bot.aiLevel = aiLevel;
		bot.isSingleGame = singleGame;
		bot.playerID = t.GetComponent<GameData>().playerID;
		bot.gameData = t.GetComponent<GameData>();
		bot.fireCtrl = t.GetComponent<FireCtrl>();
		bot.moveSimulator = t.gameObject.AddComponent<MoveSimulator>();
		bot.smashMaterial = new Material(Shader.Find("Smash"));
		bot.smash_prefab = bot.smoke_prefab = Camera.main.GetComponent<StaticPrefabs>().explode1;
		return bot;
	}

	//practice against bots: the player and, by the hard level, more and cleverer bots, all run here
	protected void startSingleGame()
	{
		PlayerTmpl pt = gameServer.myPlyData.tmpl;
		if (pt.maxHealth <= 0f)
			pt = botTmpl();
		// The template's health is set to its maxHealth before the tank is made.
		pt.health = pt.maxHealth;
		int n = RoadPoint.childCount;
		createMainPlayer(gameServer.myPlyData.id, 1, gameServer.myPlyData.name, RoadPoint.GetChild(0).position, Quaternion.identity, pt,
			gameServer.myPlyData.tmpl.meshID, gameServer.myPlyData.tmpl.skinID, gameServer.myPlyData.country, gameServer.myPlyData.level);
		// With 12 waypoints and hard level 0, two bots start at children 12/3=4 and 24/3=8; at
		// level 1, three bots start at 3, 6 and 9. The highest index (2+h)*n/(3+h) always stays
		// below n, and the player takes child 0.
		for (int i = 1; i <= 2 + singleGameHardLevel; i++)
		{
			// Bots are team 2 against the player's team 1, with tank 1000 and skin 2000, and are
			// put on the AI layer.
			Transform t = spawn(-i, 2, "Bot" + i, RoadPoint.GetChild(i * n / (3 + singleGameHardLevel)).position, Quaternion.identity, botTmpl(), 1000, 2000, "us", 0);
			t.gameObject.layer = (int)LAYER.AI;
			addBot(t, singleGameHardLevel == 0 ? 1 : 2);
			mGameUI.onPlayerJoined(-i, t.name, 0, 0, 2, "us");
		}
		// This runs after all tanks exist so each name tag sees its team. BotAI then gets the main
		// player, and the round starts as a team match of 300 seconds with a score limit of 20.
		refreshCharNames();
		BotAI.mainPlayer = mMainPlayer;
		gameStarted(1, 300, 20, 0, 0f, 0f);
	}

	/// <summary>
	/// Takes this object's handlers off gameServer's events so they stop calling into it once it is
	/// destroyed; removing a handler that was never added does nothing.
	/// </summary>
	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
		if (gameServer == null)
			return;
		gameServer.onConnectedFailed -= onConnectedFailed;
		gameServer.onDisconnect -= onDisconnect;
		gameServer.onMyItemsChanged -= onMyItemsChanged;
		gameServer.onSvrMsgRec -= onSvrMsgRec;
	}

	public void onConnectedFailed(string msg) { mGameUI.onConnectionLost(); }

	public void onDisconnect(string msg) { mGameUI.onConnectionLost(); }

	public void onMyItemsChanged(string msg) { mGameUI.onMyItemsChanged(); }

	public void onSvrMsgRec(int lvl, string msg) { mGameUI.addMessage(msg); }

	//a tank of the mesh and skin, at the spawn point
	protected Transform spawn(int id, int team, string name, Vector3 pos, Quaternion rot, PlayerTmpl pt, int mesh, int skin, string country, int grade)
	{
		// A mesh and skin pair that DataMgr does not know falls back to tank 1000 with skin 2000.
		// The prefab must carry GameData. The new Player overwrites any entry with the same id;
		// createPlayer checks for one first.
		TankSkin ts = DataMgr.tank(mesh, skin);
		if (ts == null)
			ts = DataMgr.tank(1000, 2000);
		GameObject go = (GameObject)Instantiate(ts.mesh, pos, rot);
		go.name = name;
		GameData gd = go.GetComponent<GameData>();
		gd.playerID = id;
		gd.template = pt;
		Player p = new Player();
		p.id = id;
		p.name = name;
		p.teamid = team;
		p.ctry = country;
		p.ts = go.transform;
		p.meshID = mesh;
		p.grade = grade;
		mPlayers[id] = p;
		return go.transform;
	}

	/// <summary>
	/// The player's own tank goes on the PLAYER layer with a BotAI marked as player-controlled and
	/// main, a MoveCtrl, and the fire cool-down from myPlyData.hdtime. Unlike createPlayer, it does
	/// not check for an existing id.
	/// </summary>
	public void createMainPlayer(int id, int team, string name, Vector3 pos, Quaternion rot, PlayerTmpl pt, int mesh, int skin, string country, int grade)
	{
		mMainPlayer = spawn(id, team, name, pos, rot, pt, mesh, skin, country, grade);
		mMainPlayer.gameObject.layer = (int)LAYER.PLAYER;
		BotAI me = addBot(mMainPlayer, 0);
		me.isPlayerCtrled = true;
		me.isMainPlayer = true;
		me.moveCtrl = mMainPlayer.gameObject.AddComponent<MoveCtrl>();
		mMainPlayer.GetComponent<FireCtrl>().setFireCDTime(gameServer.myPlyData.hdtime);
		mGameUI.setMainPlayer(mMainPlayer);
		mGameUI.onGameInited();
		mGameUI.onMyItemsChanged();
		mGameUI.onUpdateStatue(mMainPlayer);
		mGameUI.onPlayerJoined(id, name, 0, 0, team, country);
	}

	public void createPlayer(int id, int team, string name, Vector3 pos, Quaternion rot, PlayerTmpl pt, int mesh, int skin, string country, int grade)
	{
		// An id already in the battle is ignored, so a repeated join creates no second tank.
		if (mPlayers.ContainsKey(id))
			return;
		Transform t = spawn(id, team, name, pos, rot, pt, mesh, skin, country, grade);
		t.gameObject.layer = (int)LAYER.AI;
		// Other players' tanks get aiLevel 0 and are marked isPlayerCtrled; movePlayer and
		// stopPlayer move them through their MoveSimulator.
		addBot(t, 0).isPlayerCtrled = true;
		mGameUI.onPlayerJoined(id, name, 0, 0, team, country);
		refreshCharNames();
	}

	public void destroyPlayer(int id)
	{
		Player p;
		if (!mPlayers.TryGetValue(id, out p))
			return;
		// The entry is removed from the map before the UI call, and the tank is destroyed only if
		// it still exists.
		mPlayers.Remove(id);
		mGameUI.onPlayerExited(id, p.name, p.ctry);
		if (p.ts)
			Destroy(p.ts.gameObject);
	}

	public void changeAvatar(int id, PlayerTmpl pt)
	{
		Player p = GetPlayer(id);
		if (p == null || !p.ts)
			return;
		// The tank object stays the same: only the stored mesh id changes, and GameData applies
		// the new template.
		p.meshID = pt.meshID;
		p.ts.GetComponent<GameData>().onDataChanged(pt);
	}

	/// <summary>
	/// Null when the id is unknown or its tank has been destroyed; otherwise the tank's component
	/// of type T.
	/// </summary>
	protected T part<T>(int id) where T : class
	{
		Player p;
		if (!mPlayers.TryGetValue(id, out p) || !p.ts)
			return null;
		return p.ts.GetComponent<T>();
	}

	public void movePlayer(int id, Vector3 pos, Quaternion rot, Vector3 dir, float speed, Vector3 target, float turnSpeed)
	{
		MoveSimulator ms = part<MoveSimulator>(id);
		if (ms != null)
			ms.runStart(pos, rot, dir, speed, target, turnSpeed);
	}

	public void stopPlayer(int id, Vector3 pos, Quaternion rot)
	{
		MoveSimulator ms = part<MoveSimulator>(id);
		if (ms != null)
			ms.runStop(pos, rot);
	}

	public void rotateAim(int id, Quaternion rot)
	{
		FireCtrl fc = part<FireCtrl>(id);
		if (fc != null)
			fc.setAimRotation(rot);
	}

	public void shoot(int id, Vector3 hitPos, Quaternion hitRot, Vector3 fromPos, Quaternion fromRot)
	{
		FireCtrl fc = part<FireCtrl>(id);
		if (fc != null)
			fc.simulateFire(fromRot);
	}

	public void updatePlayerData(int id, PlayerTmpl pt, int cash, int kills)
	{
		GameData gd = part<GameData>(id);
		if (gd != null)
			gd.onDataChanged(pt);
		// Cash and kills are stored on myPlyData only for the local player's id; for other
		// players, only the template is applied.
		if (id == gameServer.myPlyData.id)
		{
			gameServer.myPlyData.money = cash;
			gameServer.myPlyData.kills = kills;
		}
	}

	public void onPlayerDead(int murder, int victim, bool bomb)
	{
		// A killer no longer in the battle is shown as the victim killing itself. An unknown
		// victim, or one whose tank is destroyed, ends the call at once.
		Player k = GetPlayer(murder), d = GetPlayer(victim);
		if (d == null || !d.ts)
			return;
		d.ts.GetComponent<GameData>().onPlayerDead();
		d.ts.GetComponent<FireCtrl>().enabled = false;
		// The main player's MoveCtrl gets the death and the control panel opens; any other tank
		// has its MoveSimulator reset.
		if (d.ts == mMainPlayer)
		{
			mMainPlayer.GetComponent<MoveCtrl>().onPlayerDead();
			mGameUI.showCtrlPanel(true);
		}
		else
			d.ts.GetComponent<MoveSimulator>().reset();
		if (k == null)
			k = d;
		// A mine kill passes the killer lookup as it came, without the fallback to the victim.
		if (bomb)
			mGameUI.onPlyKillDeathByLM(GetPlayer(murder), d);
		else
			mGameUI.onPlayerKillDeath(k.id, d.id, k.name, d.name, k.teamid, d.teamid, k.ctry, d.ctry);
	}

	public void onShowKillInfo(int murder, int n, int money)
	{
		Player k = GetPlayer(murder);
		if (k != null)
			mGameUI.onShowKillInfo(k, n, money);
	}

	public void onPlayerRespawn(int id, PlayerTmpl pt, Vector3 pos, Quaternion rot)
	{
		// Position and rotation are set before GameData's respawn and the new template, and firing
		// is enabled again. For the main player, the camera returns to it and the control panel
		// closes.
		Player p = GetPlayer(id);
		if (p == null || !p.ts)
			return;
		p.ts.position = pos;
		p.ts.rotation = rot;
		GameData gd = p.ts.GetComponent<GameData>();
		gd.onPlayerRespawn();
		gd.onDataChanged(pt);
		p.ts.GetComponent<FireCtrl>().enabled = true;
		if (p.ts == mMainPlayer)
		{
			mWatched = null;
			mMainPlayer.GetComponent<MoveCtrl>().onPlayerRespawn();
			mGameUI.showCtrlPanel(false);
		}
	}

	public void gameStarted(int winMode, int timeLimit, int scoreLimit, int treasureNum, float winScore, float nowScore)
	{
		// Resets mEnded, so a new round after onGameOver counts down again; winMode is copied to
		// BotAI's static as well. Score values are cut to ints for the UI.
		this.winMode = winMode;
		BotAI.winMode = winMode;
		mStarted = true;
		mEnded = false;
		mTimeLeft = timeLimit;
		mGameUI.onGameStarted(winMode, (int)winScore, (int)nowScore, scoreLimit, timeLimit);
	}

	//a box of the aura 'auraType', with the id that the server gives it
	public void createBonusBox(int id, int auraType, int team, Vector3 pos, float time)
	{
		// An existing box with the same id is removed first, so a repeated message replaces it. A
		// time above 0 becomes its lifeTime and is passed to createAura as true.
		removeBonusBox(id, false);
		BonusBox box = (BonusBox)Instantiate(bonusBox, pos, Quaternion.identity);
		box.id = id;
		box.auraType = (GameAura.Type)auraType;
		if (time > 0)
			box.lifeTime = time;
		box.createAura(time > 0);
		mBoxes[id] = box;
	}

	//a mine laid by the player 'owner' of the team: it shows to its owner only
	public void createLandMine(int id, int owner, int team, Vector3 pos, int exced)
	{
		// A mine with the same id is replaced; the team is stored in mine.layer.
		removeLandMine(id);
		LandMine mine = (LandMine)Instantiate(landMine, pos, Quaternion.identity);
		mine.id = id;
		mine.owner = owner;
		mine.layer = team;
		mine.isMine = owner == gameServer.myPlyData.id;
		mine.setVisible(mine.isMine);
		mMines[id] = mine;
		Player p = GetPlayer(owner);
		if (p != null)
			mGameUI.onSetLandmine(p);
	}

	public void onGameOver(int rw, int distance, int rmove)
	{
		// Stops Update's countdown and makes later gameDrop calls do nothing.
		mEnded = true;
		mGameUI.onGameOver(string.Empty);
	}

	public void onPlayerBuyRelive(int id)
	{
		if (id == gameServer.myPlyData.id)
			mGameUI.reliveSound.Play();
	}

	//flags: the player it was said to, 0 all, -1 the team
	public void onRecChatMsg(int uid, int flags, string msg)
	{
		// A flags value that matches no player leaves the target name empty; a sender not in the
		// battle drops the message.
		Player from = GetPlayer(uid);
		Player to = GetPlayer(flags);
		if (from == null)
			return;
		mGameUI.receChatMsg(from.name, to != null ? to.name : string.Empty, msg);
	}

	public void removeBonusBox(int id, bool taken)
	{
		BonusBox box;
		// The box object is not destroyed here but plays makeDying, and only if it still exists.
		if (!mBoxes.TryGetValue(id, out box))
			return;
		mBoxes.Remove(id);
		if (box)
			box.makeDying();
	}

	//an aura of 'num' seconds
	public void addAura(int id, int type, int num)
	{
		// Unknown or destroyed tanks are skipped. The type goes into gd.gameAuras before onAura,
		// and delAura takes it out before GameData's own delAura.
		GameData gd = part<GameData>(id);
		if (gd == null)
			return;
		GameAura aura = new GameAura();
		aura.type = (GameAura.Type)type;
		aura.remain = num;
		gd.gameAuras.Add(aura.type);
		gd.onAura(aura);
	}

	public void delAura(int id, int type, int num)
	{
		GameData gd = part<GameData>(id);
		if (gd == null)
			return;
		gd.gameAuras.Remove((GameAura.Type)type);
		gd.delAura((GameAura.Type)type);
	}

	public void removeLandMine(int id)
	{
		LandMine mine;
		// Unlike a box, a mine is destroyed at once.
		if (!mMines.TryGetValue(id, out mine))
			return;
		mMines.Remove(id);
		if (mine)
			Destroy(mine.gameObject);
	}

	//the others left: the round waits for new players
	public void gameDrop()
	{
		// Does nothing once the round has ended. Clearing mStarted stops Update's countdown until
		// gameStarted runs again.
		if (mEnded)
			return;
		mStarted = false;
		mGameUI.onGameDrop();
	}

	public void needTeamBalance(float time) { mGameUI.onNeedTeamBalance(time); }

	public void changeGroup(int id, int team)
	{
		Player p = GetPlayer(id);
		if (p == null)
			return;
		// Only the stored team changes; the UI is told with the player's id and name.
		p.teamid = team;
		mGameUI.onTeamBalanced(id, p.name);
	}

	public void misileExplode(int tmpl, int id, Vector3 pos)
	{
		Instantiate(Camera.main.GetComponent<StaticPrefabs>().explode2, pos, Quaternion.identity);
	}

	public void usedActBar(int tmpl) { mGameUI.actionBarCD(tmpl); }

	//the application paused: the tanks that run here stop with it
	public void networkPaused(bool b)
	{
		// Destroyed tanks and tanks without a BotAI are skipped.
		foreach (Player p in mPlayers.Values)
			if (p.ts && p.ts.GetComponent<BotAI>() != null)
				p.ts.GetComponent<BotAI>().onPaused(b);
	}

	public Transform getMainPlayer() { return mMainPlayer; }

	public PlayerTeam checkPlayerTeam(Transform t)
	{
		// Friend only in a team match, for a registered tank whose team equals the main player's,
		// found through the main player's GameData id. Any other Transform, registered or not, is
		// Enemy.
		if (t == mMainPlayer)
			return PlayerTeam.Self;
		foreach (Player p in mPlayers.Values)
		{
			if (p.ts != t)
				continue;
			Player me;
			if (winMode == 1 && mMainPlayer && mPlayers.TryGetValue(mMainPlayer.GetComponent<GameData>().playerID, out me) && me.teamid == p.teamid)
				return PlayerTeam.Friend;
		}
		return PlayerTeam.Enemy;
	}

	public Player GetPlayer(int id)
	{
		Player p;
		mPlayers.TryGetValue(id, out p);
		return p;
	}

	public bool isGameStarted() { return mStarted; }

	public bool isGameEnded() { return mEnded; }

	/// <summary>
	/// Packets go out only for this case: online, and for the main player's tank.
	/// </summary>
	public bool needNetWork(Transform t) { return !singleGame && t == mMainPlayer; }

	//a shot: fired here, and told to the others
	public void onFire(Vector3 target, Transform shooter, Quaternion aim)
	{
		// The shot is fired locally in every mode before the packet. The packet writes id, shooter
		// position, aim, target and aim again in that order, and the receiving side must read them
		// in the same order.
		shooter.GetComponent<FireCtrl>().fire();
		if (!needNetWork(shooter))
			return;
		Packet pkt = new Packet();
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_ONE_SHOOT);
		pkt.writeInt32(gameServer.myPlyData.id);
		pkt.writeVector3(shooter.position.x, shooter.position.y, shooter.position.z);
		pkt.writeVector4(aim.x, aim.y, aim.z, aim.w);
		pkt.writeVector3(target.x, target.y, target.z);
		pkt.writeVector4(aim.x, aim.y, aim.z, aim.w);
		gameServer.sentPacket(pkt);
	}

	public void rpcAimRotation(Transform t, Quaternion aim)
	{
		if (!needNetWork(t))
			return;
		Packet pkt = new Packet();
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_AIM_ROT);
		pkt.writeInt32(gameServer.myPlyData.id);
		pkt.writeVector4(aim.x, aim.y, aim.z, aim.w);
		gameServer.sentPacket(pkt);
	}

	//a missile of this player's that hit a tank: the server applies the damage (online), or the tank takes it here
	public void onMissileBoom(Missile m)
	{
		// Tanks are checked in mPlayers order, stopping at the first living one other than the
		// shooter whose bounds come within 1 unit of the missile: a closest point 0.8 away gives
		// 0.64 and hits, while 1.2 away gives 1.44 and is skipped. So a missile affects at most
		// one tank. Online, a missile without isMine stops the search without any effect.
		foreach (Player p in mPlayers.Values)
		{
			if (!p.ts || p.ts == m.creater || p.ts.GetComponent<GameData>().dead)
				continue;
			Collider c = p.ts.collider;
			Vector3 near = c != null ? p.ts.rigidbody.ClosestPointOnBounds(m.transform.position) : p.ts.position;
			if ((near - m.transform.position).sqrMagnitude > 1f)
				continue;
			if (singleGame)
				p.ts.GetComponent<GameData>().onDamaged(m.creater, m.damage);
			else if (m.isMine)
			{
				Packet pkt = new Packet();
				pkt.writeInt32((int)NetCode.CMD_SEND.USER_BOMB_EXPLODE);
				pkt.writeInt32(gameServer.myPlyData.id);
				pkt.writeInt32(p.id);
				gameServer.sentPacket(pkt);
			}
			return;
		}
	}

	protected Player playerOf(Transform t)
	{
		foreach (Player p in mPlayers.Values)
			if (p.ts == t)
				return p;
		return null;
	}

	//a tank destroyed in a practice
	public void onPlayerDead(Transform killer, Transform victim)
	{
		// An unregistered victim ends the call, and an unregistered killer is shown as the victim
		// itself. BotAI.onDead gets the killer's Transform as given.
		Player d = playerOf(victim), k = playerOf(killer);
		if (d == null)
			return;
		if (k == null)
			k = d;
		victim.GetComponent<BotAI>().onDead(killer);
		if (victim == mMainPlayer)
			mGameUI.showCtrlPanel(true);
		mGameUI.onPlayerKillDeath(k.id, d.id, k.name, d.name, k.teamid, d.teamid, k.ctry, d.ctry);
	}

	//back after BotAI's respawn time, at a waypoint, with full health
	public void onPlayerRespawn(Transform t)
	{
		GameData gd = t.GetComponent<GameData>();
		// Random.Range with ints excludes the upper bound, so any waypoint can be chosen, child 0
		// included. Health is refilled on the template and then pushed through onDataChanged.
		t.position = RoadPoint.GetChild(Random.Range(0, RoadPoint.childCount)).position;
		t.GetComponent<BotAI>().onRespawn();
		gd.template.health = gd.template.maxHealth;
		gd.onDataChanged(gd.template);
		if (t == mMainPlayer)
		{
			mWatched = null;
			mGameUI.showCtrlPanel(false);
		}
	}

	//the main player's ghost watches its killer
	public void onPlayerGhost(Transform t, Transform killer)
	{
		// With no killer, or a self-kill, mWatched stays as it was.
		if (t == mMainPlayer && killer && killer != t)
			mWatched = killer;
	}

	public void onPlayerStatsChanged(Transform t)
	{
		if (t == mMainPlayer)
			mGameUI.onUpdateStatue(t);
	}

	//the main player drove onto a mine of another's: the server applies it
	public void onLandMineUsed(Transform user, Transform mine, int owner, int layer)
	{
		// Skipped in practice, for tanks other than the main player, on the player's own mines and
		// while dead; in a team match, mines of the own team are skipped too. The packet names the
		// mine by its LandMine id.
		if (singleGame || user != mMainPlayer || owner == gameServer.myPlyData.id || user.GetComponent<GameData>().dead)
			return;
		if (winMode == 1 && layer == gameServer.myPlyData.team)
			return;
		Packet pkt = new Packet();
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_COLLIDE_LANDMINE);
		pkt.writeInt32(gameServer.myPlyData.id);
		pkt.writeInt32(mine.GetComponent<LandMine>().id);
		gameServer.sentPacket(pkt);
	}

	//a tank drove into a box: the server hands out the main player's aura (online), or the tank takes it here
	public void onBonusBoxUsed(Transform user, Transform box, GameAura aura)
	{
		BonusBox bb = box.GetComponent<BonusBox>();
		// A box already gone from mBoxes is ignored, so touching it twice counts once. Online,
		// only the main player reports, and the box stays until removeBonusBox is called.
		if (!mBoxes.ContainsKey(bb.id))
			return;
		if (singleGame)
		{
			user.GetComponent<GameData>().onAura(aura);
			removeBonusBox(bb.id, true);
		}
		else if (user == mMainPlayer)
		{
			Packet pkt = new Packet();
			pkt.writeInt32((int)NetCode.CMD_SEND.USER_USE_BONUSBOX);
			pkt.writeInt32(gameServer.myPlyData.id);
			pkt.writeInt32(bb.id);
			gameServer.sentPacket(pkt);
		}
	}

	//each tank's name tag, as the teammate-name option has it
	public void refreshCharNames()
	{
		foreach (Player p in mPlayers.Values)
			if (p.ts)
				p.ts.GetComponent<GameData>().showCharName(p.name, p.teamid, winMode, p.grade);
	}

	//an item of the action bar used: the server takes it and starts its aura
	public void onActionBarClicked(int tmpl)
	{
		if (singleGame)
			return;
		Packet pkt = new Packet();
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_USE_ACTBAR);
		pkt.writeInt32(gameServer.myPlyData.id);
		pkt.writeInt32(tmpl);
		gameServer.sentPacket(pkt);
	}

	//leave the battle for the menus
	public void returnRoomList()
	{
		// exitRoom runs only online; gameServer.mode is set before the menu scene loads.
		if (!singleGame)
			gameServer.exitRoom();
		gameServer.mode = 1;
		Application.LoadLevel("MainMenu");
	}

	//the tank that the camera follows: the main player's, or while it is dead another living one
	public Transform getWatchedPlayer() { return mWatched ? mWatched : mMainPlayer; }

	//the previous (false) or next (true) living tank
	public void toggleWatchedPlayer(bool b)
	{
		// The list follows mPlayers order. With alive tanks A, B and C and B watched (index 1),
		// next gives (1+1+3)%3 = 2, which is C; previous from A gives (0-1+3)%3 = 2, also C. When
		// the watched tank is not alive, i is -1 for next or Count for previous, so the first or
		// last tank is chosen. With no tank alive, mWatched stays unchanged.
		List<Transform> alive = new List<Transform>();
		foreach (Player p in mPlayers.Values)
			if (p.ts && !p.ts.GetComponent<GameData>().dead)
				alive.Add(p.ts);
		if (alive.Count == 0)
			return;
		int i = alive.IndexOf(getWatchedPlayer());
		if (i < 0)
			i = b ? -1 : alive.Count;
		mWatched = alive[(i + (b ? 1 : -1) + alive.Count) % alive.Count];
	}

	public void sendChatMessage(ChatTarget ct, string msg)
	{
		// A positive target id must still be in the battle, or the UI reports the missing target;
		// 0 and negative ids skip this check. The message is shown locally with an empty sender
		// before it is sent.
		if (ct.id > 0 && GetPlayer(ct.id) == null)
		{
			mGameUI.onChatTarMiss(ct);
			return;
		}
		mGameUI.receChatMsg(string.Empty, ct.id != 0 ? ct.name : string.Empty, msg);
		Packet pkt = new Packet();
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_CHAT_MSG);
		pkt.writeInt32(gameServer.myPlyData.id);
		pkt.writeInt32(ct.id);
		pkt.writeUTF8String(msg);
		gameServer.sentPacket(pkt);
	}

	//all, the team (in a team match), then each other player in turn
	public void nextChatTarget(ref ChatTarget ct)
	{
		// In a team match with other players 5 and 7, the list is 0, -1, 5, 7, and from 7 the
		// index 3 wraps to 0 (all). A current id not in the list gives LastIndexOf -1, so index 0,
		// which is all. -1 takes the localised Team name and 0 an empty one.
		List<int> ids = new List<int>();
		ids.Add(0);
		if (winMode == 1)
			ids.Add(-1);
		foreach (Player p in mPlayers.Values)
			if (p.ts != mMainPlayer)
				ids.Add(p.id);
		int next = ids[(ids.LastIndexOf(ct.id) + 1) % ids.Count];
		ChatTarget t = new ChatTarget();
		t.id = next;
		t.name = next == -1 ? gameServer.lan.str("Team") : next == 0 ? string.Empty : GetPlayer(next).name;
		t.font = gameServer.lan.strFont(t.name);
		ct = t;
	}

	//relive at once for money, while dead
	public void reqMoneyRelive()
	{
		// Only online, with the main player's tank dead and at least 2 money; it then passes 2 to
		// moneyRelive.
		if (singleGame || !mMainPlayer || !mMainPlayer.GetComponent<GameData>().dead || gameServer.myPlyData.money < 2)
			return;
		gameServer.moneyRelive(2);
	}

	public void onClickLandmine(Transform t) { }

	//a NetTester connection's tank in the player's room: BotAI drives it, and its moves go to the server
	public void createTester(int id, int team, string name, Vector3 pos, Quaternion rot, PlayerTmpl pt, int index, int portrait, int geneSequence, string siteName, int gunTmpl)
	{
		// An unknown id first gets a tank through createPlayer, with portrait and geneSequence as
		// mesh and skin and siteName as country; a known id keeps its tank. Either way, its BotAI
		// is taken off player control and set to aiLevel 2 as a tester with the given index.
		if (GetPlayer(id) == null)
			createPlayer(id, team, name, pos, rot, pt, portrait, geneSequence, siteName, 0);
		BotAI bot = GetPlayer(id).ts.GetComponent<BotAI>();
		bot.isPlayerCtrled = false;
		bot.isNetTester = true;
		bot.testerIndex = index;
		bot.aiLevel = 2;
	}
}
