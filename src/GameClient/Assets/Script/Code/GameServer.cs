/*
 * Keeps one client link to a game server for the whole session. It builds request packets, reads
 * the server's replies every frame and turns them into updates to shared player, room, item and
 * shop state, plus C# events for the interface and for GameMaster. A TCPConnecter does the socket
 * work. connect() wires up its callbacks, and once onConnectOK sets online, Update ages timed item
 * slots, handles every queued packet through onReadPacket, and sends a heartbeat about once a
 * second. Each reply starts with three Int32 values; the second picks the command and the third
 * the error code. Each case must then read fields in exactly the order the server wrote them.
 * In-match messages go to GameMaster.Instance and are dropped when no GameMaster exists.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("TankLogic/GameServer")]
public class GameServer : MonoBehaviour
{
	/// <summary>
	/// Static handle to the running instance. It is set in Start, not Awake, so code that reads it
	/// before this component's Start has run sees null.
	/// </summary>
	public static GameServer 		i;
	/// <summary>
	/// Version string written first in the auth, register and login packets.
	/// </summary>
	public string 					ver = "tank1.0.9";
	/// <summary>
	/// connect() returns without doing anything while this is empty or port is zero or less.
	/// </summary>
	public string 					ip = String.Empty;
	public int 						mode = 0;
	public int						racemode = 0;
	public enum RaceMode { ExPolite, ExTeam, ExDie }
	public int 						port = 0;
	/// <summary>
	/// Set by onConnectOK and cleared by disconnect, onConnectFailed and onDisconnected. Update,
	/// sentPacket and OnApplicationPause do nothing while it is false.
	/// </summary>
	public bool 					online = false;
	/// <summary>
	/// Cleared by connect() and set by onConnectOK. After ten seconds, checkOnline reads it to
	/// decide whether the attempt timed out.
	/// </summary>
	public bool						hasConnected = false;
	/// <summary>
	/// Smoothed round-trip estimate in milliseconds, updated by onReadPktMultiThread.
	/// </summary>
	public float					ping = 0f;
	/// <summary>
	/// Copied into GameMaster on each scene load, but only when playing offline.
	/// </summary>
	public int						singleGameHardLevel = 0;
	/// <summary>
	/// Set from SystemInfo.deviceUniqueIdentifier in Start and sent with registration requests.
	/// </summary>
	public string 					deviceID = String.Empty;
	/// <summary>
	/// Not created here, so it must be assigned before Start calls cfg.read(). The login and
	/// store-purchase replies write adShow or userName into it and call cfg.write().
	/// </summary>
	public ConfigParser				cfg;
	public NetTester				tester;
	/// <summary>
	/// Shared record of the local player. Login, join, scene, item, sign-in and parts replies fill
	/// it, and most outgoing packets read its id.
	/// </summary>
	public PlayerNetData 			myPlyData = new PlayerNetData();
	/// <summary>
	/// Room entries, rebuilt or appended by USER_ROOM_LIST. USER_SVR_DATA updates their player
	/// counts in place.
	/// </summary>
	public System.Collections.ArrayList 	rooms = new System.Collections.ArrayList();
	/// <summary>
	/// Slot entries rebuilt by USER_MY_ITEMS and aged each online frame by updateSlotsTime.
	/// </summary>
	public System.Collections.ArrayList 	slots = new System.Collections.ArrayList();
	/// <summary>
	/// Shop Item entries rebuilt by USER_SHOP and searched by getItemIndex.
	/// </summary>
	public System.Collections.ArrayList 	items = new System.Collections.ArrayList();
	/// <summary>
	/// Filled with fixed entries by ReadSmsItem during Start.
	/// </summary>
	public System.Collections.ArrayList 	smsitems = new System.Collections.ArrayList();
	public System.Collections.ArrayList 	istores = new System.Collections.ArrayList();
	/// <summary>
	/// Kill ranking from USER_TOP10; topRanks below holds the rank ranking from the same packet.
	/// </summary>
	public System.Collections.ArrayList		topKills = new System.Collections.ArrayList();
	public System.Collections.ArrayList 	topRanks = new System.Collections.ArrayList();
	/// <summary>
	/// Taken from DataMgr.lan when the field initializer runs. The top-ten case uses it to look up
	/// flags, rank icons, rank names and fonts.
	/// </summary>
	public Languager				lan = DataMgr.lan;
	public string					noticemsg = String.Empty;
	public bool						shownotice = false;
	public bool						showbgimg = false;
	public bool 					show3dbgimg = false;
	public bool 					showOption = false;
	public bool						isGameOver = false;
	public int						iGameEndKills = 0;
	public int						allrewardMoney = 0;
	public int						curComponentTankID = -1;
	public int						curComponentTmpl = -1;
	/// <summary>
	/// Written from the RSP_PARTS reply through the static instance i.
	/// </summary>
	public int						existTank = -1;
	
	/// <summary>
	/// Sign-in reward rows parsed from the SIGNINS string; created in Start.
	/// </summary>
	public List<DaySignedItem>		mDaySignedItems;
	/// <summary>
	/// Tank-part goods parsed from the second string of RSP_PARTS; created in Start.
	/// </summary>
	public List<TankGoods>			mTankCmpGoods;
	/// <summary>
	/// Set true after a successful login that had a listener. The next RSP_PARTS reply skips
	/// onResearchChanged and clears the flag, so a parts fetch right after login does not raise a
	/// research change.
	/// </summary>
	public bool						bGetTankPartsAfterLoginOK;
	public bool						Bool_SoundOnGUI = false;
	/// <summary>
	/// Filled from the tank,price string at the end of USER_SHOP. It is created in Start, so a shop
	/// reply before Start has run would find it null.
	/// </summary>
	public Dictionary<int,int>		mTankLevelRMB; //Tank.tmpl ,price
	
	/// <summary>
	/// Every event below uses this signature. The string is empty or a status word on success, and
	/// the CMD_ERR name on failure.
	/// </summary>
	public delegate void		OnConnectedCallback(string msg);
	public event OnConnectedCallback 	onConnectedFailed;
	public event OnConnectedCallback 	onConnected;
	public event OnConnectedCallback 	onLoginOK;
	public event OnConnectedCallback 	onLoginFailed;
	public event OnConnectedCallback 	onJoinRoom;
	public event OnConnectedCallback 	onDisconnect;
	public event OnConnectedCallback 	onNetDataChanged;
	public event OnConnectedCallback 	onRoomListChanged;
	public event OnConnectedCallback 	onRoomPlayerChanged;
	public event OnConnectedCallback 	onMyItemsChanged;
	public event OnConnectedCallback 	onShopChanged;
	public event OnConnectedCallback 	onShopBuy;
	public event OnConnectedCallback 	onAbandonItems;
	public event OnConnectedCallback 	onIStoreChanged;
	public event OnConnectedCallback 	onIStoreBuy;
	public event OnConnectedCallback	onTop10List;
	public event OnConnectedCallback	onFindPassEnd;
	public event OnConnectedCallback	onResearchChanged;
	public event OnConnectedCallback	onBuyComponentSuccess;
	public event OnConnectedCallback	onBuyComponentError;
	public event OnConnectedCallback	onUseComponentSuccess;
	public event OnConnectedCallback	onUseComponentError;
	public delegate void		SvrMsgHandler(int lvl, string msg);
	/// <summary>
	/// Raised by GAME_SYS_MSG with the level and the UTF-8 text read from the packet.
	/// </summary>
	public event SvrMsgHandler			onSvrMsgRec;
	
	/// <summary>
	/// Created by the first connect() call and kept for later reconnects. Most request methods call
	/// mConn.send directly without checking online, so they need connect() to have run first.
	/// </summary>
	protected TCPConnecter 	mConn = null;
	/// <summary>
	/// Seconds gathered since the last heartbeat; Update resets it when it reaches one second.
	/// </summary>
	protected float 			mTimer = 0f;
	
	void Awake()
	{
		
	}
	/// <summary>
	/// Registers the instance, keeps it across scenes, creates the lists this class clears later,
	/// resets shared state, loads config and fills the SMS list. The Debug.Log calls only print
	/// environment details.
	/// </summary>
	void Start () 
	{
		mTankLevelRMB = new Dictionary<int, int>();
		i = this;
		Debug.Log(Application.dataPath);
		Debug.Log(Application.persistentDataPath);
		Debug.Log(Application.temporaryCachePath);
		Debug.Log(Application.systemLanguage);
		Debug.Log(Application.internetReachability);
		Debug.Log(Application.platform);
		Debug.Log(System.Environment.MachineName);
		Debug.Log(System.Environment.UserDomainName);
		Debug.Log(System.Environment.UserName);
		Debug.Log(System.Environment.OSVersion);
		Debug.Log(System.Environment.Version);
		Debug.Log(SystemInfo.deviceUniqueIdentifier);
		Debug.Log(SystemInfo.deviceName);
		Debug.Log(SystemInfo.deviceModel);
		Debug.Log(SystemInfo.operatingSystem);
		// Keeping the object alive across scene loads is what lets OnLevelWasLoaded hand this same
		// instance to each new GameMaster.
		DontDestroyOnLoad(this);
		
		mDaySignedItems = new List<DaySignedItem>();
		mTankCmpGoods = new List<TankGoods>();
		
		
		mConn = null;
		mTimer = 0f;
		// Player data starts from its reset state, the same state disconnect() restores.
		myPlyData.reset();
		rooms.Clear();
		smsitems.Clear();
		// Needs cfg to be assigned in advance, as it is not created anywhere in this class.
		cfg.read();
		
		deviceID = SystemInfo.deviceUniqueIdentifier;
		// Keeps the screen from dimming. OnApplicationPause restores the system setting while
		// paused and sets this again on resume.
		Screen.sleepTimeout = SleepTimeout.NeverSleep; // 不黑屏
        noticemsg = "1.09版更新内容\n1、多人主页:开放团队对抗模式,死亡竞赛模式.\n2、个人中心:增加修改密码,重新登陆功能\n---后续版本预告---\n1、开放高级坦克，增加属性\n2、开放高级道具，增加属性\n3、开放高级兵牌，增加属性\n4、开放高级地图\n5、开放夺旗模式\n3、所有多人对战模式，按名次给予资金奖励";
		
		//发送短信的物品列表
		ReadSmsItem();
	}
	
	/// <summary>
	/// Linear search of the shop list that returns the position of the first Item whose tmpl
	/// matches, or -1 when none does or the list is empty. Entries are cast with as, so anything
	/// other than an Item in the list would come back as null.
	/// </summary>
	public int getItemIndex(int tmpl)
	{
		for(int i = 0; i < this.items.Count; ++i)
		{
			Item it = this.items[i] as Item;
			if(it.tmpl == tmpl) return i;
		}
		return -1;
	}
	
	/// <summary>
	/// Picks the menu background: 3 shows the 3D background, 2 the flat image, and any other value
	/// hides both. The two flags are never both true after this call.
	/// </summary>
	public void SelectBackGround(int bgtype)
	{
		if(bgtype == 3)
		{
			show3dbgimg = true;
			showbgimg = false;
		}
		else if(bgtype == 2)
		{
			show3dbgimg = false;
			showbgimg = true;
		}
		else
		{
			show3dbgimg = false;
			showbgimg = false;
		}
	}
	
	/// <summary>
	/// Counts down each timed slot in days of real time and asks the server for a fresh item list
	/// when any slot runs out during this frame.
	/// </summary>
	void updateSlotsTime()
	{
		bool rq = false;
		for(int i = 0; i < slots.Count; ++i)
		{
			Slot slt = slots[i] as Slot;
			// Slots already at zero are skipped, so the refresh request fires only on the frame a
			// slot crosses zero, not on every frame after.
			if(slt.life <= 0f) continue;
			// The timer is kept in days: at 60 frames per second each frame adds about 1/60/86400
			// of a day. So a slot with maxLife 1.0 reaches zero after 86400 seconds of online
			// frames.
			slt.timer += ( Time.deltaTime / 24f / 3600f );
			// life is recomputed from maxLife each frame rather than decremented, and clamped at
			// zero. USER_MY_ITEMS resets timer to 0 and sets maxLife to the received life.
			slt.life = Math.Max(0f , slt.maxLife - slt.timer);
			if(slt.life <= 0f){
				rq = true;
			}
		}
		// Several slots expiring in the same frame still cause a single requestMyItems call.
		if(rq){requestMyItems ();};
	}
	
	/// <summary>
	/// Appends ten fixed SmsItem entries. The constructor arguments are passed as they stand.
	/// </summary>
	void ReadSmsItem()
	{
		SmsItem sitem1 = new SmsItem(3001,10,1,1,100,"信息提示1");
		smsitems.Add(sitem1);
		SmsItem sitem2 = new SmsItem(3002,20,2,1,200,"信息提示2");
		smsitems.Add(sitem2);
		SmsItem sitem3 = new SmsItem(3003,40,4,1,400,"信息提示3");
		smsitems.Add(sitem3);
		SmsItem sitem4 = new SmsItem(3004,60,6,1,600,"信息提示4");
		smsitems.Add(sitem4);
		SmsItem sitem5 = new SmsItem(3005,80,8,1,800,"信息提示5");
		smsitems.Add(sitem5);
		SmsItem sitem6 = new SmsItem(3006,100,10,1,1000,"信息提示6");
		smsitems.Add(sitem6);
		SmsItem sitem7 = new SmsItem(3007,140,14,1,1400,"信息提示7");
		smsitems.Add(sitem7);
		SmsItem sitem8 = new SmsItem(3008,160,16,1,1600,"信息提示8");
		smsitems.Add(sitem8);
		SmsItem sitem9 = new SmsItem(3009,200,20,1,2000,"信息提示9");
		smsitems.Add(sitem9);
		SmsItem sitem10 = new SmsItem(3010,300,30,1,3000,"信息提示10");
		smsitems.Add(sitem10);
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Nothing is aged, read or sent until onConnectOK has set online.
		if(online == false){
			return;
		}
		updateSlotsTime();
		// Keeps pulling packets until handlePacket returns null, so every packet queued by this
		// frame is handled before the heartbeat check.
		Packet pkt = mConn.handlePacket();
		while(pkt != null){
			onReadPacket(pkt);
			pkt = mConn.handlePacket();
		}
		
		// Frame time builds up until it reaches one second, then resets to zero and sends one
		// heartbeat; leftover time is dropped. At 30 frames per second, mTimer passes 1 after
		// about 30 frames, and the heartbeat goes on the next frame.
		if(mTimer < 1f){
			mTimer += Time.deltaTime;
		} else {
			mTimer = 0f;
			heartbeat();
		}
	}
	
	/// <summary>
	/// Hands this instance to the scene's GameMaster, if the scene has one. Offline, it passes the
	/// difficulty; online, it subscribes GameMaster's handlers to the connection, item and
	/// server-message events.
	/// </summary>
	void OnLevelWasLoaded(int level)
	{
		Debug.Log("OnLevelWasLoaded");
		GameObject tempGo = GameObject.Find("GameMaster");
		if(tempGo != null)
		{
			GameMaster gm = tempGo.GetComponent<GameMaster>();
			// GameMaster runs as a single-player game exactly when there is no live connection at
			// the moment the scene loads.
			gm.singleGame = !online;
			gm.gameServer = this;
			if(!online)
			{
				gm.singleGameHardLevel = singleGameHardLevel;
			}
			else
			{
				onConnectedFailed += gm.onConnectedFailed;
				onDisconnect	  += gm.onDisconnect;
				onMyItemsChanged  += gm.onMyItemsChanged;
				onSvrMsgRec		  += gm.onSvrMsgRec;
			}
		}
	}
	
	/// <summary>
	/// Ignored when offline. Online, it tells the server about the pause, lets the screen sleep
	/// while paused, and forwards the state to GameMaster when one exists.
	/// </summary>
	void OnApplicationPause(bool b)
	{
		Debug.Log("OnApplicationPause");
		if(online == false){
			return;
		}
		paused(b);
		if(b)
			Screen.sleepTimeout = SleepTimeout.SystemSetting; // 允许黑屏
		else
			Screen.sleepTimeout = SleepTimeout.NeverSleep;			
		
		if(GameMaster.Instance)
			GameMaster.Instance.networkPaused(b);		
	}
	
	/// <summary>
	/// Sends the command followed by the local time as eight bytes of DateTime.ToBinary.
	/// onReadPktMultiThread reads this same encoding back to work out ping.
	/// </summary>
	void heartbeat()
	{
		Packet pkt = new Packet();
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_HEART_BEAT);
		pkt.writeBinary(BitConverter.GetBytes(DateTime.Now.ToBinary()));
		mConn.send(pkt);
	}
	
	/// <summary>
	/// Starts a connection attempt. Success and failure arrive later through the TCPConnecter
	/// callbacks, and a ten-second watchdog covers the case where neither arrives.
	/// </summary>
	public void connect()
	{
		if(ip.Length <= 0 || port <= 0){
			return;
		}
		// The connecter is created and its four callbacks subscribed only once, so later
		// reconnects reuse the same subscriptions.
		if(mConn == null) {
			mConn = new TCPConnecter();
			mConn.onReadPacket += onReadPktMultiThread;
			mConn.onDisconnected += onDisconnected;
			mConn.onConnectOK += onConnectOK;
			mConn.onConnectFailed += onConnectFailed;
		}
		
		hasConnected = false;
		// A false return from connect raises onConnectedFailed at once, and no watchdog is
		// started.
		if(!mConn.connect(ip, port)){
			if( onConnectedFailed != null )
			{
				onConnectedFailed("Can't Connect Server");
			}
			return;
		}
		
		// Started only after connect accepted the attempt. If onConnectOK has not run within ten
		// seconds, checkOnline drops the link and reports failure.
		StartCoroutine (checkOnline());
	}
	
	IEnumerator checkOnline()
	{
		// If onConnectOK arrives first, hasConnected is true here and the coroutine ends quietly.
		yield return new WaitForSeconds(10);
		if(!hasConnected)
		{
			mConn.disconnect();
			if( onConnectedFailed != null )
			{
				onConnectedFailed("Can't Connect Server");
			}
		}
	}
	
	/// <summary>
	/// onConnected listeners run before online is set. Any sentPacket call made from inside them
	/// returns without sending, while methods that use mConn.send directly still send.
	/// </summary>
	public void onConnectOK()
	{
		if(onConnected != null){
			onConnected(String.Empty);
		}
		online = true;
		hasConnected = true;
	}
	
	/// <summary>
	/// Reports the failure, marks the client offline and closes the connecter's socket if one
	/// exists.
	/// </summary>
	public void onConnectFailed()
	{
		if(onConnectedFailed != null){
			onConnectedFailed("Can't Connect Server");
		}
		online = false;
		if(mConn != null)
			mConn.disconnect();
	}
	
	/// <summary>
	/// Player data is reset and the socket closed even when already offline. onDisconnect fires
	/// only on the transition from online to offline, so a second call raises nothing.
	/// </summary>
	public void disconnect()
	{
		myPlyData.reset();
		if(mConn != null){
			mConn.disconnect();
		}
		
		if(online == false)return;
		online = false;
		
		if(onDisconnect != null){
			onDisconnect(String.Empty);
		}
	}
	
	/// <summary>
	/// The only outgoing path here that checks online first; when offline, the packet is dropped.
	/// </summary>
	public void sentPacket(Packet pkt)
	{
		if(online == false){
			return;
		}
		mConn.send(pkt);
	}
	
	/// <summary>
	/// Sends the version, then a field written with writeDESString; no reply case for it appears in
	/// onReadPacket.
	/// </summary>
	public void Authentica()
	{
		Packet pkt = new Packet();
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_MASTER_AUTH);
		pkt.writeString(ver);
		pkt.writeDESString("");
		mConn.send(pkt);
	}
	
	/*注册Accout*/
	public void registerAccount(string userName, string password,string mail)
	{
		// Field order: version, UTF-8 user name, password, mail, device id. Only the user name
		// uses the UTF-8 writer.
		Packet pkt = new Packet();
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_REGISTER);
		pkt.writeString(ver);
		pkt.writeUTF8String(userName);
		pkt.writeString(password);
		pkt.writeString(mail);
		pkt.writeString(deviceID);
		mConn.send(pkt);
	}
	
	/// <summary>
	/// Stores the name locally before any reply arrives; a successful USER_MASTER_LOGIN reply
	/// overwrites it with the server's value. tno goes out as its decimal string.
	/// </summary>
	public void loginAccount(string userName, string password, int tno)
	{
			myPlyData.name = userName;
			Packet pkt = new Packet();
			pkt.writeInt32((int)NetCode.CMD_SEND.USER_MASTER_LOGIN);
			pkt.writeString(ver);
			pkt.writeUTF8String(userName);
			pkt.writeString(password);
			pkt.writeString(tno.ToString());
			mConn.send(pkt);
	}
	public void loginWithFB()
	{
	}
	public void loginWithQQWB()
	{
	}
	
	/// <summary>
	/// Sends the player id and the pause flag, so the server can tell a paused client from a silent
	/// one.
	/// </summary>
	public void paused(bool b)
	{
		Packet pkt = new Packet(8);
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_MASTER_PAUSED);
		pkt.writeInt32(myPlyData.id);
		pkt.writeBool(b);
		mConn.send(pkt);
	}
	
	/// <summary>
	/// Sends the scene id plus the mesh and skin currently in myPlyData.tmpl, so a
	/// USER_CHANGE_AVATAR reply should arrive first if those must change.
	/// </summary>
	public void enterScene(int id)
	{
		Packet pkt = new Packet(16);
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_ENTER_SCENE);
		pkt.writeInt32(id);
        pkt.writeInt32(myPlyData.tmpl.meshID);
        pkt.writeInt32(myPlyData.tmpl.skinID);
		mConn.send(pkt);
	}
	
	/// <summary>
	/// Both overloads write the same layout: command, player id, room id, UTF-8 name. This one
	/// takes the id and name from its caller.
	/// </summary>
	public void joinRoom(int id, int roomId, string name){
		Packet pkt = new Packet(12);
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_MASTER_JOIN_ROOM);
		pkt.writeInt32(id);
		pkt.writeInt32(roomId);
		pkt.writeUTF8String(name);
		mConn.send(pkt);
	}
	
	/// <summary>
	/// Fills id and name from myPlyData, so it needs a completed login.
	/// </summary>
	public void joinRoom(int roomId){
		Packet pkt = new Packet(12);
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_MASTER_JOIN_ROOM);
		pkt.writeInt32(myPlyData.id);
		pkt.writeInt32(roomId);
		pkt.writeUTF8String(myPlyData.name);
		mConn.send(pkt);
	}
	
	/// <summary>
	/// This and the next two quick-join methods write an identical layout and differ only in the
	/// command. The reply comes back as USER_MASTER_JOIN_ROOM.
	/// </summary>
	public void joinRandomRoom(int id, string name){
		Packet pkt = new Packet(8);
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_MASTER_QUICK_JOIN_ROOM);
		pkt.writeInt32(id);
		pkt.writeUTF8String(name);
		Debug.Log(pkt.ToString());
		mConn.send(pkt);
	}
	
	public void joinRandomRoomTeam(int id, string name){
		Packet pkt = new Packet(8);
		pkt.writeInt32((int)NetCode.CMD_SEND.QUICK_JOIN_ROOM_TEAM);
		pkt.writeInt32(id);
		pkt.writeUTF8String(name);
		Debug.Log(pkt.ToString());
		mConn.send(pkt);
	}
	
	public void joinRandomRoomDie(int id, string name){
		Packet pkt = new Packet(8);
		pkt.writeInt32((int)NetCode.CMD_SEND.QUICK_JOIN_ROOM_DIE);
		pkt.writeInt32(id);
		pkt.writeUTF8String(name);
		Debug.Log(pkt.ToString());
		mConn.send(pkt);
	}
	
	public void exitRoom(){
		Packet pkt = new Packet(8);
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_EXIT_ROOM);
		pkt.writeInt32(myPlyData.id);
		mConn.send(pkt);
	}
	
	/// <summary>
	/// Uses sendAndBlock, which sets it apart from the plain send calls used elsewhere.
	/// </summary>
	public void logout(){
		Packet pkt = new Packet(8);
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_MASTER_LOGOUT);
		pkt.writeInt32(myPlyData.id);
		mConn.sendAndBlock(pkt);	
	}
	
	/// <summary>
	/// Does nothing unless the player is in a room (roomid above zero). Otherwise it blocks to send
	/// the player id, room id and the given time.
	/// </summary>
	public void ClientCheck(float ltime)
	{
		if(myPlyData.roomid <= 0)
			return;
		
		Packet pkt = new Packet(16);
		pkt.writeInt32((int)NetCode.CMD_SEND.CHECK_CLIENT);
		pkt.writeInt32(myPlyData.id);
		pkt.writeInt32(myPlyData.roomid);
		pkt.writeFloat(ltime);
		mConn.sendAndBlock(pkt);		
	}

	//room
	public void requestRoomList(int start, int end)
	{
		// start and end are passed through as they are; the reply, USER_ROOM_LIST, decides whether
		// to clear the list.
		Packet pkt = new Packet(16);
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_REQ_ROOM_LIST);
		pkt.writeInt32(myPlyData.id);
		pkt.writeInt32(start);
		pkt.writeInt32(end);
		mConn.send(pkt);
	}
	
	//items
	public void requestMyItems()
	{
		Packet pkt = new Packet(8);
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_REQ_MY_ITEMS);
		pkt.writeInt32(myPlyData.id);
		mConn.send(pkt);
	}
	
	public void requestShop()
	{
		Packet pkt = new Packet(16);
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_REQ_SHOP);
		pkt.writeInt32(myPlyData.id);
		mConn.send(pkt);
	}
	
	/// <summary>
	/// Messages longer than 100 characters are cut: a 130-character message sends only its first
	/// 100.
	/// </summary>
	public void requestSubmitMsgBroad(string msg){
		if(msg.Length > 100){
			msg = msg.Substring(0 ,100);
		}
		Packet pkt = new Packet();
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_MSGBROAD);
		pkt.writeInt32(myPlyData.id);
		pkt.writeUTF8String(msg);
		mConn.send(pkt);
	}
	
	public void requestShopBuy(int id, bool money){
		Packet pkt = new Packet(16);
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_REQ_SHOP_BUY);
		pkt.writeInt32(myPlyData.id);
		pkt.writeInt32(id);
		// Sends the flag as a bool; the reply carries the new money and gold, or an error through
		// onShopBuy.
		pkt.writeBool(money);
		mConn.send(pkt);
	}
	
	public void equipItem(int on, int off){
		Packet pkt = new Packet(16);
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_EQUIP_ITEM);
		pkt.writeInt32(myPlyData.id);
		// Sends the item to equip and the item to take off as two separate template ids.
		pkt.writeInt32(on);
		pkt.writeInt32(off);
		mConn.send(pkt);
	}
	
	public void changeAvatar(int mesh, int skin){
		Packet pkt = new Packet(16);
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_CHANGE_AVATAR);
		pkt.writeInt32(myPlyData.id);
		pkt.writeInt32(mesh);
		pkt.writeInt32(skin);
		mConn.send(pkt);
	}
	
	public void abandonItems(int itemTmpl){
		Packet pkt = new Packet(12);
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_ABANDON_ITEMS);
		pkt.writeInt32(myPlyData.id);
		pkt.writeInt32(itemTmpl);
		mConn.send(pkt);
	}

	public void requestServerInfo(){
		Packet pkt = new Packet(8);
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_REQ_SVR_INFO);
		pkt.writeInt32(myPlyData.id);
		mConn.send(pkt);
	}
	
	public void requestIphoneStore(){
		Packet pkt = new Packet(8);
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_REQ_IPHONE_STORE);
		pkt.writeInt32(myPlyData.id);
		mConn.send(pkt);
	}
	
	public void requestFindPassword(string name, string mail)
	{
		Packet pkt = new Packet();
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_REQ_FIND_PASS);
		pkt.writeUTF8String(name);
		pkt.writeUTF8String(mail);
		mConn.send(pkt);
	}
	
	public void requestTop10(){
		Packet pkt = new Packet(8);
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_REQ_TOP10);
		pkt.writeInt32(myPlyData.id);
		mConn.send(pkt);
	}

	/// <summary>
	/// Sends the amount and the given id string along with the player id.
	/// </summary>
	public void moneySmsRelive(int money, string id){
		Packet pkt = new Packet();
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_SMS_BUY_MONEY);
		pkt.writeInt32(myPlyData.id);
		pkt.writeInt32(money);
		pkt.writeString(id);
		mConn.send(pkt);
	}
	
	public void changePwd(string newPwd)
	{
		Packet pkt = new Packet();
		pkt.writeInt32((int)NetCode.CMD_SEND.CHANGE_PASSWORD);
		pkt.writeInt32(myPlyData.id);
		pkt.writeString(newPwd);
		mConn.send(pkt);
	}
	
	public void promotionRank(){
		Packet pkt = new Packet(8);
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_RANK_PROMO);
		pkt.writeInt32(myPlyData.id);
		mConn.send(pkt);
	}
	/// <summary>
	/// Unlike moneySmsBuyRelive, it goes through sentPacket on GameMaster's server reference. So it
	/// needs GameMaster.Instance and is dropped while offline.
	/// </summary>
	public void moneyRelive(int money){
		Packet pkt = new Packet(4 +8 +24);
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_PLY_RESPAWN);
		pkt.writeInt32(myPlyData.id);
		pkt.writeInt32(money);
		Debug.Log("auto:"+money);
		GameMaster.Instance.gameServer.sentPacket(pkt);
	}
	
	/// <summary>
	/// Same command and layout as moneyRelive, but sent straight on mConn with no online check.
	/// </summary>
	public void moneySmsBuyRelive(int money)
	{
		Packet pkt = new Packet(4 +8 +24);
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_PLY_RESPAWN);
		pkt.writeInt32(myPlyData.id);
		pkt.writeInt32(money);
		Debug.Log(""+money);
		mConn.send(pkt);
	}
	
	public void moneyMaintain(int money){
		Packet pkt = new Packet(4 +8 +24);
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_MAINTAIN);
		pkt.writeInt32(myPlyData.id);
		pkt.writeInt32(money);
		mConn.send(pkt);
	}
	
	public void UserSetDirver(int mlevel)
	{
		Packet pkt = new Packet(4+4+4);
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_SET_DIRVER);
		pkt.writeInt32(myPlyData.id);
		pkt.writeInt32(mlevel);
		mConn.send(pkt);
	}
	public void UserSignUp()
	{
		Packet pkt = new Packet(8);
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_SIGN_IN);
		pkt.writeInt32(myPlyData.id);
		mConn.send(pkt);
	}
	public void UserSignINS()
	{
		Packet pkt = new Packet(8);
		pkt.writeInt32((int)NetCode.CMD_SEND.SIGNINS);
		pkt.writeInt32(myPlyData.id);
		mConn.send(pkt);
	}
	public void GetUserTankParts(int tankid)
	{
		Debug.Log ("GetUserTankParts");
		Packet pkt = new Packet(8);
		pkt.writeInt32((int)NetCode.CMD_SEND.REQ_PARTS);
		pkt.writeInt32(myPlyData.id);
		pkt.writeInt32(tankid);
		mConn.send(pkt);
	}
	/// <summary>
	/// Tank id goes out as an Int32, while part type and part number are narrowed to Int8 (one byte
	/// each). UseTankParts uses the same layout.
	/// </summary>
	public void BuyUserTankParts(int tankid,int parttype,int partnum)
	{
		Packet pkt = new Packet(8);
		pkt.writeInt32((int)NetCode.CMD_SEND.REQ_BUY_PART);
		pkt.writeInt32(myPlyData.id);
		pkt.writeInt32(tankid);
		pkt.writeInt8(parttype);
		pkt.writeInt8(partnum);
		mConn.send(pkt);
	}
	public void UseTankParts(int tankid,int parttype,int partnum)
	{
		Debug.Log("++++++++++++++++++++: "+ partnum);
		Packet pkt = new Packet(8);
		pkt.writeInt32((int)NetCode.CMD_SEND.REQ_USE_PART);
		pkt.writeInt32(myPlyData.id);
		pkt.writeInt32(tankid);
		pkt.writeInt8(parttype);
		pkt.writeInt8(partnum);
		mConn.send(pkt);
	}
	
	/// <summary>
	/// Callback from the connecter when the link drops. It marks the client offline and reports it
	/// through onConnectedFailed, not onDisconnect.
	/// </summary>
	void onDisconnected()
	{
		online = false;
		if(onConnectedFailed != null){
			onConnectedFailed("You have been disconnected");
		}
	}
	
	/// <summary>
	/// Stops the checkOnline watchdog before disconnecting, so it cannot run against a destroyed
	/// component.
	/// </summary>
	void OnDestroy()
	{
		StopAllCoroutines();
		disconnect();
	}
	
	/// <summary>
	/// Loads the scene asynchronously in a coroutine; OnLevelWasLoaded then links the new
	/// GameMaster.
	/// </summary>
	public void loadScene(string name)
	{
		StartCoroutine(loadSceneImpl(name));
	}
	
	IEnumerator loadSceneImpl(string name)
	{
		AsyncOperation async = Application.LoadLevelAsync(name);
		yield return async;
	}
	
	/// <summary>
	/// Subscribed to the connecter's onReadPacket. It skips the three-Int32 header and reads the
	/// next eight bytes in place as a DateTime binary value, the same encoding heartbeat() writes,
	/// without moving the read position.
	/// </summary>
	private void onReadPktMultiThread(Packet pkt)
	{
		pkt.readInt32();
		pkt.readInt32();
		pkt.readInt32();
		TimeSpan ts = DateTime.Now - DateTime.FromBinary(BitConverter.ToInt64(pkt.bytes(), pkt.pos()));
		// Averages the old estimate with the new round trip minus 33 ms. Example: ping 0 and a 100
		// ms round trip give (0 + 100 - 33) * 0.5 = 33.5; another 100 ms reply gives (33.5 + 67) *
		// 0.5 = 50.25.
		ping = (ping + (float)ts.TotalMilliseconds - 33) * 0.5f;
	}
	
		/// <summary>
		/// Dispatches one packet from Update. On an error code it only raises the failure event for
		/// a few commands. On success it reads each command's fields in wire order and updates
		/// shared state, raises events or calls GameMaster.
		/// </summary>
		private void onReadPacket(Packet pkt)
	{
		if(pkt == null){return;}
		if(pkt.size() == pkt.pos()){
			Debug.Log("onReadPacket size<" + pkt.size() +">pos<" + pkt.pos() + ">");
		}
		// Header: an unused Int32, the command, then the error code. Every case below reads from
		// the position just after these twelve bytes.
		pkt.readInt32();
		NetCode.CMD_RECV 	cmd = (NetCode.CMD_RECV) pkt.readInt32();
		NetCode.CMD_ERR		err = (NetCode.CMD_ERR) pkt.readInt32();
		
		// In this branch, only the commands listed below notify anyone; any other failed command
		// is just logged.
		if(err != NetCode.CMD_ERR.OK)
		{
			Debug.Log("[GameServer] I have received a packet! length is " + pkt.size() + " cmd is " 
				        + cmd.ToString() + " err is " + err.ToString());
			switch(cmd)
			{
			case NetCode.CMD_RECV.USER_MASTER_LOGIN:if(onLoginFailed != null) onLoginFailed(err.ToString()); break;
			
			case NetCode.CMD_RECV.RSP_USE_PART:
				Debug.Log("RSP_USE_PART: " + err);
				if(onUseComponentError != null) 
					onUseComponentError(err.ToString()); 
				break;
			case NetCode.CMD_RECV.RSP_BUY_PART:
				Debug.Log("RSP_BUY_PART: " + err);
				if(onBuyComponentError != null) 
					onBuyComponentError(err.ToString()); 
				break;
			case NetCode.CMD_RECV.USER_SHOP_BUY:		if(onShopBuy != null) onShopBuy(err.ToString()); break;
			case NetCode.CMD_RECV.USER_ABANDON_ITEMS:	if(onAbandonItems != null) onAbandonItems(err.ToString()); break;
			case NetCode.CMD_RECV.USER_MASTER_JOIN_ROOM:	if(onJoinRoom != null) onJoinRoom(err.ToString()); break;
			case NetCode.CMD_RECV.USER_FINDPASS: if(onFindPassEnd != null) onFindPassEnd(err.ToString()); break;
			// Even on failure the store reply carries the current money and ad flag, which are
			// stored and saved before reporting the failure.
			case NetCode.CMD_RECV.USER_ISTORE_BUY_RESULT: 
			{
				myPlyData.money = pkt.readInt32();
				cfg.adShow = pkt.readBool();
				cfg.write();
				if(onIStoreBuy != null) onIStoreBuy("Purchase Failed");
				break;
			}
			}
		}
		else
		{
			switch(cmd)
			{
			// Fields must be read in exactly this order. country is lower-cased, and the user name
			// and ad flag are persisted through cfg.write().
			case NetCode.CMD_RECV.USER_MASTER_LOGIN:
            {
                myPlyData.id = pkt.readInt32();
                myPlyData.name = pkt.readUTF8String();
                myPlyData.country = pkt.readString().ToLower();
                myPlyData.roomNum = pkt.readInt32();
                myPlyData.playerNum = pkt.readInt32();
                myPlyData.registed = pkt.readBool();
                myPlyData.money = pkt.readInt32();
                myPlyData.kills = pkt.readInt32();
                myPlyData.level = pkt.readInt8();
                myPlyData.exp = pkt.readInt32();
                myPlyData.maxExp = pkt.readInt32();
                cfg.userName = myPlyData.name;
                cfg.adShow = pkt.readBool ();
                myPlyData.vip = pkt.readInt8 ();
                cfg.write();
                if(onLoginOK != null) {
                    onLoginOK(String.Empty);
                    // The flag is set only when a listener exists, so without an onLoginOK
                    // subscriber the next RSP_PARTS will still raise onResearchChanged.
                    bGetTankPartsAfterLoginOK = true;
                }
                break;
            }
			// The common fields are read for every player. Template stats follow only in the
			// joining player's own copy, so they are read only when the id matches ours.
			case NetCode.CMD_RECV.USER_MASTER_JOIN_ROOM:
            {
                int id = pkt.readInt32();
                int roomid = pkt.readInt32();
                int team = pkt.readInt8();
                string name = pkt.readUTF8String();
                string country = pkt.readString();
                int roomMode = pkt.readInt8();
                int map = pkt.readInt8();
                if(myPlyData.id == id)
                {
                    myPlyData.roomid = roomid;
                    myPlyData.team = team;
                    myPlyData.name = name;
                    myPlyData.map = map;
                    myPlyData.country = country;
                    myPlyData.roomMode = roomMode;
                    myPlyData.tmpl.tmpl 	= pkt.readInt8();
                    myPlyData.tmpl.health	= pkt.readFloat();
                    myPlyData.tmpl.maxHealth= pkt.readFloat();
                    myPlyData.tmpl.armor	= pkt.readFloat();
                    myPlyData.tmpl.damage	= pkt.readFloat();
                    myPlyData.tmpl.speed	= pkt.readFloat();
                    if(onJoinRoom != null) onJoinRoom (String.Empty);
                }
                break;
            }
			// For another player leaving, the player object is destroyed; our own exit echo is
			// ignored.
			case NetCode.CMD_RECV.USER_EXIT_ROOM:
            {
                if(GameMaster.Instance == null)
                {
                    return;
                }
                int id = pkt.readInt32();
                if(myPlyData.id != id)
                {
                    GameMaster.Instance.destroyPlayer(id);
                }
                break;
            }
			// Spawns a player in the current match. The packet is ignored when its room id, read
			// here as one byte, differs from ours. The winning mode is copied into GameMaster
			// before either player kind is created.
			case NetCode.CMD_RECV.USER_ENTER_SCENE:
            {
                if(GameMaster.Instance == null)
				{
					return;
				}

				int id = pkt.readInt32();
				int roomid = pkt.readInt8();
				int team = pkt.readInt8();
				string name = pkt.readUTF8String();
				string country = pkt.readString();
				Vector3 spawn;
				spawn.x = pkt.readFloat();
				spawn.y = pkt.readFloat();
				spawn.z = pkt.readFloat();
				Quaternion rot;
				rot.x = pkt.readFloat();
				rot.y = pkt.readFloat();
				rot.z = pkt.readFloat();
				rot.w = pkt.readFloat();				
				int mesh = pkt.readInt32();
				int skin = pkt.readInt32();
				int grade = pkt.readInt8();
				
				if(roomid != myPlyData.roomid){return;}
				
				GameMaster.Instance.winMode = myPlyData.roomMode;
				
				if(myPlyData.id != id)
				{
					    
				    PlayerTmpl pt = new PlayerTmpl();
				    pt.tmpl 	= pkt.readInt8();
				    pt.health	= pkt.readFloat();
				    pt.maxHealth= pkt.readFloat();
				    pt.armor	= pkt.readFloat();
				    pt.damage	= pkt.readFloat();
				    pt.speed	= pkt.readFloat();
					pt.meshID	= pkt.readInt32();
					pt.skinID = pkt.readInt32();
					
					// Any skin id other than 2000 or 2002 is replaced with 2002 before the remote
					// player is created; for example, 2001 becomes 2002.
					if(pt.skinID!=2000 && pt.skinID!=2002)
					{
						pt.skinID = 2002;
					}
					
					GameMaster.Instance.createPlayer(id, team, name, spawn, rot, pt, mesh, skin, country, grade);
				}
				else
				{
					myPlyData.tmpl.tmpl 	= pkt.readInt8();
				    myPlyData.tmpl.health	= pkt.readFloat();
				    myPlyData.tmpl.maxHealth= pkt.readFloat();
				    myPlyData.tmpl.armor	= pkt.readFloat();
				    myPlyData.tmpl.damage	= pkt.readFloat();
				    myPlyData.tmpl.speed	= pkt.readFloat();
					// Our own copy also carries mesh and skin ids; they are consumed and
					// discarded. createMainPlayer uses the mesh and skin read earlier in the
					// packet.
					pkt.readInt32();
					pkt.readInt32();
						
					// Set before the main player is created.
					TurrentRotate.bUseRotateX = true;
				    GameMaster.Instance.createMainPlayer(id, team, name, spawn, rot, myPlyData.tmpl, mesh, skin, country, grade);
				}
                break;
            }
			// Same stat layout as scene entry. Remote avatars get the same skin replacement, while
			// our own update is stored into myPlyData.tmpl as received.
			case NetCode.CMD_RECV.USER_CHANGE_AVATAR:
			{
				if(GameMaster.Instance == null)
				{
					return;
				}
				
				int id = pkt.readInt32();
				
				if(myPlyData.id != id)
				{					
					PlayerTmpl pt = new PlayerTmpl();
				    pt.tmpl 	= pkt.readInt8();
				    pt.health	= pkt.readFloat();
				    pt.maxHealth= pkt.readFloat();
				    pt.armor	= pkt.readFloat();
				    pt.damage	= pkt.readFloat();
				    pt.speed	= pkt.readFloat();
					pt.meshID	= pkt.readInt32();
					pt.skinID = pkt.readInt32();
					if(pt.skinID!=2000 && pt.skinID!=2002)
					{
						pt.skinID = 2002;
					}
					GameMaster.Instance.changeAvatar(id, pt);
				}
				else
				{
					myPlyData.tmpl.tmpl 	= pkt.readInt8();
				    myPlyData.tmpl.health	= pkt.readFloat();
				    myPlyData.tmpl.maxHealth= pkt.readFloat();
				    myPlyData.tmpl.armor	= pkt.readFloat();
				    myPlyData.tmpl.damage	= pkt.readFloat();
				    myPlyData.tmpl.speed	= pkt.readFloat();
					myPlyData.tmpl.meshID	= pkt.readInt32();
					myPlyData.tmpl.skinID = pkt.readInt32();
					GameMaster.Instance.changeAvatar(id, myPlyData.tmpl);
				}
				break;
			}
                
            // Remote movement start. The wire order puts direction before aim rotation, although
            // aimRot is declared first. Our own echo is read and dropped.
            case NetCode.CMD_RECV.USER_MOVE_START:
				{
					if(GameMaster.Instance == null)
					{
						return;
					}
					int id = pkt.readInt32();
					float speed = pkt.readFloat();
					Vector3 pos;
					pos.x = pkt.readFloat();
					pos.y = pkt.readFloat();
					pos.z = pkt.readFloat();
					Quaternion chaRot;
					chaRot.x = pkt.readFloat();
					chaRot.y = pkt.readFloat();
					chaRot.z = pkt.readFloat();
					chaRot.w = pkt.readFloat();
					Vector3 aimRot;
					Vector3 dir;
					dir.x = pkt.readFloat();
					dir.y = pkt.readFloat();
					dir.z = pkt.readFloat();
					aimRot.x = pkt.readFloat();
					aimRot.y = pkt.readFloat();
					aimRot.z = pkt.readFloat();
					float speed2 = pkt.readFloat();
					
					if(myPlyData.id != id)
					{
						GameMaster.Instance.movePlayer(id, pos, chaRot, dir, speed, aimRot, speed2);
					}
				}
				break;
				
            // Remote movement stop with final position and rotation; our own echo is ignored.
            case NetCode.CMD_RECV.USER_MOVE_END:
			{
                if(GameMaster.Instance == null)
                {
                    return;
                }
                int id = pkt.readInt32();
                Vector3 pos;
				pos.x = pkt.readFloat();
				pos.y = pkt.readFloat();
				pos.z = pkt.readFloat();
				Quaternion chaRot;
				chaRot.x = pkt.readFloat();
				chaRot.y = pkt.readFloat();
				chaRot.z = pkt.readFloat();
				chaRot.w = pkt.readFloat();
				if(myPlyData.id != id)
				{
				    GameMaster.Instance.stopPlayer(id, pos, chaRot);
                }
                break;
            }
                
			case NetCode.CMD_RECV.USER_AIM_ROT:
			{
                if(GameMaster.Instance == null)
                {
                    return;
                }
                int id1 = pkt.readInt32();
				Quaternion aimRot;
				aimRot.x = pkt.readFloat();
				aimRot.y = pkt.readFloat();
				aimRot.z = pkt.readFloat();
				aimRot.w = pkt.readFloat();
				
				// Our own aim echo is dropped after the full packet has been read.
				if(myPlyData.id == id1){return;}
                GameMaster.Instance.rotateAim(id1, aimRot);
                break;
			}
			
			case NetCode.CMD_RECV.USER_ONE_SHOOT:
			{
                if(GameMaster.Instance == null)
                {
                    return;
                }
                int id2 = pkt.readInt32();
                Vector3 shootFromPos, hitPos;
                shootFromPos.x = pkt.readFloat();
                shootFromPos.y = pkt.readFloat();
                shootFromPos.z = pkt.readFloat();
				Quaternion shootFromRot;
				shootFromRot.x = pkt.readFloat();
				shootFromRot.y = pkt.readFloat();
				shootFromRot.z = pkt.readFloat();
				shootFromRot.w = pkt.readFloat();
				hitPos.x = pkt.readFloat();
				hitPos.y = pkt.readFloat();
				hitPos.z = pkt.readFloat();
				Quaternion hitRot;
				hitRot.x = pkt.readFloat();
				hitRot.y = pkt.readFloat();
				hitRot.z = pkt.readFloat();
				hitRot.w = pkt.readFloat();

                // Unlike the movement cases, shots are passed on for every id, our own included,
                // and the method returns right away.
                GameMaster.Instance.shoot(id2, hitPos, hitRot, shootFromPos, shootFromRot);
                return;
			}
				
			case NetCode.CMD_RECV.USER_PLY_DATA:
			{
                if(GameMaster.Instance == null)
                {
                    return;
                }
                int id = pkt.readInt32();
				PlayerTmpl pt = new PlayerTmpl();
				// In this message the template is an Int32, where the join and scene messages use
				// Int8.
				pt.tmpl = pkt.readInt32();
				pt.health = pkt.readFloat();
				pt.maxHealth = pkt.readFloat();
				pt.armor = pkt.readFloat();
				pt.damage = pkt.readFloat();
				pt.speed = pkt.readFloat();
				int cash = pkt.readInt32();
				int kills = pkt.readInt32();
				GameMaster.Instance.updatePlayerData(id, pt, cash, kills);
                break;
			}
				
			case NetCode.CMD_RECV.USER_PLY_DEATH:
			{
                if(GameMaster.Instance == null)
                {
                    return;
                }
                bool bomb = pkt.readBool();
                int murder = pkt.readInt32();
                int moneyAdded = pkt.readInt32();
                int nplayers = pkt.readInt32();
                // One onPlayerDead call per victim id, each with the same killer and bomb flag,
                // then a single kill summary. For example, nplayers 2 gives two onPlayerDead calls
                // and one onShowKillInfo.
                for( int i = 0; i < nplayers; ++i )
                {
                    GameMaster.Instance.onPlayerDead(murder, pkt.readInt32(), bomb);
                }
                GameMaster.Instance.onShowKillInfo(murder, nplayers, moneyAdded);
                break;
			}
                
			// Respawn carries the new stats plus position and rotation and is applied to whichever
			// player id it names.
			case NetCode.CMD_RECV.USER_PLY_RESPAWN:
			{
                if(GameMaster.Instance == null)
                {
                    return;
                }
                int id_ = pkt.readInt32();
				PlayerTmpl pt2 = new PlayerTmpl();
				pt2.tmpl = pkt.readInt32();
				pt2.health = pkt.readFloat();
				pt2.maxHealth = pkt.readFloat();
				pt2.armor = pkt.readFloat();
				pt2.damage = pkt.readFloat();
				pt2.speed = pkt.readFloat();
				Vector3 pos;
				pos.x = pkt.readFloat();
				pos.y = pkt.readFloat();
				pos.z = pkt.readFloat();
				Quaternion rot;
				rot.x = pkt.readFloat();
				rot.y = pkt.readFloat();
				rot.z = pkt.readFloat();
				rot.w = pkt.readFloat();
				GameMaster.Instance.onPlayerRespawn(id_, pt2, pos, rot);
                break;
			}
				
			case NetCode.CMD_RECV.USER_ROUND_START:
			{
                if(GameMaster.Instance == null)
                {
                    return;
                }
                
                // Skips a leading Int32. gameStarted runs before the bonus boxes and mines are
                // rebuilt from the same packet.
                pkt.readInt32();
				int winMode = pkt.readInt32();
				int timeLimit = pkt.readInt32();
				int scoreLimit = pkt.readInt32();
				int treasureNum = pkt.readInt32();
				float winScore = pkt.readFloat();
				float nowScore = pkt.readFloat();
				GameMaster.Instance.gameStarted(winMode, timeLimit, scoreLimit, treasureNum, winScore, nowScore);
				
				//rebuild the aura list
				int auraNum = pkt.readInt32();
				// Each bonus-box record is three Int32s, a float timer and a three-float position,
				// 28 bytes in all.
				for(int i = 0; i < auraNum; ++i)
				{
					int k = pkt.readInt32();
					int num = pkt.readInt32();
					int team = pkt.readInt32();
					float		 time = pkt.readFloat();
					Vector3 		 vct; 
					vct.x = pkt.readFloat();
					vct.y = pkt.readFloat();
					vct.z = pkt.readFloat();
					
					GameMaster.Instance.createBonusBox(k, num, team, vct, time);
				}
				
				//rebuild the mine list
				int mineNum = pkt.readInt32();
				// Each mine record is four Int32s and a three-float position, 28 bytes in all.
				for(int i = 0; i < mineNum; ++i)
				{
					int k = pkt.readInt32();
					int num = pkt.readInt32();
					int team = pkt.readInt32();
					int exced = pkt.readInt32();
					Vector3 		 vct; 
					vct.x = pkt.readFloat();
					vct.y = pkt.readFloat();
					vct.z = pkt.readFloat();
					
					GameMaster.Instance.createLandMine(k, num, team, vct, exced);
				}
				
                break;
			}
				
			case NetCode.CMD_RECV.USER_ROUND_OVER:
			{
                if(GameMaster.Instance == null){
                    return;
                }
                // Reads three Int32s and passes them to onGameOver in wire order.
                int rw = pkt.readInt32();
				int distance = pkt.readInt32();
				int rmove = pkt.readInt32();
				GameMaster.Instance.onGameOver(rw, distance, rmove);
				Debug.Log("Game is over, winner is " + rmove);
                break;
			}
			
			// Refreshes the lobby fields of the player record and notifies listeners. Its field
			// order differs from the login reply.
			case NetCode.CMD_RECV.USER_SVR_INFO:
			{
				myPlyData.name = pkt.readUTF8String();
				myPlyData.roomNum = pkt.readInt32();
                myPlyData.playerNum = pkt.readInt32();
				myPlyData.registed = pkt.readBool();
				myPlyData.country = pkt.readString();
				myPlyData.money = pkt.readInt32();
				myPlyData.kills = pkt.readInt32();
                if(onNetDataChanged != null) onNetDataChanged(String.Empty);
				break;
			}
			case NetCode.CMD_RECV.USER_SVR_DATA:
			{
				// Here the player count comes before the room count, the reverse of USER_SVR_INFO.
				myPlyData.playerNum = pkt.readInt32();
				myPlyData.roomNum = pkt.readInt32();
				if(onNetDataChanged != null) onNetDataChanged(String.Empty);
				// The room count just read sets how many one-byte player counts follow; with zero
				// rooms, none are read and onRoomPlayerChanged is not raised.
				int rns = myPlyData.roomNum;
				if(rns > 0)
				{
					int[] nums = new int[rns];
					for(int i = 0; i < nums.Length; ++i)
					{
						nums[i] = pkt.readInt8();
					}
					if(rooms.Count > 0)
					{
						foreach(Room rm in rooms)
						{
							// Room ids act as 1-based indexes into the counts. With counts
							// [2,0,5], the room with id 3 gets 5 players, and ids must lie between
							// 1 and roomNum.
							rm.plyNum = nums[rm.id - 1];
						}
					}
					if(onRoomPlayerChanged != null) onRoomPlayerChanged(String.Empty);
				}
				break;
			}
			case NetCode.CMD_RECV.USER_ROOM_LIST:
			{
				int num = pkt.readInt32();
				int auto = pkt.readInt32();
				// auto 0 clears the list before appending. Only auto 1 raises onRoomListChanged;
				// any other value just appends.
				if(auto == 0){
					rooms.Clear();
				}
				for(int i = 0; i < num ; ++i){
					Room r = new Room();
					r.id = pkt.readInt8();
					r.plyNum = pkt.readInt8();
					r.maxNum = pkt.readInt8();
					r.mode = pkt.readInt8();
					r.map = pkt.readInt8();
					rooms.Add(r);
				}
				if(onRoomListChanged != null && auto == 1)
				   onRoomListChanged(String.Empty);
				break;
			}
			
			// Rebuilds the slot list and refreshes stats and profile fields, then notifies
			// listeners.
			case NetCode.CMD_RECV.USER_MY_ITEMS:
			{
				myPlyData.exp = pkt.readInt32();
				slots.Clear();
				int num = pkt.readInt8();
				for(int i = 0; i < num ; ++i){
					Slot s = new Slot();
					s.tmpl = pkt.readInt32();
					s.num = pkt.readInt32();
					s.life = pkt.readFloat();
					s.used = pkt.readBool();
					// Starts a fresh countdown baseline for updateSlotsTime: maxLife is set to the
					// received life and the timer to zero.
					s.maxLife = s.life;
					s.timer = 0f;
					// The excluded templates are still read in full before being skipped, so the
					// read position stays aligned with the entries that follow.
					if(s.tmpl == 2001 || s.tmpl == 2003
					   || s.tmpl == 2004 || s.tmpl == 2005)
						continue;
					slots.Add(s);
				}
				myPlyData.tmpl.maxHealth = pkt.readFloat();
				myPlyData.tmpl.damage 	= pkt.readFloat();
				myPlyData.tmpl.armor 	= pkt.readFloat();
				myPlyData.tmpl.speed 	= pkt.readFloat();
				// A negative speed from the server is clamped to zero.
				if(myPlyData.tmpl.speed<0f) myPlyData.tmpl.speed = 0f;
				Debug.Log("HHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHH myPlyData.tmpl.speed: " + myPlyData.tmpl.speed);
				myPlyData.vip = pkt.readInt8();
				myPlyData.topnumber = pkt.readInt32();
				myPlyData.buytanklevel = pkt.readString();
				myPlyData.jcl = pkt.readInt8();
				myPlyData.tdl = pkt.readInt8();
				myPlyData.hdtime = pkt.readFloat();
				myPlyData.tanklevel = pkt.readInt8();
				myPlyData.viewFar = pkt.readInt32();
				myPlyData.drivers = pkt.readString();
				myPlyData.weight = pkt.readInt32();
				Debug.Log (myPlyData.tmpl.tmpl + "\t\t" + myPlyData.tanklevel);
				print("HHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHH : " + myPlyData.viewFar);
				if(onMyItemsChanged != null) onMyItemsChanged(String.Empty);
				break;
			}
			
			case NetCode.CMD_RECV.USER_REWARD:
				myPlyData.money = pkt.readInt32();
				myPlyData.exp = pkt.readInt32();
				break;
			// Money is updated only for our own id, but GameMaster is told about every relive.
			case NetCode.CMD_RECV.USER_BUY_RELIVE:
			{
				int id = pkt.readInt32();
				if(id == myPlyData.id)
				{
					myPlyData.money = pkt.readInt32();
				}
				GameMaster.Instance.onPlayerBuyRelive(id);
				break;
			}
				
			// Rebuilds the shop item list and the tank price table and then raises onShopChanged;
			// both containers are cleared first, so a reply replaces what was there.
			case NetCode.CMD_RECV.USER_SHOP:
			{
				items.Clear();
				mTankLevelRMB.Clear();
				
				int cnt = pkt.readInt32();
				for(int i = 0; i < cnt; ++i){
					Item item = new Item();
					item.id 	= pkt.readInt32();
					item.tmpl 	= pkt.readInt32();
					item.num 	= pkt.readInt32();
					item.day	= pkt.readFloat();
					item.money 	= pkt.readInt32();
					item.level 	= pkt.readInt32();
					if( item.tmpl == 1000)
					{
						Debug.Log(item.tmpl + "\t+++++++++++++++++++++++++++++++++");
					}
					items.Add(item);
				}
				
				string str = pkt.readString();
				string[] strLines = str.Split (';');
				Debug.Log(str + "\t\t" + strLines.Length);
				// The string has the form "tank,price;tank,price;". The trailing ';' leaves an
				// empty last element, which is why the loop stops one short: "3,50;4,80;" gives
				// two entries.
				for (int index = 0; index < strLines.Length - 1; index ++)
				{
					string[] strPairs = strLines[index].Split(',');
					// Both values go through Convert.ToInt16, so they must fit in a 16-bit signed
					// integer. Dictionary.Add throws on a repeated tank id.
					int tank = Convert.ToInt16(strPairs[0]);
					int price = Convert.ToInt16(strPairs[1]);
					mTankLevelRMB.Add (tank,price);
				}
				
				if(onShopChanged != null) onShopChanged(string.Empty);
				break;
			}
			
			case NetCode.CMD_RECV.USER_SHOP_BUY:
				myPlyData.money = pkt.readInt32();
				myPlyData.gold = pkt.readInt32();
				if(onShopBuy != null) onShopBuy("BUY_SUCCESSED");
				break;
			
			case NetCode.CMD_RECV.USER_ABANDON_ITEMS:
				if(onAbandonItems != null) onAbandonItems("ABANDON_SUCCESSED");
				break;
				
			case NetCode.CMD_RECV.USER_FINDPASS:
				if(onFindPassEnd != null) onFindPassEnd(err.ToString());
				break;
				
			case NetCode.CMD_RECV.USER_ISTORE_BUY_RESULT:
				myPlyData.money = pkt.readInt32();
				cfg.adShow = pkt.readBool();
				cfg.write();
				if(onIStoreBuy != null) onIStoreBuy("BUY_SUCCESSED");
				break;
				
			// The packet holds two lists with the same record layout: kill ranking first, then
			// rank ranking.
			case NetCode.CMD_RECV.USER_TOP10:
			{
				int num = pkt.readInt32();
				topKills.Clear();
				for(int i = 0; i < num; ++i)
				{
					Top10Item it = new Top10Item();
					it.name = pkt.readUTF8String();
					it.tex = lan.ctryFlag(pkt.readString());
					it.kills = pkt.readInt32();
					int rankid = pkt.readInt32();
					it.rankName = lan.str("level" + rankid + "name");
					// The icon uses rankid divided by three, after the name key was built from the
					// full value. For rankid 7, the name key is "level7name" and the icon
					// "level2". The second loop computes the same values with a separate variable.
					rankid /=3;
					it.rank = lan.rankIcon("level" + rankid);
					it.style.font = lan.strFont(it.name);
					it.style.alignment = TextAnchor.MiddleLeft;
					it.style.normal.textColor = Color.white;
					topKills.Add (it);
				}
				
				num = pkt.readInt32();
				topRanks.Clear();
				for(int i = 0; i < num; ++i)
				{
					Top10Item it = new Top10Item();
					it.name = pkt.readUTF8String();
					it.tex = lan.ctryFlag(pkt.readString());
					it.kills = pkt.readInt32();
					int rankid = pkt.readInt32();
					int level = rankid/3;
					it.rank = lan.rankIcon("level" + level);
					it.rankName = lan.str("level"+rankid+"name");
					it.style.font = lan.strFont(it.name);
					it.style.alignment = TextAnchor.MiddleLeft;
					it.style.normal.textColor = Color.white;
					topRanks.Add (it);
				}
				if(onTop10List != null) onTop10List(String.Empty);
				break;
			}
				
			// Passes the sender id, flags and UTF-8 text to GameMaster.
			case NetCode.CMD_RECV.USER_CHAT_MSG:
			{
                if(GameMaster.Instance == null){
                    return;
                }
                int uid = pkt.readInt32();
                int flags = pkt.readInt32();
                string msg = pkt.readUTF8String();
                GameMaster.Instance.onRecChatMsg(uid, flags, msg);
                break;
			}
				
			case NetCode.CMD_RECV.GAME_CREATE_BBOX:
			{
				if(GameMaster.Instance == null){
                    return;
                }
				int type = pkt.readInt32();
				int num = pkt.readInt32();
				int team = pkt.readInt32();
				float time = pkt.readFloat();
				Vector3 vct;
				vct.x = pkt.readFloat();
				vct.y = pkt.readFloat();
				vct.z = pkt.readFloat();
				GameMaster.Instance.createBonusBox(type, num, team, vct, time);
				break;
			}

			case NetCode.CMD_RECV.GAME_REMOVE_BBOX:
			{
				if(GameMaster.Instance == null){
                    return;
                }
				int type = pkt.readInt32();
				// Any positive Int32 counts as taken.
				bool taken = pkt.readInt32() > 0;
				GameMaster.Instance.removeBonusBox(type, taken);
				break;
			}
			
			case NetCode.CMD_RECV.GAME_ADD_AURA:
			{
				if(GameMaster.Instance == null){
                    return;
                }
				int id1 = pkt.readInt32();
				int aurType = pkt.readInt32();
				int num = pkt.readInt32();
				GameMaster.Instance.addAura(id1, aurType, num);
				break;
			}
			
			case NetCode.CMD_RECV.GAME_DEL_AURA:
			{
				Debug.Log ("CMD_RECV.GAME_DEL_AURA");
                if(GameMaster.Instance == null){
                    return;
                }
				int id1 = pkt.readInt32();
				int aurType = pkt.readInt32();
				int num = pkt.readInt32();
				GameMaster.Instance.delAura(id1, aurType,num);
				break;
			}
			// Same mine layout as the round-start mine list, sent one mine at a time.
			case NetCode.CMD_RECV.GAME_CREATE_LMINE:
			{
				if(GameMaster.Instance == null){
                    return;
                }
                int tmpl = pkt.readInt32();
				int type = pkt.readInt32();
				int team = pkt.readInt32();
				int exced = pkt.readInt32();
				Vector3 vct;
				vct.x = pkt.readFloat();
				vct.y = pkt.readFloat();
				vct.z = pkt.readFloat();
				GameMaster.Instance.createLandMine(tmpl, type, team, vct, exced);
				break;
			}
			case NetCode.CMD_RECV.GAME_REMOVE_LMINE:
			{
				if(GameMaster.Instance == null){
                    return;
                }
                int num = pkt.readInt32();
				GameMaster.Instance.removeLandMine(num);
				break;
			}
			
			case NetCode.CMD_RECV.GAME_DROP:
				if(GameMaster.Instance == null)
				{
                    return;
                }
                Debug.Log("GAME_DROP");
				GameMaster.Instance.gameDrop();
				break;
				
			case NetCode.CMD_RECV.GAME_NEED_BALANCE:
			{
				if(GameMaster.Instance == null)
				{
					return;
				}
                float pers = pkt.readFloat();
				GameMaster.Instance.needTeamBalance(pers);
				Debug.Log("GAME_NEED_BALANCE " + pers);
				break;
			}
			
			case NetCode.CMD_RECV.GAME_BALANCE:
			{
				if(GameMaster.Instance == null)
				{
					return;
				}
				int id = pkt.readInt32();
				int team = pkt.readInt32();
				// A team change for our own id is also stored in myPlyData before GameMaster moves
				// the player.
				if(id == myPlyData.id)
				{
					myPlyData.team = team;
				}
				GameMaster.Instance.changeGroup(id, team);
				break;
			}
			
			case NetCode.CMD_RECV.GAME_BOOM_EXPLODE:
			{
				if(GameMaster.Instance == null)
				{
					return;
				}
				int tmpl = pkt.readInt32();
				int id = pkt.readInt32();
				Vector3 vct;
				vct.x = pkt.readFloat();
				vct.y = pkt.readFloat();
				vct.z = pkt.readFloat();
				GameMaster.Instance.misileExplode(tmpl, id, vct);
				break;
			}
			
			case NetCode.CMD_RECV.GAME_USED_ACTBAR:
			{
				if(GameMaster.Instance == null)
				{
					return;
				}
				int tmpl = pkt.readInt32();
				GameMaster.Instance.usedActBar(tmpl);
				break;
			}
				
			case NetCode.CMD_RECV.GAME_SYS_MSG:
			{
				// The level and text are read only when a listener exists; otherwise the packet's
				// payload is left unread.
				if(onSvrMsgRec != null){
					int lvl = pkt.readInt32();
					string msg2 = pkt.readUTF8String();
					onSvrMsgRec(lvl,msg2);
				}
				break;
			}
			
			// Stores only the sign-in state and day count; the reward list arrives with SIGNINS.
			case NetCode.CMD_RECV.GAME_SIGN_UP:
			{
				myPlyData.iSigned = pkt.readInt8();
				myPlyData.signedDays = pkt.readInt32();
				Debug.Log ("CMD_RECV.GAME_SIGN_UP    iSigned: " + myPlyData.iSigned + "\tgs.myPlyData.signedDays: " + myPlyData.signedDays + "\t\t" +
				           "gs.myPlyData.sj: " + myPlyData.sj);
				
				break;
			}
			case NetCode.CMD_RECV.SIGNINS:
			{
				myPlyData.iSigned = pkt.readInt8();
				myPlyData.signedDays = pkt.readInt32();	
				myPlyData.sj = pkt.readString();
				Debug.Log("CMD_RECV.SIGNINS myPlyData.iSigned: " + myPlyData.iSigned +
				          " signedDays: " + myPlyData.signedDays + "   gs.myPlyData.sj: " +myPlyData.sj);
				
				string[] strLines = myPlyData.sj.Split (';');
				mDaySignedItems.Clear();
				// sj has the form "day,money,mesh,driver;" with a trailing ';', so the last empty
				// element is skipped. "1,100,m,d;" gives one item. int.Parse throws if the day or
				// money field is not a number.
				for (int index = 0; index < strLines.Length-1; index ++)
				{
					string[] strPairs = strLines[index].Split (',');
					DaySignedItem item = new DaySignedItem();
					item.iDay = int.Parse(strPairs[0]);
					item.iMoney = int.Parse(strPairs[1]);
					item.mesh = strPairs[2];
					item.driver = strPairs[3];
				
					mDaySignedItems.Add(item);
					print(item.iDay+ " "+ item.iMoney+ " "+ item.mesh+ " "+ item.driver);
				}
				print("OOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOO "+mDaySignedItems.Count);
				break;
			}
			// Reads the parts string, the goods string and the existing-tank byte. It fills four
			// component slots and the goods list, and links each slot's used level to a goods id.
			case NetCode.CMD_RECV.RSP_PARTS: 
			{
				mTankCmpGoods.Clear();
				string partsString = pkt.readString();
				string nav = pkt.readString();
				// The parts string is comma-separated, and its first four entries fill mCmptAura
				// slots 0 to 3 in the fixed order armor, eye, body, radio.
				string[] pStrLines = partsString.Split(',');
				string[] nStrLines = nav.Split (';');
				i.existTank = pkt.readInt8();
				Debug.Log (i.existTank + "\t\t\t=============     " + partsString + "  " + nav + "  ================= ");
				myPlyData.tmpl.mCmptAura[0].type = (int)NetData.TankComClass.TANK_COM_ARMOR;
				// Each part code packs two digits: tens give the level and units the used level.
				// For example, 32 gives level 3 and used 2.
				myPlyData.tmpl.mCmptAura[0].level = Convert.ToInt16(pStrLines[0])/10;
				myPlyData.tmpl.mCmptAura[0].used = Convert.ToInt16(pStrLines[0])%10;
				myPlyData.tmpl.mCmptAura[1].type = (int)NetData.TankComClass.TANK_COM_EYE;
				myPlyData.tmpl.mCmptAura[1].level = Convert.ToInt16(pStrLines[1])/10;
				myPlyData.tmpl.mCmptAura[1].used = Convert.ToInt16(pStrLines[1])%10;
				myPlyData.tmpl.mCmptAura[2].type = (int)NetData.TankComClass.TANK_COM_BODY;
				myPlyData.tmpl.mCmptAura[2].level = Convert.ToInt16(pStrLines[2])/10;
				myPlyData.tmpl.mCmptAura[2].used = Convert.ToInt16(pStrLines[2])%10;
				myPlyData.tmpl.mCmptAura[3].type = (int)NetData.TankComClass.TANK_COM_RADIO;
				myPlyData.tmpl.mCmptAura[3].level = Convert.ToInt16(pStrLines[3])/10;
				myPlyData.tmpl.mCmptAura[3].used = Convert.ToInt16(pStrLines[3])%10;
				
				print("============ Has TankComponent Begin ====================");
				for (int k = 0; k < (int)NetData.TankComClass.TANK_COM_MAX; k++)
				{
					print("meshID: "+ myPlyData.tmpl.meshID + "\ttype: " + (k+1) + 
					      " level: " +  myPlyData.tmpl.mCmptAura[k].level +
					      "\tused: " +  myPlyData.tmpl.mCmptAura[k].used);
				}
				print("============ Has TankComponent End ====================");
				
				// Goods entries are "code,price,id;" with a trailing ';'. In the code, tens give
				// the 1-based component type and units give the level; "21,300,7;" gives type 2,
				// level 1, price 300, id 7.
				for (int index = 0; index < nStrLines.Length - 1; index ++)
				{
					string[] strPairs = nStrLines[index].Split(',');
					TankGoods tg = new TankGoods();
					tg.type = Convert.ToInt16(strPairs[0])/10;
					tg.level = Convert.ToInt16(strPairs[0])%10;
					tg.price = Convert.ToInt16(strPairs[1]);
					tg.id = Convert.ToInt16(strPairs[2]);
					// When a goods level equals the used level of its component, that goods id
					// becomes the component's used_id. In the example above, slot 1 gets used_id 7
					// when its used value is 1.
					if(tg.level == myPlyData.tmpl.mCmptAura[tg.type-1].used) {
						myPlyData.tmpl.mCmptAura[tg.type-1].used_id = tg.id;
						Debug.Log("type: " + tg.type + "\tused_id: " + tg.id);
					}
					mTankCmpGoods.Add (tg);
				}
				
				print("================= Begin RSP_PARTS SHOP =================== ");
				foreach(TankGoods t in mTankCmpGoods)
				{
					print("meshID: " + myPlyData.tmpl.meshID+ "\ttype: " + t.type + 
					      " level: " + t.level + " price: " + t.price + "\tid: " + t.id);
				}
				print("================= End RSP_PARTS SHOP =================== ");
				
				// Suppressed once after login, as bGetTankPartsAfterLoginOK records; the flag is
				// cleared either way, so later replies raise the event.
				if(onResearchChanged != null && !bGetTankPartsAfterLoginOK) onResearchChanged(string.Empty);
				bGetTankPartsAfterLoginOK = false;
				break;
			}
			// The success text from the server is logged and passed to onBuyComponentSuccess as it
			// is.
			case NetCode.CMD_RECV.RSP_BUY_PART: 
			{
				string tmp = pkt.readString();
				Debug.Log("RSP_BUY_PART: " + tmp);
				
				if(onBuyComponentSuccess != null) onBuyComponentSuccess(tmp);
				break;
			}
			case NetCode.CMD_RECV.RSP_USE_PART: 
			{
				string tmp = pkt.readString();
				Debug.Log("============================  RSP_USE_PART: " + tmp);
				
				if(onUseComponentSuccess != null) onUseComponentSuccess(tmp);
				break;
			}
			// Stores the new level, experience and experience cap; no event is raised.
			case NetCode.CMD_RECV.USER_PROMO_RANK: 
			{
				myPlyData.level = pkt.readInt8();
				myPlyData.exp = pkt.readInt32();
				myPlyData.maxExp = pkt.readInt32();
				break;
			}
            }
        }
	}
	
	void testFunc()
	{
	
	}
}
