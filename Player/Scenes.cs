// The host's part: lays out each scene's objects as the game's scene files (not written here) would hold them.
using UnityEngine;

public static class Scenes
{
	public static readonly string[] battles = { "BrickWalls", "Alamein" };

	static T load<T>(string path) where T : Object { return Resources.Load(path) as T; }

	static AudioSource sound(Transform parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		AudioSource a = go.AddComponent<AudioSource>();
		a.clip = new AudioClip { name = name };
		return a;
	}

	public static void Register(string ip, int port)
	{
		Host.RegisterScene("MainMenu", () => MainMenu(ip, port));
		foreach (string name in battles) Host.RegisterScene(name, Battle);
	}

	public static void MainMenu(string ip, int port)
	{
		GameObject server = Host.Prefab("GameServer");
		ConfigParser cfg = server.AddComponent<ConfigParser>();
		GameServer gs = server.AddComponent<GameServer>();
		gs.cfg = cfg;
		gs.ip = ip;
		gs.port = port;

		GameObject show = new GameObject("TankShow");
		TankShow tankShow = show.AddComponent<TankShow>();

		GameObject cam = new GameObject("Camera") { tag = "MainCamera" };
		Camera camera = cam.AddComponent<Camera>();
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

	public static void Battle()
	{
		new GameObject("GameMaster").AddComponent<GameMaster>();
	}
}
