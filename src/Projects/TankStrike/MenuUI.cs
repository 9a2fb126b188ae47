/*
 * Runs the tank game's menu screens with Unity's immediate-mode GUI. Start builds every frame
 * hidden and routes all their button events into onBtnClicked, which dispatches on the button's
 * name string. createGameServer finds or creates the shared GameServer object and subscribes to
 * its network events. Most button and server handlers call hideAll and then make one frame
 * visible, so normally one screen shows at a time. Server requests are delayed through coroutines
 * that fall back to the main menu when offline, and clear must unsubscribe everything before a
 * scene load.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("TankUI/MenuUI")]
public class MenuUI : MonoBehaviour
{
	// menu skin
	public Texture2D[] btnTex;
	public Texture backgroundTex;
	/// <summary>
	/// Loading-screen images, handed to the load frame in Start.
	/// </summary>
	public Texture[] loadTex;
	/// <summary>
	/// Image the about frame starts with; the exit flows in onBtnClicked swap it for exitTex.
	/// </summary>
	public Texture soundTex;
	public Texture exitTex;
	
	// server define
	public GameObject gameServerObj;

	// game data
 	public MapDesc[] gameScenes;

	// sound
	public AudioSource btnClick;
	public AudioSource bgmusic;
	public AudioSource moneymusic;
	public TankShow tankShow;
	/// <summary>
	/// Renders into a screen-sized RenderTexture created in Start, which background draws as a 3D
	/// backdrop.
	/// </summary>
	public Camera showCamera;
	
	/// <summary>
	/// Scene name most recently picked; passed to gameServer.loadScene.
	/// </summary>
	protected string currentSelected = string.Empty;

	/// <summary>
	/// Cached component; Update and OnGUI return early while it is unset or destroyed, since
	/// UnityEngine.Object's bool conversion checks both.
	/// </summary>
	protected GameServer gameServer;

	// main menu
	protected LoadFrame mLoadFrame;
	protected MainMenu mMainMenu;
	protected SubMenu mSubMenu;
	protected AboutFrame mAboutFrame;
	protected OptionMenu mOptionMenu;
	protected ProfileFrame mProfileFrame;
	protected RoomList mRoomList;
	protected Top10Frame mTop10Frame;
    protected ModeSelect mModeSelect;
	protected Garage mGarage;
	protected Shop mShop;
	
		/// <summary>
		/// Holds a MenuBGType value; background draws backgroundTex only while it equals B0_None.
		/// </summary>
		public int bgtype;
		/// <summary>
		/// Set to 2 in Start before anything reads it; it picks the startup path, the Escape and
		/// exit handling, external links and the payment route in Recharge.
		/// </summary>
		public int isTno;
		/// <summary>
		/// Purchase text template with #name# and #money# tokens; Start fills it with a fallback
		/// whenever it is still empty.
		/// </summary>
		public System.String ydmsg = string.Empty;
		public System.String mzmsg = string.Empty;
		/// <summary>
		/// Set by Login_OK; onLoginOK then jumps straight to the quick-game garage instead of the
		/// sub menu, and nothing in this class clears it again.
		/// </summary>
		public bool Inputlogin;
		
     /// <summary>
     /// Unity's Java bridge; jaro holds the current Android activity and receives every SDK and
     /// payment call below.
     /// </summary>
     AndroidJavaClass jarc ;
     AndroidJavaObject jaro ;

	// unique instance of this class
	public static MenuUI i;

	//--------------------------------------------------
	void Awake()
	{
	}
	// Use this for initialization
	void Start ()
	{
		// These handles must exist before the isTno branches and the payment helpers call into the
		// activity.
		jarc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        jaro = jarc.GetStatic<AndroidJavaObject>("currentActivity");

		//0,GEI;1,YD;2,LT;3,DX
		isTno = 2;

		// With isTno fixed at 2 none of these branches run, so ydmsg stays empty here and the
		// fallback below fills it.
		if(isTno==1){
			ydmsg = "\n尊敬的客户,您即将购买的是示例软件有限公司提供的#name#(等同于#money#元),不含通信费.点击确认购买,中国移动.";
		}else if(isTno==3){
			mzmsg = "\n免责声明:本游戏的版权归（示例软件）所有，\n游戏中的文字、图片均为游戏版权所有者的\n个人态度或立场，中国电信对此不承担任何\n法律责任。";
		}else if(isTno==4){
			jaro.Call("initSDK");
		}else if(isTno==7){
			jaro.Call("initPay",string.Empty);
		}
 		if(ydmsg.Length==0){
			ydmsg = "\n尊敬的客户,您即将购买的是示例软件有限公司提供的#name#(等同于#money#元),不含通信费.点击确认购买";
		}
 
		// Keeps networking and coroutines running while the app is in the background.
		Application.runInBackground = true;
		
		i = this;

		DataMgr.preConfig();
		
		// create menu frames
		mLoadFrame = new LoadFrame();
		// Every frame follows the same pattern: created hidden, button events routed to
		// onBtnClicked, and laid out from the screen size at this moment, either full screen or
		// 40% by 80% centred.
		mLoadFrame.visible = false;
		mLoadFrame.loadTexs = loadTex;
		mLoadFrame.onBtnClicked += onBtnClicked;
		mLoadFrame.setLayout(0f, 0f, Screen.width, Screen.height, GUIAlign.Center);

		mMainMenu = new MainMenu();
		mMainMenu.visible = false;
		mMainMenu.onBtnClicked += onBtnClicked;
		mMainMenu.setLayout(0f, 0f, Screen.width * 0.4f, Screen.height * 0.8f, GUIAlign.Center);
		
		mSubMenu = new SubMenu();
		mSubMenu.visible = false;
		mSubMenu.maps = gameScenes;
		mSubMenu.onBtnClicked += onBtnClicked;
		mSubMenu.setLayout(0f, 0f, Screen.width, Screen.height, GUIAlign.Center);

		mAboutFrame = new AboutFrame();
		mAboutFrame.mode = 0;
		mAboutFrame.imgTex = soundTex;
		mAboutFrame.visible = false;
		mAboutFrame.onBtnClicked += onBtnClicked;
		mAboutFrame.setLayout(0f, 0f, Screen.width, Screen.height, GUIAlign.Center);

		mOptionMenu = new OptionMenu();
		mOptionMenu.visible = false;
		mOptionMenu.onBtnClicked += onBtnClicked;
		mOptionMenu.setLayout(0f, 0f, Screen.width * 0.4f, Screen.height * 0.8f, GUIAlign.Center);

		

		mProfileFrame = new ProfileFrame();
		mProfileFrame.mode = (int)ProfileFrame.pfMode.pmLogin;
		mProfileFrame.visible = false;
		mProfileFrame.onBtnClicked += onBtnClicked;
		mProfileFrame.setLayout(0f, 0f, Screen.width, Screen.height, GUIAlign.Center);

		mRoomList = new RoomList();
		mRoomList.visible = false;
		mRoomList.onBtnClicked += onBtnClicked;
		mRoomList.setLayout(0f, 0f, Screen.width, Screen.height, GUIAlign.Center);
		
		mTop10Frame = new Top10Frame();
		mTop10Frame.visible = false;
		mTop10Frame.onBtnClicked += onBtnClicked;
		mTop10Frame.setLayout(0f, 0f, Screen.width, Screen.height, GUIAlign.Center);
		
		mModeSelect = new ModeSelect();
		mModeSelect.visible = false;
		mModeSelect.onBtnClicked += onBtnClicked;
		mModeSelect.setLayout(0f, 0f, Screen.width * 0.4f, Screen.height * 0.8f, GUIAlign.Center);
		
		
		mGarage = new Garage();
		mGarage.visible = false;
		mGarage.onBtnClicked += this.onBtnClicked;
		// Equip requests from both garage and shop go through onItemEquiped to
		// gameServer.equipItem.
		mGarage.onItemEquiped += this.onItemEquiped;
		
		// Garage asks to buy a tank for research; OnBuyTankForCmp opens the shop preselected on
		// it.
		mGarage.onGarageBuyTankForResearchEventHandler += OnBuyTankForCmp;
		
		mGarage.tankShow = tankShow;
		// The tank model stays hidden until a branch that shows the garage calls show.
		mGarage.tankShow.hide();
		mGarage.setLayout(0f, 0f, Screen.width, Screen.height, GUIAlign.Center);
		
		mShop = new Shop();
		mShop.visible = false;
		mShop.onBtnClicked += this.onBtnClicked;
		mShop.onItemEquiped += this.onItemEquiped;
		mShop.setLayout(0f, 0f, Screen.width, Screen.height, GUIAlign.Center);
		
		// Must run after all frames exist, because it hands them server data and, in modes 1 and
		// 2, already shows the garage or the load frame.
		createGameServer();

		// Screen-sized target with a 32-bit depth buffer; background only draws it once IsCreated
		// reports true.
		showCamera.targetTexture = new RenderTexture(Screen.width, Screen.height, 32, RenderTextureFormat.ARGB32, RenderTextureReadWrite.sRGB);
		showCamera.targetTexture.isPowerOfTwo = false;

		// Mode 0 chooses the first screen; outside isTno 1 it takes the same path as the online
		// button, which also plays the click sound because the name is non-empty.
		if (gameServer.mode == 0) {
			if (isTno == 1) {
				if (!gameServer.Bool_SoundOnGUI) {
					gameServer.SelectBackGround (0);
					mAboutFrame.visible = true;
				} else {
					gameServer.logout ();
					gameServer.SelectBackGround (2);
					mMainMenu.visible = true;
				}
			} else {
				gameServer.SelectBackGround (2);
				AudioListener.volume = gameServer.cfg.soundVolume;
				bgmusic.Play ();
				onBtnClicked ("MainMenu_Online");
			}
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		//get tankShow after garage is create
		if (null == mGarage.tankShow) {
			// Restores the model reference whenever the garage's copy is null.
			mGarage.tankShow = tankShow;
		}
  		// Frames are not updated until the server component is available.
  		if (!gameServer) return;

		mLoadFrame.update();
		mGarage.update();
		
		// Escape quits the app except when isTno is 1, which has its own exit screen.
		if(isTno != 1)
			if(Input.GetKey(KeyCode.Escape))
				Application.Quit();
	}

	void OnGUI ()
	{
		if (!gameServer) return;

		// Restarts music on any GUI pass where volume is positive and nothing plays; for isTno 1
		// the Bool_SoundOnGUI flag decides between stopping and playing.
		if (gameServer.cfg.soundVolume > 0.0f && !bgmusic.isPlaying) {
			AudioListener.volume = gameServer.cfg.soundVolume;
			if (isTno == 1)
				if (!gameServer.Bool_SoundOnGUI)
					bgmusic.Stop ();
				else 
					bgmusic.Play ();
			else
				bgmusic.Play();
 
		}
		// Drawn first so that the frames below paint over it; the call order below is also their
		// stacking order.
		background();
		
		mLoadFrame.onGUI(gameServer.lan.skin());
		mMainMenu.onGUI(gameServer.lan.skin());
		mSubMenu.onGUI(gameServer.lan.skin());
		mAboutFrame.onGUI(gameServer.lan.skin());
		mOptionMenu.onGUI(gameServer.lan.skin());
		mProfileFrame.onGUI(gameServer.lan.skin());
		mRoomList.onGUI(gameServer.lan.skin());
		mTop10Frame.onGUI(gameServer.lan.skin());
 		mModeSelect.onGUI(gameServer.lan.skin());
		mGarage.onGUI(gameServer.lan.skin());
		mShop.onGUI(gameServer.lan.skin());
	}
	
	//---------------------------------------------------- 
	public void hideAll()
	{
		// Nearly every navigation branch calls this first; it hides all frames and the tank model,
		// clears frame messages and resets sub menu paging and selection to 0.
		mLoadFrame.msg = string.Empty;
		mLoadFrame.visible = false;
		mMainMenu.visible = false;
		mAboutFrame.visible = false;
		mOptionMenu.visible = false;
		mProfileFrame.visible = false;
		mRoomList.visible = false;
		mSubMenu.visible = false;
		mTop10Frame.visible = false;
  		mModeSelect.visible = false;
		mGarage.visible = false;
		mShop.visible = false;
		mGarage.tankShow.hide();
		
		mSubMenu.pageIndex = 0;
		mSubMenu.selected = 0;
		mSubMenu.msg = string.Empty;
		mMainMenu.msg = string.Empty;
		mProfileFrame.msg = string.Empty;
		mGarage.msg = string.Empty;
		mShop.msg = string.Empty;
		mAboutFrame.msg = string.Empty;
	}

	//--------------------------------------------------
	// private function defines
	//--------------------------------------------------
	private void createGameServer()
	{
		// Looked up by name so a GameServer that already exists is reused; only when none is found
		// is data loaded and the prefab created.
		GameObject gamesvrgo = GameObject.Find("GameServer");
		if (gamesvrgo == null)
        {
            DataMgr.loadAllData();
			gamesvrgo = (GameObject)Instantiate(gameServerObj);
			// Renamed so the next Find by this name matches the clone.
			gamesvrgo.name = "GameServer";
		}
		gameServer = gamesvrgo.GetComponent<GameServer>();
		
		// Each subscription here has a matching removal in clear; a new event must be added to
		// both or a stale handler stays attached.
		gameServer.onConnectedFailed += onConnectedFailed;
		gameServer.onConnected += onConnected;
		gameServer.onJoinRoom += onJoinRoom;
		gameServer.onNetDataChanged += onNetDataChanged;
		gameServer.onLoginOK += onLoginOK;
		gameServer.onLoginFailed += onLoginFailed;
		gameServer.onRoomListChanged += onRoomListChanged;
		gameServer.onRoomPlayerChanged += onRoomPlayerChanged;
		gameServer.onMyItemsChanged += onMyItemsChanged;
		gameServer.onShopChanged += onShopChanged;
		gameServer.onShopBuy += onShopBuy;
		gameServer.onAbandonItems += onAbandonItems;
		gameServer.onSvrMsgRec += onSvrMsgRec;
		gameServer.onIStoreChanged += onIStoreChanged;
		gameServer.onIStoreBuy += onIStoreBuy;
		gameServer.onTop10List += onTop10List;
		gameServer.onFindPassEnd += onFindPassEnd;
		gameServer.onResearchChanged += this.onResearchChanged;
		
		gameServer.onBuyComponentSuccess += onGarageBuySuccess;
		gameServer.onBuyComponentError += onGarageBuyError;
		
		gameServer.onUseComponentSuccess += onGarageUseSuccess;
		gameServer.onUseComponentError += onGarageUseError;
 
		// Frames receive the server's language, version and list objects so they can draw server
		// data directly.
		mMainMenu.ver = gameServer.ver;
		mMainMenu.lan = gameServer.lan;
		mSubMenu.lan = gameServer.lan;
		mSubMenu.ver = gameServer.ver;
		mSubMenu.istores = gameServer.istores;
		mSubMenu.items = gameServer.items;
		mSubMenu.rooms = gameServer.rooms;
		mSubMenu.smsitems = gameServer.smsitems;
		mProfileFrame.lan = gameServer.lan;
		mProfileFrame.myPlyData = gameServer.myPlyData;
   		mOptionMenu.lan = gameServer.lan;
		mLoadFrame.lan = gameServer.lan;
		mAboutFrame.lan = gameServer.lan;
		mAboutFrame.ver = gameServer.ver;
       	mModeSelect.lan = gameServer.lan;
		mTop10Frame.gs = gameServer;
		mGarage.gs = gameServer;
		mShop.gs = gameServer;
		mLoadFrame.gs = gameServer;
  		
		// if in single mode, directly enter submenu
		if (gameServer.mode == 1) {
			hideAll();
            mSubMenu.mode = (int)SubMenu.exMode.smMain;
			mSubMenu.visible = false;
			mSubMenu.plyNum = gameServer.myPlyData.playerNum;
			mSubMenu.rmNum = gameServer.myPlyData.roomNum;
			mSubMenu.plyName = gameServer.myPlyData.name;
			mSubMenu.registed = gameServer.myPlyData.registed;
			mSubMenu.money = gameServer.myPlyData.money;
			mSubMenu.kills = gameServer.myPlyData.kills;
			
			mGarage.visible = true;
			mGarage.mode = 3;
			mGarage.tankShow.show();
			mGarage.refreshItems();	
		} else if (gameServer.mode == 2) {
			hideAll();
            bgtype = (int)MenuBGType.B0_None;
			mLoadFrame.setText(1);
			mLoadFrame.visible = true;
			StartCoroutine(startConnect());
		}
	}

	void clear()
	{
		// Runs before a scene load so the server stops invoking this menu's handlers;
		// StopAllCoroutines also cancels any pending delayed request.
		gameServer.onConnectedFailed -= onConnectedFailed;
		gameServer.onConnected -= onConnected;
		gameServer.onJoinRoom -= onJoinRoom;
		gameServer.onNetDataChanged -= onNetDataChanged;
		gameServer.onLoginOK -= onLoginOK;
		gameServer.onLoginFailed -= onLoginFailed;
		gameServer.onRoomListChanged -= onRoomListChanged;
		gameServer.onRoomPlayerChanged -= onRoomPlayerChanged;
		gameServer.onMyItemsChanged -= onMyItemsChanged;
		gameServer.onShopChanged -= onShopChanged;
		gameServer.onShopBuy -= onShopBuy;
		gameServer.onAbandonItems -= onAbandonItems;
		gameServer.onSvrMsgRec -= onSvrMsgRec;
		gameServer.onIStoreChanged -= onIStoreChanged;
		gameServer.onIStoreBuy -= onIStoreBuy;
		gameServer.onTop10List -= onTop10List;
		gameServer.onFindPassEnd -= onFindPassEnd;
		gameServer.onResearchChanged -= this.onResearchChanged;
		
		gameServer.onBuyComponentSuccess -= onGarageBuySuccess;
		gameServer.onBuyComponentError -= onGarageBuyError;
		
		gameServer.onUseComponentSuccess -= onGarageUseSuccess;
		gameServer.onUseComponentError -= onGarageUseError;


		StopAllCoroutines();
	}

	/// <summary>
	/// Dispatches on the button name. The groups of ifs before "MainMenu_Single" are checked on
	/// their own, so one name may run one branch in each group plus one in the final chain. An
	/// empty name skips only the click sound.
	/// </summary>
	void onBtnClicked(string btnName)
	{
		if (btnName.Length > 0) {
			btnClick.Play(); 
		}
		
		// Shows the garage without calling hideAll first, so frames already visible stay visible.
		if ("SkinsAura_Back" == btnName) {
 			mGarage.visible = true;
			mGarage.mode = 0;
			mGarage.tankShow.show();
			mGarage.refreshItems();
		}
		
		if ("CmySysToUseEvent" == btnName) {
			// Part type and level come from ComponentSystem.PostCmpItem and apply to the current
			// tank's meshID.
			gameServer.UseTankParts(gameServer.myPlyData.tmpl.meshID , ComponentSystem.PostCmpItem.type , ComponentSystem.PostCmpItem.level);
			Debug.Log("CmySysToUseEvent");
		} else if ("CmySysBuyEvent" == btnName) {
			gameServer.BuyUserTankParts(gameServer.myPlyData.tmpl.meshID , ComponentSystem.PostCmpItem.type , ComponentSystem.PostCmpItem.level);
			Debug.Log("CmySysBuyEvent");
		} else if (btnName == "GarageEnterResearch") {
			Debug.Log ("===================================================");
			hideAll();
 			// Remembers the tank so that ReturnTOSHop, OnBuyTankForCmp and Top10Frame_OK can use
 			// it later.
 			GameServer.i.curComponentTankID = gameServer.myPlyData.tmpl.meshID;
			gameServer.GetUserTankParts(gameServer.myPlyData.tmpl.meshID);
			mLoadFrame.randomText();
			mLoadFrame.visible = true;
			
		} else if ("GarageChongZhiEvent" == btnName) {
			hideAll();
			mShop.mode = 1;
			mShop.shoptype = 5;
			mShop.iTmpId = 3003;
			mShop.selected = -1;
			// Shop branches share a sequence: set mode, type and template, clear selection, then
			// request the shop after a delay while the load frame shows.
			StartCoroutine(requestShop());
			mLoadFrame.randomText();
			mLoadFrame.visible = true;
			
		}
		
		if ("Reserach_Back" == btnName) {
 			hideAll();
			mGarage.visible = true;
			mGarage.mode = 0;
			mGarage.tankShow.show();
			mGarage.refreshItems();
		} else if ("ReturnTOSHop" == btnName) {
			Debug.Log("DDDDDDDDDDDDDDDDDDDDDDDDDD"); 
			hideAll();
			mShop.mode = 1;
			mShop.shoptype = 0;
			// The shop opens on the tank whose parts were being viewed.
			mShop.iTmpId = GameServer.i.curComponentTankID;
			mShop.selected = -1;
			StartCoroutine(requestShop());
			mLoadFrame.randomText();
			mLoadFrame.visible = true;
 		}
		
		if ("CmpSysBuySeniorTank" == btnName) {
			hideAll();
			mShop.mode = 2;
			mShop.shoptype = 0;
			mShop.iTmpId = -1;
			mShop.selected = -1;
			StartCoroutine(requestShop());
			mLoadFrame.randomText();
			mLoadFrame.visible = true;
		}
		
		if ("ShopCheckTankComponents" == btnName) {
			 
			hideAll();
			// The garage switches itself to research; this menu only hides the other frames.
			mGarage.GarageGoToResearch();
		}
		
		
		if (btnName == "MainMenu_Single") {
 			hideAll();
			// Offline single-player; the difficulty buttons in ModeSelect continue from here.
			gameServer.online = false;
 			mModeSelect.visible = true;
		}
		else if (btnName == "MainMenu_Online") {
			hideAll();
            bgtype = (int)MenuBGType.B0_None;
			// Lets the garage send a promotion again after reconnecting.
			mGarage.isSendPromotion = false;
			mLoadFrame.setText(1);
			mLoadFrame.visible = true;
			StartCoroutine(startConnect());
		}
		else if (btnName == "MainMenu_Option") {
		}
		else if (btnName == "MainMenu_BUY") {
			mLoadFrame.randomText();
			mLoadFrame.visible = true;
			
			mLoadFrame.visible = false;
		}
		else if (btnName == "MainMenu_About") {
			 
			hideAll();
            mAboutFrame.mode = (int)AboutFrame.exMode.amHelp;
			mAboutFrame.visible = true;
		}
		else if (btnName == "AboutFrame_Back") {
			hideAll();
            bgtype = (int)MenuBGType.B0_None;
            mSubMenu.mode = (int)SubMenu.exMode.smMain;
			mSubMenu.visible = true;
		}		 	
		else if (btnName == "OptionMenu_Back") {
			 
			// Copies the live option values into the config and saves it.
			gameServer.cfg.teamName = mOptionMenu.showTeammateName;
			gameServer.cfg.soundVolume = AudioListener.volume;
			gameServer.cfg.lodfactor = LodChecker.factor;
			gameServer.cfg.write();
		}
		else if (btnName == "Notice_Back") {
 			hideAll();
            mSubMenu.mode = (int)SubMenu.exMode.smMain;
			mSubMenu.visible = true;
		}
		else if (btnName == "ProfileFrame_GO") {
		}
		else if (btnName == "Profile_back") {
			 
			hideAll();
			mGarage.visible = true;
			mGarage.tankShow.show();
			mGarage.refreshItems();
		}
 		else if (btnName == "Submit_MsgBroad") {
  			// Empty messages are ignored; after sending, the input is cleared and a confirmation
  			// is shown.
  			if (mAboutFrame.submitMsg.Length > 0) {
				gameServer.requestSubmitMsgBroad(mAboutFrame.submitMsg);
				mAboutFrame.msg = gameServer.lan.str("SENDOK_MSG_BROAD");
				mAboutFrame.submitMsg = string.Empty;
			}
		}
		
		else if (btnName == "Login_NO") {
			hideAll();
			mGarage.visible = true;
			mGarage.tankShow.show();
			mGarage.refreshItems();
		}
		else if (btnName == "Register_OK") {
			// first check info
			if (!checkRegInfo()) return;
			
			hideAll();
			mLoadFrame.visible = true;
			// Copies the new credentials into the login fields so that onLoginOK saves the new
			// password.
			mProfileFrame.userName = mProfileFrame.regName;
			mProfileFrame.password = mProfileFrame.regPass;
			gameServer.registerAccount(mProfileFrame.regName, mProfileFrame.regPass, mProfileFrame.regMail);
		}
		else if (btnName == "ChangeUser") 	{
			hideAll();
            bgtype = (int)MenuBGType.B2_Bricks;
            mProfileFrame.mode = (int)ProfileFrame.pfMode.pmLogin;
			mProfileFrame.visible = true;
		 
		}
		else if (btnName == "ChangePwd") 	{
			hideAll();
            bgtype = (int)MenuBGType.B2_Bricks;
			mProfileFrame.mode = (int)ProfileFrame.pfMode.pmChgPass;
			mProfileFrame.visible = true;
 		}
		else if(btnName == "NeedUpgrade"){
			// Opens a download link built from isTno; zero or negative values do nothing.
			if(isTno > 0){
			string url = "https://203.0.113.15:8080/download/8D4RGUM970KL786BDXQ0"+isTno+"/Tank.apk";
		   	 Application.OpenURL(url);
			}
		}
		else if (btnName == "ChangePwd_OK") {
			 
			hideAll();
			// The new password is read from regPass, sent to the server and also saved in the
			// local config.
			mProfileFrame.password = mProfileFrame.regPass;
			gameServer.changePwd(mProfileFrame.password);
			
			// change config to
			gameServer.cfg.userPass = mProfileFrame.password;
			gameServer.cfg.write();
			
			mGarage.visible = true;
			mGarage.tankShow.show();
			mGarage.refreshItems();
		}
		else if (btnName == "Login_OK") {
			// isValidName shows its own error screen when it fails.
			if (!isValidName(mProfileFrame.userName))
				return;
			// Logs out first so the new credentials replace any current session.
			gameServer.logout();
			hideAll();
			mLoadFrame.randomText();
			mLoadFrame.visible = true;
			Inputlogin=true;
			gameServer.loginAccount(mProfileFrame.userName, mProfileFrame.password,isTno);
		}
		else if (btnName == "Login_Facebook") 	{
			hideAll();
			mLoadFrame.randomText();
			mLoadFrame.visible = true;
			
			gameServer.loginWithFB();
		}
		else if (btnName == "Login_QQWeibo") 	{
			hideAll();
			mLoadFrame.randomText();
			mLoadFrame.visible = true;
			
			gameServer.loginWithQQWB();
		}
		else if (btnName == "ProfileFrame_JoinRoom") {
			// if no room selected, do nothing
			if (mRoomList.selectedRoom > 0) {
				
				gameServer.joinRoom(gameServer.myPlyData.id, mRoomList.selectedRoom, mProfileFrame.userName);
			}
			// Selection is reset whether or not a join was sent; 0 counts as no room selected.
			mRoomList.selectedRoom = 0;
		}
		else if (btnName == "MainMenu_ShowProfile") {
			hideAll();
			mProfileFrame.visible = true;
		}
		else if (btnName == "SubMenu_QuickGame") {
			hideAll();
			gameServer.SelectBackGround(3);
			// Quick game uses ExPolite mode, and BeginPlayRace falls back to joinRandomRoom for
			// it.
			gameServer.racemode = (int)GameServer.RaceMode.ExPolite;
			mGarage.hideAll();
 			mGarage.visible = true;
			mGarage.tankShow.show();
			mGarage.refreshItems();
		}
		else if (btnName == "SubMenu_TeamRace") {
			hideAll();
			gameServer.racemode = (int)GameServer.RaceMode.ExTeam;
			mGarage.visible = true;
			mGarage.tankShow.show();
			mGarage.refreshItems();
		}
		else if (btnName == "SubMenu_DieRace") {
			hideAll();
			gameServer.racemode = (int)GameServer.RaceMode.ExDie;
			mGarage.visible = true;
			mGarage.tankShow.show();
			mGarage.refreshItems();
		}
		
		else if (btnName == "BeginPlayRace") {
			hideAll();
			gameServer.online = true;
			mLoadFrame.randomText();
			mLoadFrame.visible = true;
			// Reward total is reset before a new race; racemode then picks the join call, with
			// ExTeam and ExDie having their own.
			gameServer.allrewardMoney=0;
			if (gameServer.racemode == (int)GameServer.RaceMode.ExTeam) {
				gameServer.joinRandomRoomTeam(gameServer.myPlyData.id, mProfileFrame.userName);
			} else if (gameServer.racemode == (int)GameServer.RaceMode.ExDie) {
				gameServer.joinRandomRoomDie(gameServer.myPlyData.id, mProfileFrame.userName);
			} else {
				gameServer.joinRandomRoom(gameServer.myPlyData.id, mProfileFrame.userName);
			}
		}
		
		else if (btnName == "UserAccount") {
			hideAll();
            mProfileFrame.mode = (int)ProfileFrame.pfMode.pmAccount;
			mProfileFrame.visible = true;
		}
		else if (btnName == "SubMenu_ChangeUser") {
			hideAll();
            mProfileFrame.mode = (int)ProfileFrame.pfMode.pmLogin;
			mProfileFrame.userName = gameServer.cfg.userName;
			mProfileFrame.password = gameServer.cfg.userPass;
			mProfileFrame.visible = true;
		}
		else if (btnName == "SubMenu_RoomList") {
			hideAll();
			
			// Paging resets to page 0 so requestRoomList asks for the first page.
			mSubMenu.pageIndex = 0;
			mSubMenu.oldIndex = 0;
			mSubMenu.selected = 0;
			StartCoroutine(requestRoomList());
			mLoadFrame.randomText();
			mLoadFrame.visible = true;
		}
		else if (btnName == "SubMenu_MyItems") {
			hideAll();
			mGarage.visible = true;
			mGarage.tankShow.show();
			mGarage.refreshItems();
		}
		else if (btnName == "SubMenu_DisplayOptions") {
			// These two only flip a flag on the server object; no frame changes.
			gameServer.showOption=!gameServer.showOption;
		}
 		else if (btnName == "SubMenu_Notice") {
			gameServer.shownotice=!gameServer.shownotice;
		}
		else if (btnName == "BuySeniorTank") {
			hideAll();
			mShop.mode = 2;
			mShop.shoptype = 0;
			mShop.iTmpId = -1;
			mShop.selected = -1;
			StartCoroutine(requestShop());
			mLoadFrame.randomText();
			mLoadFrame.visible = true;
		}
		else if (btnName == "BuySeniorVip") {
			hideAll();
			mShop.mode = 1;
			mShop.shoptype = 3;
			mShop.iTmpId = 3100;
			mShop.selected = -1;
 			StartCoroutine(requestShop());		
			mLoadFrame.randomText();
			mLoadFrame.visible = true;
		}
		else if (btnName == "BuyDriver") {
			hideAll();
			mShop.mode = 0;
			mShop.shoptype = 3;
			mShop.iTmpId = -1;
			mShop.selected = -1;
			StartCoroutine(requestShop());
			mLoadFrame.randomText();
			mLoadFrame.visible = true;
		}
		else if (btnName == "SubMenu_Shop") {
			hideAll();
			mShop.shoptype = 0;
			mShop.mode = 0;
			mShop.iTmpId = -1;
			mShop.selected = -1;
			StartCoroutine(requestShop());
			mLoadFrame.randomText();
			mLoadFrame.visible = true;
		}
		else if (btnName == "SubMenu_ChongZhi") {
			hideAll();
			mShop.mode = 0;
			mShop.shoptype = 5;
			mShop.iTmpId = -1;
			mShop.selected = -1;
			StartCoroutine(requestShop());
			mLoadFrame.randomText();
			mLoadFrame.visible = true;
		}
		
		else if (btnName == "SubMenu_Back") {
			hideAll();
            bgtype = (int)MenuBGType.B0_None;
			gameServer.disconnect(); 
            mMainMenu.visible = true;
		}
		else if (btnName == "SubMenu_Maintain") {
			mGarage.mode = 2;
		}
		else if (btnName == "Load_Back") {
			
			hideAll();
            bgtype = (int)MenuBGType.B0_None;
			gameServer.disconnect();
			mMainMenu.visible = true;
		}
		else if (btnName == "RoomList_Back") {
			
			hideAll();
            mSubMenu.mode = (int)SubMenu.exMode.smMain;
			mSubMenu.visible = true;
		}
 		else if (btnName == "RoomList_Join") {
 			mLoadFrame.randomText();
			mLoadFrame.visible = true;
			// Room comes from the sub menu's list at its current selection index.
			Room room = mSubMenu.rooms[mSubMenu.selected] as Room;
			
			gameServer.joinRoom(room.id);
			hideAll();
		}
		
		else if (btnName == "MyItems_Back") {
			hideAll();
            bgtype = (int)MenuBGType.B0_None;
            mSubMenu.mode = (int)SubMenu.exMode.smMain;
			mSubMenu.visible = true;
		}
		else if (btnName == "Garage_Back") {
			hideAll();
			gameServer.SelectBackGround(2);
            bgtype = (int)MenuBGType.B0_None;
            mSubMenu.mode = (int)SubMenu.exMode.smMain;
			mSubMenu.visible = true;
		}
		else if (btnName == "MyItems_Abandon") {
			
			// Read before hideAll, which would reset mSubMenu.selected to 0.
			int selected = mSubMenu.selected; 
			
			hideAll();
			
			StartCoroutine(requestAbandonItems(selected));
			mLoadFrame.randomText();
			mLoadFrame.visible = true;
		}
		else if (btnName == "Shop_Back") {
			hideAll();
            mSubMenu.mode = (int)SubMenu.exMode.smMain;
			mSubMenu.visible = true;
		}
		else if (btnName == "SmsShop_Back") {
			hideAll();
            mSubMenu.mode = (int)SubMenu.exMode.smSMS;
			mSubMenu.visible = true;
		}
		else if (btnName == "Shop_MoneyBuy") {
			// Purchases are refused once 200 or more slots are in use.
			if ((gameServer.slots.Count >= 200)) {
				mShop.msg = gameServer.lan.str("BAG_FULL");
			}else{
			// Captured before hideAll for the same reason as in MyItems_Abandon; requestShopBuy
			// reads mSubMenu.items, the list createGameServer took from gameServer.items.
			int selected = mShop.selected;
			Debug.Log("BUY:" + selected);
			
			hideAll();
			StartCoroutine(requestShopBuy(selected));
 			mLoadFrame.setText(2);
			mLoadFrame.visible = true;}
		}
		else if (btnName == "Shop_RMBBuy") {
			if ((gameServer.slots.Count >= 200)) {
				mShop.msg = gameServer.lan.str("BAG_FULL");
			}else{
			int selected = mShop.selected;
			
		 
			
			// Price comes from mTankLevelRMB keyed by the item's level; levels of 11 and above
			// leave without buying or resetting the shop.
			Item item = (Item)gameServer.items[selected];
			
			Debug.Log(item.tmpl); 
 
			int iTmpid = item.tmpl;
 			
			foreach(KeyValuePair<int , int> kv in gameServer.mTankLevelRMB){
				Debug.Log("key: " + kv.Key + "\t\t\t\tvalue: " + kv.Value); 
			}
			Debug.Log(item.level + "\tmTankLevelRMB: " + gameServer.mTankLevelRMB.Count);
			if(item.level >= 11){
				return;
			}
			int iRMB = gameServer.mTankLevelRMB[(item.level)];
			
			Debug.Log("index: " + selected + "\t\tlevel: " + item.level + "\tShop_RMBBuy\t\tiRMB: " + iRMB);
  
 			Recharge(iTmpid, mShop.iTmpName, iRMB);
		 
			// Resets the shop selection and returns to mode 2 or 0 depending on changeState, as
			// onShopBuy does.
			mShop.selected = -1;
			mShop.iTmpId = -1;
			mShop.iTmpName = string.Empty; 
			if (mShop.changeState) {
				mShop.mode = 2;
			} else {
				mShop.mode = 0;
			}
			mShop.visible = true;}
		}
		else if (btnName == "Shop_MoneySmSBuy") {
 			hideAll();
			int iTmpid = mShop.iTmpId;
			int iTmpMoney = mShop.iTmpMoney;
			string itmpName = mShop.iTmpName;
			// Template 3100, the one BuySeniorVip opens, is refused when the player is already
			// VIP.
			if((iTmpid == 3100) && (gameServer.myPlyData.vip == 1)){
				mShop.msg = gameServer.lan.str("IS_VIP");
			}else{
			// The bag limit applies only to templates strictly between 3013 and 3100.
			if ((gameServer.slots.Count >= 200) && (iTmpid>3013) && (iTmpid<3100)) {
				mShop.msg = gameServer.lan.str("BAG_FULL");
			}else{
 				Recharge(iTmpid,itmpName,iTmpMoney);
			}
			}
			mShop.selected = -1;
			mShop.iTmpId = -1;
			mShop.iTmpName = string.Empty;
			if (mShop.changeState) {
				mShop.mode = 2;
			} else {
				mShop.mode = 0;
			}
			mShop.visible = true;
		}
		else if (btnName == "Shop_MakeMoney") {
 			hideAll();
			StartCoroutine( requestIphoneStore());
 			mLoadFrame.setText(1);
			mLoadFrame.visible = true;
		}
		else if (btnName == "Shop_YDMakeMoney") {
			hideAll();
            mSubMenu.mode = (int)SubMenu.exMode.smYD;
			mSubMenu.visible = true;
		}
		
		else if (btnName == "FindPass_Name") {
			hideAll();
			StartCoroutine( requestFindPassName());
			mLoadFrame.randomText();
			mLoadFrame.visible = true;
		}
		else if (btnName == "FindPass_Mail") {
			hideAll();
			StartCoroutine(requestFindPassMail());
			mLoadFrame.randomText();
			mLoadFrame.visible = true;
		}	
		else if(btnName == "SubMenu_TOP10") {
			hideAll();
			mLoadFrame.randomText();
			mLoadFrame.visible = true;
			gameServer.requestTop10();
		}

			else if(btnName == "Shop_Login91") {
				// Both 91 login buttons only call into the Android activity.
				Login91Sdk ();
			} else if(btnName == "Btn_Login91Plat") {
				Login91Plat ();
			} else if (btnName == "Top10Frame_OK") {
			hideAll();
			 
			mGarage.visible = true;
			mGarage.mode = 0;
			mGarage.tankShow.show();
			mGarage.refreshItems();
			Debug.Log(GameServer.i.curComponentTankID);
			// A tank remembered from the research path resets the garage camera, found by the
			// object name "Camera", and then forgets the tank.
			if (GameServer.i.curComponentTankID != -1) {
				GarageCamCtrl cam = GameObject.Find("Camera").GetComponent<GarageCamCtrl>();
				cam.ResetDisAndAngleX();
				GameServer.i.curComponentTankID = -1;
			}
		} else if(btnName == "SubMenu_QQWeiboFollow"){
			Application.OpenURL ("http://t.qq.com/exampleGame");
		}
		
		else if (btnName == "ModeSelect_Back") {
			hideAll();
			 
			mMainMenu.visible = true;
		}
		else if (btnName == "ModeSelect_Easy") {
			gameServer.singleGameHardLevel = 0;
			
			// Seeds Unity's random generator from a hash of the current time text before picking a
			// random scene.
			Random.seed = System.DateTime.Now.ToString().GetHashCode();
			currentSelected = gameScenes[Random.Range(0, gameScenes.Length)].name;
			currentSelected = "BrickWalls";

			hideAll();
			// Unsubscribes before loading so the server's callbacks no longer reach this menu.
			clear();
			mLoadFrame.randomText();
			mLoadFrame.visible = true;
			gameServer.loadScene(currentSelected);
		}
		else if (btnName == "ModeSelect_Normal") {
			gameServer.singleGameHardLevel = 1;
			// Normal difficulty also logs out and marks the server offline before loading.
			gameServer.logout();
			Random.seed = System.DateTime.Now.ToString().GetHashCode();
			currentSelected = gameScenes[Random.Range(0,gameScenes.Length)].name;
			currentSelected="Alamein";
			hideAll();
			clear();
			gameServer.online = false;
			mLoadFrame.randomText();
			mLoadFrame.visible = true;
			gameServer.loadScene(currentSelected);
		}  
		else if (btnName == "ModeSelect_Hard") {
			gameServer.singleGameHardLevel = 2;
			Random.seed = System.DateTime.Now.ToString().GetHashCode();
			currentSelected = gameScenes[Random.Range(0, gameScenes.Length)].name;
			
			hideAll();
			clear();
			mLoadFrame.randomText();
			mLoadFrame.visible = true;
			gameServer.loadScene(currentSelected);
		}
	 
		else if (btnName == "Rank_Promotion") {
 			gameServer.promotionRank();
		}
		
		else if (btnName == "Btn_About") {
   			hideAll();
 			mAboutFrame.mode = (int)AboutFrame.exMode.amHelp;
			mAboutFrame.visible = true;
			}
		else if (btnName == "Btn_Help") {
			hideAll();
 			mAboutFrame.mode = (int)AboutFrame.exMode.amRule;
			mAboutFrame.visible = true;
		}
		else if (btnName == "Btn_MsgBoard") {
			hideAll();
 			mAboutFrame.mode = (int)AboutFrame.exMode.amMsg;
			mAboutFrame.visible = true;
		}
		else if (btnName == "Btn_More") {
			// External link depends on isTno; other values do nothing.
			if(isTno==1)
				Application.OpenURL ("http://game.10086.cn/a/");
			else if(isTno==3)
				Application.OpenURL ("http://wapgame.189.cn/hd/yx?CAF=20110041");
		}
		else if (btnName == "Btn_Setting") {
			hideAll();
			mOptionMenu.showTeammateName = gameServer.cfg.teamName;
			AudioListener.volume = gameServer.cfg.soundVolume;
			LodChecker.factor = gameServer.cfg.lodfactor;
			mOptionMenu.visible = true;
			mOptionMenu.mode = (int)OptionMenu.exMode.omBack;
			// Lets the option menu return to the sub menu.
			mOptionMenu.prevFrame = mSubMenu;
		}
		
		
		else if (btnName == "Btn_EXIT") {
			
			// Exit differs by isTno: two values show a confirmation in the about frame, all others
			// log out and quit at once.
			if(isTno==1)
			{

				hideAll();
				gameServer.SelectBackGround(0);	
				mAboutFrame.imgTex = exitTex;
				mAboutFrame.mode = (int)AboutFrame.exMode.amExit;
				mAboutFrame.visible = true;
			}else if(isTno==3){
				hideAll();
				mAboutFrame.imgTex = exitTex;
				mAboutFrame.mode = (int)AboutFrame.exMode.amExitShow;
				mAboutFrame.visible = true;
	 		}else
			{
				gameServer.logout();
				Application.Quit ();
			}
		}
		else if (btnName == "MainMenu_EXIT") {
 				Application.Quit ();
		}
		
		 
	}
	
	void onMapSelected(int index)
	{
		// Out-of-range indexes clear the selection instead of throwing.
		if (index >= 0 && index < gameScenes.Length) {
			currentSelected = gameScenes[index].name;
		} else {
			currentSelected = string.Empty;
		}
	}
	
	void onItemEquiped(int on,int off)
	{
		gameServer.equipItem(on, off);
	}
	
	// net listeners
	void onConnectedFailed(string msg)
	{
		// msg is a language key translated through lan.str; the connection is dropped and the main
		// menu shown.
		bgtype = (int)MenuBGType.B0_None;
		gameServer.disconnect();
 		hideAll();
		mMainMenu.msg = gameServer.lan.str(msg);
		mMainMenu.visible = true;
		mRoomList.selectedRoom = 0;
	}
	
	void onConnected(string msg)
	{
		// A saved user name triggers automatic login; otherwise an account is registered with no
		// name and a random password.
		if (gameServer.cfg.userName.Length > 0) {
			// login
			mProfileFrame.userName = gameServer.cfg.userName;
			mProfileFrame.password = gameServer.cfg.userPass;
			mProfileFrame.mode = (int)ProfileFrame.pfMode.pmLogin;
 			if(isValidName(gameServer.cfg.userName))
					gameServer.loginAccount(mProfileFrame.userName, mProfileFrame.password,isTno);
   		} else {
			// self register
			mProfileFrame.password = System.Guid.NewGuid().ToString("N").Substring(0, 16);
			// onLoginOK later writes the config, so this generated password is only saved once
			// login succeeds.
			gameServer.cfg.userPass = mProfileFrame.password;
	 		gameServer.registerAccount(string.Empty, gameServer.cfg.userPass, string.Empty);
		}
	}
	
	void onLoginOK(string msg)
	{ 
		// Asks for the current tank's parts before the menus change.
		gameServer.GetUserTankParts(gameServer.myPlyData.tmpl.meshID);
		 
		hideAll();
 
		mSubMenu.plyNum = gameServer.myPlyData.playerNum;
		mSubMenu.rmNum = gameServer.myPlyData.roomNum;
		mSubMenu.plyName = gameServer.myPlyData.name;
		mSubMenu.registed = gameServer.myPlyData.registed;
		mSubMenu.money = gameServer.myPlyData.money;
		mSubMenu.kills = gameServer.myPlyData.kills;

		mSubMenu.flag = gameServer.lan.ctryFlag(gameServer.myPlyData.country);
		
		// Saves the password that just worked so the next connect can log in automatically.
		gameServer.cfg.userPass = mProfileFrame.password;
		gameServer.cfg.write();
		
 
		bgtype = (int)MenuBGType.B0_None;
		
		if(!Inputlogin){
		mSubMenu.mode = (int)SubMenu.exMode.smMain;
		mSubMenu.visible = true;}
		else
		{
			onBtnClicked("SubMenu_QuickGame");
		}
		// Runs after the screen is chosen, on both login paths.
		gameServer.UserSignINS();
	}
	
	void onLoginFailed(string msg)
	{
		hideAll();
		gameServer.SelectBackGround(3);
		mProfileFrame.msg = gameServer.lan.str(msg);		
		// A version mismatch switches the profile frame to its upgrade mode, whose NeedUpgrade
		// button opens the download.
		if(msg.CompareTo("VERSION_WRONG")==0)
		{
		  bgtype=(int)MenuBGType.B0_None;
		  mProfileFrame.mode = (int)ProfileFrame.pfMode.pmUpgrade;
		}
		mProfileFrame.visible = true;
	}
	
	void onNetDataChanged(string msg)
	{
		// Mirrors the player's stats and flag into the sub menu without changing what is visible.
		mSubMenu.plyNum = gameServer.myPlyData.playerNum;
		mSubMenu.rmNum = gameServer.myPlyData.roomNum;
		mSubMenu.plyName = gameServer.myPlyData.name;
		mSubMenu.registed = gameServer.myPlyData.registed;
		mSubMenu.money = gameServer.myPlyData.money;
		mSubMenu.kills = gameServer.myPlyData.kills;
		mSubMenu.flag = gameServer.lan.ctryFlag(gameServer.myPlyData.country);
	}
	
	void onJoinRoom(string msg)
	{
		hideAll();
		
		// A non-empty msg is a failure key shown over the room list; an empty msg means the join
		// worked.
		if (msg.Length > 0) {
			mSubMenu.msg = gameServer.lan.str(msg);
			mSubMenu.visible = true;
			mSubMenu.mode =(int) SubMenu.exMode.smRooms;
			return;
		}
		
		// clear all
		clear();
		// waiting for peer
		mLoadFrame.randomText();
		mLoadFrame.visible = true;
		
		// load scene when all ready
		currentSelected = gameScenes[gameServer.myPlyData.map].name;
		gameServer.loadScene(currentSelected);
	}
	
	void onRoomListChanged(string msg)
	{
		hideAll();
		mSubMenu.mode = (int)SubMenu.exMode.smRooms;
		mSubMenu.visible = true;
	}
	
	void onRoomPlayerChanged(string msg)
	{

	}
	
	void onMyItemsChanged(string msg)
	{
		mGarage.refreshItems();
		// FireCtrl is optional on this object; when present its cooldown follows the player's
		// hdtime.
		FireCtrl firectrl=this.GetComponent<FireCtrl>();
 		if (null!=firectrl){
			firectrl.setFireCDTime(gameServer.myPlyData.hdtime);
		}
	}

	void onShopChanged(string msg)
	{
		hideAll();
		mShop.refreshItems();
		
		// After a refresh, the item for iTmpId is preselected only when its index is above 0.
		if (mShop.mode == 1 && mShop.iTmpId > 0 && gameServer.getItemIndex(mShop.iTmpId) > 0) {
			mShop.selected = gameServer.getItemIndex(mShop.iTmpId);
			Debug.Log(mShop.selected);
 		}
  		mShop.visible = true;
	}
	
	public void showSmsMarkRsponse()
	{
		// Shows the SMS list in the sub menu with no item selected and the first SMS entry chosen.
		hideAll();
		mSubMenu.selected = -1;
		mSubMenu.iSmsSelected = 0;
		mSubMenu.mode = (int)SubMenu.exMode.smSMS;
		mSubMenu.visible = true;
	}
	
	void onShopBuy(string msg)
	{
		// Plays the money sound and refreshes money and gold before showing the result message in
		// the shop.
		moneymusic.Play();
		mSubMenu.money = gameServer.myPlyData.money;
		mSubMenu.gold = gameServer.myPlyData.gold;
		hideAll();
		mShop.msg = gameServer.lan.str(msg);
		if (mShop.changeState) {
			mShop.mode = 2;
		} else {
			mShop.mode = 0;
		}
		mShop.visible = true;
	}
	
	void onAbandonItems(string msg)
	{
		moneymusic.Play();
		mGarage.msg = gameServer.lan.str(msg);
	}
	
	void onSvrMsgRec(int lvl, string msg)
	{
		// lvl is ignored; the raw text, untranslated, is copied to six frames at once.
		mMainMenu.msg = msg;
		mSubMenu.msg = msg;
		mLoadFrame.msg = msg;
		mProfileFrame.msg = msg;
		mAboutFrame.msg = msg;
		mShop.msg = msg;
	}

	void onIStoreChanged(string msg)
	{
		hideAll();
		mSubMenu.msg = gameServer.lan.str(msg);
		mSubMenu.mode = (int)SubMenu.exMode.smShop;
		mSubMenu.visible = true;
	}

	void onIStoreBuy(string msg)
	{
  		hideAll();
		mSubMenu.msg = gameServer.lan.str(msg);
		mSubMenu.money = gameServer.myPlyData.money;
		mSubMenu.mode = (int)SubMenu.exMode.smShop;
    	mSubMenu.visible = true;
	}

	void onTop10List(string msg)
	{
		hideAll();
		mProfileFrame.showtop = 1;
		mProfileFrame.visible = true;
	}

	void onFindPassEnd(string msg)
	{
    	hideAll();
		// An empty result is treated as success and shown as "OK".
		mProfileFrame.msg = msg.Length == 0 ? "OK" : msg;
		mProfileFrame.mode = (int)ProfileFrame.pfMode.pmMessage;
		mProfileFrame.visible = true;
	}
	
	void onResearchChanged(string msg)
	{
		Debug.Log("============== onResearchChanged ==========================");
		hideAll();
		
		// When neither reference exists the research view is not opened.
		if (null == mGarage.tankShow && null == tankShow) {
			Debug.Log ("======================= TEST");
			mGarage.tankShow = tankShow;
			return;
		}
 		Debug.Log("=======================");
 		
		mGarage.tankShow.show();
		mGarage.RefreshResearch();	
		// The garage callbacks below keep the garage in the same mode 5 this handler opens.
		mGarage.mode = 5;
		mGarage.visible = true;
		mGarage.ResearchRotate();
	}
	void onGarageBuySuccess(string msg)
	{
		Debug.Log("============== onGarageBuySuccess ==========================");
		mGarage.ResearchBuySuccess(msg);	
		mGarage.mode = 5;
	}
	void onGarageBuyError(string msg)
	{
		Debug.Log("============== onGarageBuyError ==========================");
		mGarage.ResearchBuyError(msg);	
		mGarage.mode = 5;
	}
	
	void onGarageUseSuccess(string msg)
	{
		Debug.Log("============== onGarageUseSuccess ==========================");
		mGarage.ResearchUseSuccess(msg);	
		mGarage.mode = 5;
	}
	
	void onGarageUseError(string msg)
	{
		Debug.Log("============== onGarageUseError ==========================");
		mGarage.ResearchUseError(msg);	
		mGarage.mode = 5;
	}
	
	public void backToMainmenu()
	{
		hideAll();
		bgtype = (int)MenuBGType.B0_None;
        gameServer.SelectBackGround(2);
        mMainMenu.visible = true;
	}
	
	// async send operation
	IEnumerator startConnect()
	{
		// Short delay before connecting; if the server is missing or already online the main menu
		// is shown instead.
		yield return new WaitForSeconds(0.1f);

		if (gameServer != null && !gameServer.online) {
			gameServer.connect();
		} else {
			backToMainmenu();
		}
	}

	IEnumerator requestRoomList()
	{
		// wait 1 second
		yield return new WaitForSeconds(1.0f);

		if (gameServer != null && gameServer.online) {
			// Requests rows from pageSize*pageIndex up to pageSize*(pageIndex+1); with pageSize 10
			// and page 0 that is 0 to 10.
			gameServer.requestRoomList(mSubMenu.pageSize * mSubMenu.pageIndex, mSubMenu.pageSize * (mSubMenu.pageIndex + 1));
		} else {
			backToMainmenu();
		}
	}
	
	IEnumerator requestMyItems()
	{
		// wait 1 second
		yield return new WaitForSeconds(1.0f);
		
		// Each request coroutine waits, then sends only if the server is online, and otherwise
		// returns to the main menu.
		if (gameServer != null && gameServer.online) {
			gameServer.requestMyItems();
		} else {
			backToMainmenu();
		}
	}

	IEnumerator requestShop()
	{
		// wait 1 second
		yield return new WaitForSeconds(1.0f);
		
		if (gameServer != null && gameServer.online) {
			gameServer.requestShop();
		} else {
			backToMainmenu();
		}
	}

	IEnumerator requestShopBuy(int index)
	{
		// wait 1 second
		yield return new WaitForSeconds(1.0f);
		
		// The item is looked up by index before the online check, after the one-second wait.
		Item item = mSubMenu.items[index] as Item;

		if (gameServer != null && gameServer.online) {
			gameServer.requestShopBuy(item.id, true);
		} else {
			backToMainmenu();
		}
	}
	
	IEnumerator requestAbandonItems(int index)
	{
		// wait 1 second
		yield return new WaitForSeconds(1.0f);
		
		if (gameServer != null && gameServer.online) {
			gameServer.abandonItems(index);
		} else {
			backToMainmenu();
		}
	}

	IEnumerator requestIphoneStore()
	{
		yield return new WaitForSeconds(0.1f);

		if (gameServer != null && gameServer.online) {
			gameServer.requestIphoneStore();
		} else {
			backToMainmenu();
		}
	}

	IEnumerator requestFindPassName()
	{
		// wait 1 second
		yield return new WaitForSeconds(1.0f);
		
		if (gameServer != null && gameServer.online) {
			// Looks up by name only; the literal "null" fills the unused field, and by mail it
			// fills the name.
			gameServer.requestFindPassword(mProfileFrame.regName, "null");
		} else {
			backToMainmenu();
		}
	}

	IEnumerator requestFindPassMail()
	{
		// wait 1 second
		yield return new WaitForSeconds(1.0f);

		if (gameServer != null && gameServer.online) {
			gameServer.requestFindPassword("null", mProfileFrame.regMail);
		} else {
			backToMainmenu();
		}
	}
	
	//--------------------------------------------------
	// seperate al fransms of GUI
	protected void background()
	{
		// showbgimg takes precedence; in that case backgroundTex is drawn only for B0_None and the
		// 3D view is not drawn.
		if (gameServer.showbgimg) {
	    if(bgtype==(int)MenuBGType.B0_None){
 			 if (backgroundTex) {
				GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), backgroundTex);
			}
		}
		}else if (gameServer.show3dbgimg && showCamera.targetTexture != null && showCamera.targetTexture.IsCreated()) {
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), showCamera.targetTexture);
		}
	}
	
	/// <summary>
	/// Always returns false so validators can return its result directly.
	/// </summary>
	private bool _profileErrorMsg(string msg)
	{
			hideAll();
		    mProfileFrame.msg = msg;
            mProfileFrame.visible = true;
            return false;
    }
	
	protected bool checkRegInfo()
	{
		// Checks run in order and stop at the first failure: name of at least 2 characters, no
		// blocked substrings, password non-empty and at least 6 characters, both passwords equal,
		// mail containing both "@" and ".".
		if (mProfileFrame.regName.Length < 2) {
			return _profileErrorMsg(gameServer.lan.str("Please Enter More Than 2 Chars"));
		}
		
		string[] forbiddenWords = new string[] { "nettest", "tankman" };
		string nameInLower = mProfileFrame.regName.ToLower();
		foreach (string word in forbiddenWords) {
			if (nameInLower.Contains(word)) {
				return _profileErrorMsg("[" + mProfileFrame.regName + "] " + gameServer.lan.str("WRONG_PASSWORD"));
			}
		}
		
		if (mProfileFrame.regPass.Length <= 0) 	{
			return _profileErrorMsg(gameServer.lan.str("Passwordempty"));
		}
		
		if (mProfileFrame.regPass.Length <= 5) {
			return _profileErrorMsg(gameServer.lan.str("Password8chars"));
        }
        
		if (!mProfileFrame.regPass.Equals(mProfileFrame.regPass2)) {
			return _profileErrorMsg(gameServer.lan.str("Passwordsarenotsame"));
        }
        
        if (mProfileFrame.regMail.Length <= 0) 	{
			return _profileErrorMsg(gameServer.lan.str("Emailempty"));
        }
        
        if (!mProfileFrame.regMail.Contains("@") || !mProfileFrame.regMail.Contains(".")) {
 			return _profileErrorMsg(gameServer.lan.str("InvalidEmail"));
        }
        
		return true;
	}

	protected bool isValidName(string name)
	{
		// A stored password equal to this fixed string skips both name checks.
		if (gameServer.cfg.userPass == "YOUR_ADMIN_PASS_HASH") {
			return true;
		}

		if (name.Length < 2) {
			hideAll();
		    mProfileFrame.msg = gameServer.lan.str("Please Enter More Than 2 Chars");
            mProfileFrame.visible = true;
            return false;
		}

		string[] forbiddenWords = new string[] { "nettest", "tankman" };
		// Lower-casing makes the blocked-word match case-insensitive, so "TankMan1" is refused.
		string nameInLower = name.ToLower();
		foreach (string word in forbiddenWords) {
			if (nameInLower.Contains(word)) {
				hideAll();
				mProfileFrame.msg ="[" + name + "] " + gameServer.lan.str("WRONG_PASSWORD");
        		mProfileFrame.visible = true;
				return false;
			}
		}
		return true;
	}

	public void Recharge(int selected,string shopname,int money)
	{
		// Maps the price to a fee in hundredths and a pay code, e.g. 25 gives fee 2500; amounts
		// not listed leave fee 0 and the code empty.
		string PHONE = "106588992";
		int fee = 0;
		string otpid = string.Empty;
		
		switch(money)
		{
		case 2:otpid="YOUR_PAYCODE_001";fee=200;break;
		case 4:otpid="YOUR_PAYCODE_002";fee=400;break;
		case 6:otpid="YOUR_PAYCODE_003";fee=600;break;
		case 25: fee=2500;otpid="YOUR_PAYCODE_009";break;
		case 30: fee=3000;otpid="YOUR_PAYCODE_010";break;
		case 50: fee=5000;otpid="YOUR_PAYCODE_011";break;
		case 80: fee=8000;otpid="YOUR_PAYCODE_012";break;
		case 100: fee=10000;otpid="YOUR_PAYCODE_013";break;
		}
	
  		string orderID = string.Empty;
		string msg = string.Empty;
		// For isTno 1 nothing is sent when fee is 0, so only the listed amounts can buy.
		if (isTno == 1) {
			if (fee > 0) {
					// Order ID is the template ID, the time and random digits; template 12 at day
					// 05, 13:04:09 with four digits gives "1205130409" followed by those digits.
					orderID = selected.ToString() + System.DateTime.Now.ToString ("ddHHmmss") + GetRandomStr (4);
					msg = "YOUR_SMS_APP_ID" + otpid + "1000000000000000000000" + orderID;
					Debug.Log (msg);
					SendMsg(PHONE,msg);
					SendSmsBuyReq (fee, orderID);
			}
		} else if (isTno == 2) {
				orderID = selected.ToString() + System.DateTime.Now.ToString ("yyMMddHHmmss") + GetRandomStr (14);
				Debug.Log (orderID);
				SendSmsBuyReq (selected, orderID);
				SendUniFee(orderID , shopname , money);
		} else if (isTno == 4) {
			orderID = selected.ToString () + System.DateTime.Now.ToString ("ddHHmmss") + GetRandomStr (6);
			Debug.Log (orderID);
			SendSmsBuyReq (selected, orderID);
			Fee91Sdk (orderID , money);
		} else if (isTno == 7) {
			orderID = selected.ToString () + System.DateTime.Now.ToString ("ddHHmmss") + GetRandomStr (10);	
			Debug.Log (orderID);
			SendSmsBuyReq (selected, orderID);
			SendJarKYSJ (orderID,selected , money * 100);
		}else if (isTno == 3 || isTno == 8) {
			// This route's ID holds no template; the request sent to the server appends "F" and
			// the amount, e.g. "1130409" plus two digits, then "F30".
			orderID = "1" + System.DateTime.Now.ToString("HHmmss") + GetRandomStr(2);
            SendSmsBuyReq(selected, orderID+"F"+money.ToString());
            SendJarFee(orderID, money.ToString(), false);
        }
	}
	
	private void SendMsg(string number,string msg)
	{
		// Calls the static Java method SMSSend with the number and text as its two arguments.
		AndroidJavaClass jarc = new AndroidJavaClass("com.jc.tankandroid.SMSActivity");
        jarc.CallStatic("SMSSend", new string[]{number , msg});
	}
	
	private void SendJarKYSJ(string sid,int selectid , int fee)
	{
		// Amount is converted to hundredths by the caller, e.g. 6 becomes 600.
		jaro.Call("startPay" , new string[]{sid ,  selectid+"" ,fee + ""});
	}
	
	private void SendUniFee(string sid,string name, int money )
	{
		jaro.Call ("UniPayFee", new string[]{sid,name,money + ""});
	}
	
	private void SendJarFee(string sid,string fee,bool issms)
	{
		// Picks the activity's SMS or regular pay method; Recharge always passes false.
		if(issms)
		  jaro.Call("SmsPay", new string[]{sid , fee});
		else
		 jaro.Call("Pay" , new string[]{sid , fee});
	}
	
	private void Login91Sdk()
	{
		jaro.Call ("TestNdLogin2");
	}
	
	private void Login91Plat()
	{
		jaro.Call ("TestNdLogin");
	}
	
	private void Fee91Sdk(string sid , int money)
	{
		jaro.Call("TestNdUniPayForCoin" , new string[]{sid , money + ""});
	}
	
	private string GetRandomStr(int digit)
	{
		// Builds the string one character at a time from the digit string, so the result never
		// contains 0.
		System.Random randomR = new System.Random();
		string str1 = "123456789";
		string rs="";
        for (int i = 1; i <= digit; i++)
        {
			rs += str1.Substring(randomR.Next(0, str1.Length - 1), 1);
        }
		return rs;
	}
	
	public void quickEnterGame()
	{
		// Joins a random room with the current player's ID and name, showing the load frame
		// meanwhile.
		hideAll();
		mLoadFrame.randomText();
		mLoadFrame.visible = true;
		gameServer.joinRandomRoom(gameServer.myPlyData.id, mProfileFrame.userName);
	}
	public void SendSmsBuyReq(int money, string id)
	{
		// The first argument goes to moneySmsRelive unchanged; Recharge passes the fee in one
		// route and the template ID in the others.
		gameServer.moneySmsRelive(money, id);
		moneymusic.Play();
	}
	

	
	public GameServer getGameServer()
	{
		return gameServer;
	}

	public void OnBuyTankForCmp(string msg, int selected) {
		Debug.Log ("OnBuyTankForCmp\t" + selected);
		hideAll();
		mShop.mode = 1;
		mShop.shoptype = 0;
		mShop.iTmpId = GameServer.i.curComponentTankID;
		// Keeps the garage's index; onShopChanged may replace it when the tank's own index is
		// above 0.
		mShop.selected = selected;
		StartCoroutine(requestShop());
		mLoadFrame.randomText();
		mLoadFrame.visible = true;
	}

	public void BackToSubMenu() {
		// Reuses the online-button path: the load frame shows, a connect starts and login runs
		// again.
		onBtnClicked("MainMenu_Online");
		Debug.Log("============");
	}
}
