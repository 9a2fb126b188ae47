// The host's part: lays out each scene's objects as the game's scene files (not written here) would hold them.
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// These names are registered as scenes and also listed as the menu's maps, in this order.
	/// </summary>
	public static readonly string[] battles = { "BrickWalls", "Alamein" };

	/// <summary>
	/// The "as" cast gives null when the path loads an object of another type.
	/// </summary>
	static T load<T>(string path) where T : Object { return Resources.Load(path) as T; }

	/// <summary>
	/// Makes a named child object whose AudioSource holds an empty clip carrying the same name.
	/// </summary>
	static AudioSource sound(Transform parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		AudioSource a = go.AddComponent<AudioSource>();
		a.clip = new AudioClip { name = name };
		return a;
	}

	/// <summary>
	/// The main menu's builder captures ip, port and testers. Both battles share one builder, and
	/// each of the three tank mesh names is built by Tank.
	/// </summary>
	public static void Register(string ip, int port, int testers)
	{
		Host.RegisterScene("MainMenu", () => MainMenu(ip, port, testers));
		foreach (string name in battles) Host.RegisterScene(name, Battle);
		foreach (string mesh in new[] { "tank1000", "tank1001", "tank1002" }) Host.RegisterPrefab(mesh, Tank);
	}

	public static void MainMenu(string ip, int port, int testers)
	{
		// The server object is made as a prefab. The frame loop skips prefab objects, so
		// GameServer and ConfigParser get no Awake or Update until a copy is made with
		// Instantiate.
		GameObject server = Host.Prefab("GameServer");
		ConfigParser cfg = server.AddComponent<ConfigParser>();
		GameServer gs = server.AddComponent<GameServer>();
		gs.cfg = cfg;
		gs.ip = ip;
		gs.port = port;
		// With testers > 0, a NetTester is added that opens up to that many connections to the
		// same ip and port and links back to the server.
		if (testers > 0)
		{
			gs.tester = server.AddComponent<NetTester>();
			gs.tester.ip = ip;
			gs.tester.port = port;
			gs.tester.maxConn = testers;
			gs.tester.gs = gs;
		}

		GameObject show = new GameObject("TankShow");
		TankShow tankShow = show.AddComponent<TankShow>();

		GameObject cam = new GameObject("Camera") { tag = "MainCamera" };
		Camera camera = cam.AddComponent<Camera>();
		// The garage camera circles the object that holds TankShow.
		cam.AddComponent<GarageCamCtrl>().target = show.transform;

		GameObject go = new GameObject("MenuUI");
		MenuUI menu = go.AddComponent<MenuUI>();
		menu.gameServerObj = server;
		menu.backgroundTex = load<Texture>("ui/startup");
		menu.loadTex = new Texture[] { load<Texture>("ui/loading0"), load<Texture>("ui/loading1"), load<Texture>("ui/loading2"), load<Texture>("ui/loading3") };
		menu.soundTex = load<Texture>("ui/sound");
		menu.exitTex = load<Texture>("ui/exittel");
		menu.btnTex = new Texture2D[0];
		menu.gameScenes = new MapDesc[battles.Length];
		for (int i = 0; i < battles.Length; i++)
			menu.gameScenes[i] = new MapDesc { name = battles[i], str = battles[i], icon = load<Texture>("ui/dm") };
		menu.btnClick = sound(go.transform, "btnClick");
		menu.bgmusic = sound(go.transform, "bgmusic");
		menu.moneymusic = sound(go.transform, "moneymusic");
		menu.tankShow = tankShow;
		menu.showCamera = camera;
	}

	static GameObject child(Transform parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		return go;
	}

	/// <summary>
	/// A single Missile prefab, shared by every tank. It is made on the first Tank call and kept
	/// across scene loads.
	/// </summary>
	static Missile missile;

	// What a tank's prefab under Resources/tank holds: its parts, by the names that the game looks up.
	public static void Tank(GameObject tank)
	{
		if (missile == null)
		{
			GameObject m = Host.Prefab("Missile");
			Object.DontDestroyOnLoad(m);
			missile = m.AddComponent<Missile>();
		}
		// The parts below are children found by these exact names, so renaming one breaks the
		// lookup.
		Transform t = tank.transform;
		GameObject body = child(t, "body");
		body.AddComponent<MeshRenderer>();
		GameObject hull = child(body.transform, "Body");
		hull.AddComponent<MeshRenderer>();
		BoxCollider hullBox = hull.AddComponent<BoxCollider>();
		// The box is centred 1 up with a height of 2, so it spans y = 0 to 2 and sits on the
		// tank's origin.
		hullBox.size = new Vector3(2.4f, 2f, 3.6f);
		hullBox.center = new Vector3(0, 1f, 0);
		GameObject turret = child(body.transform, "Turret");
		GameObject gun = child(turret.transform, "GunMain");
		// The gun sits 1.2 above the turret; FirePoint is 2.5 in front of it, and FirePoint2 is
		// the same point moved 0.3 to the side.
		gun.transform.localPosition = new Vector3(0, 1.2f, 0);
		child(gun.transform, "FirePoint").transform.localPosition = new Vector3(0, 0, 2.5f);
		child(gun.transform, "FirePoint2").transform.localPosition = new Vector3(0.3f, 0, 2.5f);
		child(t, "header");
		GameObject unrotates = child(t, "unrotates");
		GameObject name = child(unrotates.transform, "name");
		name.AddComponent<MeshRenderer>();
		TextMesh text = name.AddComponent<TextMesh>();
		GameObject rank = child(unrotates.transform, "rank");
		rank.AddComponent<MeshRenderer>();
		GameObject smoke = child(t, "damageSmoke");
		GameObject fire = child(t, "fireEffect");
		fire.AddComponent<ParticleEmitter>();
		fire.AddComponent<AudioSource>();

		// The root gets its own collider at default size, a Rigidbody, an AudioSource and a
		// GameData, which links to the named parts built above.
		t.gameObject.AddComponent<BoxCollider>();
		t.gameObject.AddComponent<Rigidbody>();
		t.gameObject.AddComponent<AudioSource>();
		GameData data = t.gameObject.AddComponent<GameData>();
		data.auraBoard = child(t, "auraBoard").transform;
		data.damageSmoke = smoke.transform;
		data.fireEffect = fire.transform;
		data.unrotates = unrotates.transform;
		data.charName = text;
		data.charRank = rank.transform;
		data.openFireSound = new AudioClip[] { new AudioClip { name = "fire0" }, new AudioClip { name = "fire1" } };
		FireCtrl fireCtrl = t.gameObject.AddComponent<FireCtrl>();
		fireCtrl.missileObj = missile;
		// fireCtrl.fireCDTime is set to 4 for every tank built here.
		fireCtrl.fireCDTime = 4;
	}

	public static void Battle()
	{
		GameObject master = new GameObject("GameMaster");
		GameObject road = child(master.transform, "RoadPoint");
		for (int i = 0; i < 8; i++)
			child(road.transform, "p" + i).transform.position = new Vector3(40f * Mathf.Cos(i * 0.785f), 0, 40f * Mathf.Sin(i * 0.785f));
		GameMaster gm = master.AddComponent<GameMaster>();
		gm.RoadPoint = road.transform;
		// The bonus box and the land mine are built as prefabs; GameMaster holds them as
		// templates.
		GameObject bonus = Host.Prefab("BonusBox");
		bonus.AddComponent<MeshRenderer>();
		bonus.AddComponent<BoxCollider>().isTrigger = true;
		gm.bonusBox = bonus.AddComponent<BonusBox>();
		GameObject mine = Host.Prefab("LandMine");
		// The mine is tagged "Landmine" and its collider is a trigger, so it reports contact
		// without blocking movement.
		mine.tag = "Landmine";
		mine.AddComponent<BoxCollider>().isTrigger = true;
		LandMine landMine = mine.AddComponent<LandMine>();
		landMine.meshRender = mine.AddComponent<MeshRenderer>();
		landMine.meshRender.materials = new Material[] { new Material(Shader.Find("Diffuse")), new Material(Shader.Find("Blend")) };
		landMine.lodChecker = mine.AddComponent<LodChecker>();
		gm.landMine = landMine;

		GameObject ground = new GameObject("Ground") { tag = "GroundLand" };
		BoxCollider box = ground.AddComponent<BoxCollider>();
		// The box is 1 high and centred 0.5 down, so the ground's top face lies at y = 0, matching
		// the bottom of a tank's hull box.
		box.size = new Vector3(200, 1, 200);
		box.center = new Vector3(0, -0.5f, 0);

		// PlayChineseSound and its AudioSource sit on the same object.
		new GameObject("BattleSound").AddComponent<PlayChineseSound>().gameObject.AddComponent<AudioSource>();

		// The minimap camera stands 100 up and is pitched 90°, so it looks straight down.
		GameObject map = new GameObject("MiniMapCamera");
		map.AddComponent<Camera>();
		map.transform.position = new Vector3(0, 100, 0);
		map.transform.rotation = Quaternion.Euler(90, 0, 0);

		GameObject cam = new GameObject("Main Camera") { tag = "MainCamera" };
		cam.AddComponent<Camera>();
		// The main camera stands 12 up and 16 back and is pitched 30° down towards the origin.
		cam.transform.position = new Vector3(0, 12, -16);
		cam.transform.rotation = Quaternion.Euler(30, 0, 0);
		StaticPrefabs fx = cam.AddComponent<StaticPrefabs>();
		// explode1, 3 and 4 share one prefab.
		fx.explode1 = fx.explode3 = fx.explode4 = Host.Prefab("explode").transform;
		fx.explode2 = Host.Prefab("explodeHit").transform;
		fx.explode5 = Host.Prefab("explodeKill").transform;
		GunSIghtTex sight = cam.AddComponent<GunSIghtTex>();
		// The green and red sight textures point at the same images, so the colour never changes
		// what is drawn.
		sight.sight_blood_green = sight.sight_blood_red = load<Texture2D>("ui/blood_green");
		sight.sight_bullet_green = sight.sight_bullet_red = sight.sight_point_green = sight.sight_point_red = load<Texture2D>("ui/cross");
		sight.sight_sightbead_green = sight.sight_sightbead_red = load<Texture2D>("ui/cross");
		GameObject title = child(cam.transform, "GameTitle");
		GameUI ui = cam.AddComponent<GameUI>();
		ui.gameTitle = title.AddComponent<GUIText>();
		ui.gameTitle.material = new Material(Shader.Find("GUI/Text"));
		ui.btnClick = sound(cam.transform, "btnClick");
		ui.cdOverSound = sound(cam.transform, "cdOverSound");
		ui.reliveSound = sound(cam.transform, "reliveSound");
		Texture tex = load<Texture>("ui/ui");
		ui.healthbar_front = ui.healthbar_back = load<Texture>("ui/hp");
		ui.ljoyStick_back = ui.ljoyStick_normal = ui.ljoyStick_hover = load<Texture>("ui/ActionBar4");
		ui.firebutton_normal = ui.firebutton_hover = load<Texture>("ui/gb");
		ui.mapBtn_normal = ui.mapBtn_hover = ui.message_tex = load<Texture>("ui/gm");
		// All four ping frame states share the single "ui/ui" texture.
		ui.pingFrame_normal = ui.pingFrame_green = ui.pingFrame_yellow = ui.pingFrame_red = tex;
		ui.exit_tex = load<Texture>("ui/exittel");
		ui.setting_tex = load<Texture>("ui/gm2");
		ui.rank_tex = load<Texture>("ui/rank");
		ui.time_tex = ui.gameuibg_tex = load<Texture>("ui/gamescore");
		ui.telescope_narrow = ui.telescope_enlarge = load<Texture>("ui/am");
		ui.turretViewport_hover = ui.turretViewport_normal = load<Texture>("ui/vline");
		ui.turret_angle1 = ui.turret_angle2 = load<Texture>("ui/right");
		ui.bullet_switch1 = ui.bullet_switch2 = load<Texture>("ui/label3");
		ui.groupLogo = new Texture[] { load<Texture>("ui/teamlogo1"), load<Texture>("ui/teamlogo2") };
	}
}
