/*
 * Drives a batch of scripted test clients against the game server to exercise the login and room
 * flow. startBot or the on-screen button schedules startCon every half second, and each call opens
 * one TCPConnecter until maxConn exist. Each successful connect bumps a counter, and once all have
 * connected every connection is sent a login. From then on Update drains each connection's queued
 * packets into onReadPacketNetTester, where each reply triggers the next request: login reply to
 * joinRoom, join reply to enterScene, and enter-scene reply to GameMaster.createTester. The slot
 * index i identifies a tester throughout, tying mConns[i], mTesterIDs[i] and the name testName
 * plus i together.
 */
using UnityEngine;

[AddComponentMenu("NetTester/NetTester")]
public class NetTester : MonoBehaviour
{
	public string ip = string.Empty;
	public int port;
	/// <summary>
	/// Read in Start to size mConns and mTesterIDs, and also the target count that startCon and
	/// onConnectOK compare against.
	/// </summary>
	public int maxConn = 18;
	public const string testName = "nettester";
	/// <summary>
	/// Stays false until every connection has reported connected, so Update polls nothing while
	/// mConns may still hold nulls.
	/// </summary>
	private bool online = false;
	public GameServer gs;
	protected PlayerTmpl template = new PlayerTmpl();
	
	//for test usage
	protected TCPConnecter[] mConns;
	/// <summary>
	/// Player id per slot, filled from the login reply; exitRoom and logout send it, and it stays 0
	/// for a slot whose login has not been answered.
	/// </summary>
	protected int[] mTesterIDs;
	/// <summary>
	/// Number of connections created so far, which is also the next free slot in mConns.
	/// </summary>
	protected int mCounter;
	protected int mConnectedCounter;

	// Use this for initialization
	void Start()
	{
		mConns = new TCPConnecter[maxConn];
		mTesterIDs = new int[maxConn];
		mCounter = 0;
		mConnectedCounter = 0;

		template.tmpl = 0;
		template.maxHealth = 100;
		template.health = 100;
		template.armor = 10;
		template.damage = 30;
		template.speed = 4;
	}

	// Update is called once per frame
	void Update()
	{
		if(!online)
			return;
         
		for (int i = 0; i < mConns.Length; ++i)
		{
			// handlePacket yields null once that connection has nothing queued, so the inner loop
			// empties one connection before moving to the next, every frame.
			Packet pkt = (mConns[i]).handlePacket();
			while (pkt != null)
			{
				onReadPacketNetTester(pkt, i);
				pkt = (mConns[i]).handlePacket();
			}

		}
	}

	void OnGUI()
	{
		if(GUI.Button(new Rect(5, 5, 100, 30),"startCon")) {
			InvokeRepeating("startCon", 0, 0.5f);
		}
	}

	void OnDestroy()
	{
		disconnect();
	}

	public void startBot()
	{
		InvokeRepeating("startCon", 0, 0.5f);
	}

	void startCon()
	{
		// With maxConn 18, calls 1 to 18 fill slots 0 to 17 and the 19th call cancels the
		// repeating invoke.
		if (mCounter >= maxConn) {
			CancelInvoke("startCon");
			return;
		}

		mConns[mCounter] = new TCPConnecter();
		(mConns[mCounter]).onConnectOK += onConnectOK;
		(mConns[mCounter]).connect(ip, port);
		mCounter++;
	}

	void onConnectOK() {
		++mConnectedCounter;
		// Login waits for all connections, so a single connection that never connects keeps every
		// tester offline.
		if(mConnectedCounter == maxConn) {
			online = true;
			int index = 0;
			foreach(TCPConnecter conn in mConns) {
				// Names are testName plus the slot index, e.g. nettester0 to nettester17 for 18
				// slots; the name checks on later replies depend on this prefix.
				loginAccount(testName + index.ToString(), string.Empty, conn, 0);
				index++;
			}
		}
	}

	public void sentPacket(Packet pkt, int index)
	{
		if (mConns == null || mConns[index] == null)
			return;

		(mConns[index]).send(pkt);
	}

	void loginAccount(string userName, string password, TCPConnecter con, int tno)
	{
		Packet pkt = new Packet();
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_MASTER_LOGIN);
        pkt.writeString(gs.ver);
		pkt.writeString(userName);
		pkt.writeString(password);
		pkt.writeString(tno.ToString());
		con.send(pkt);
	}
	
	public void enterScene(int id, int index)
	{
		// Random.Range with int bounds excludes the upper bound, so each pick is one of the five
		// entries.
		int[] meshArray = new int[]{1000,1001,1002,1003,1004};
		int[] skinArray = new int[]{2000,2001,2002,2003,2004};
		Packet pkt = new Packet();
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_ENTER_SCENE);
		pkt.writeInt32(id);
		pkt.writeInt32(meshArray[Random.Range(0,meshArray.Length)]);
		pkt.writeInt32(skinArray[Random.Range(0,skinArray.Length)]);
		(mConns[index]).send(pkt);
	}
	
	public void joinRndmRoom(int id, int index)
	{
		Packet pkt = new Packet(8);
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_MASTER_QUICK_JOIN_ROOM);
		pkt.writeInt32(id);
		pkt.writeString(testName + index.ToString());
		(mConns[index]).send(pkt);
	}

	public void joinRoom(int id, int index)
	{
		Packet pkt = new Packet(12);
		pkt.writeInt32((int)NetCode.CMD_SEND.USER_MASTER_JOIN_ROOM);
		pkt.writeInt32(id);
		// The room id comes from the shared GameServer's own player data, so every tester asks for
		// that same room.
		pkt.writeInt32(gs.myPlyData.roomid);
		pkt.writeString(testName + index.ToString());
		(mConns[index]).send(pkt);
	}
	
	public void exitRoom() {
		for (int i = 0; i < mConns.Length; ++i)
		{
			if (mConns[i] == null)
				continue;
			
			Packet pkt = new Packet(8);
			pkt.writeInt32((int)NetCode.CMD_SEND.USER_EXIT_ROOM);
			pkt.writeInt32(mTesterIDs[i]);
			(mConns[i]).send(pkt);
		}
	}	
	
	public void logout()
	{
		for (int i = 0; i < mConns.Length; ++i)
		{
			if (mConns[i] == null)
				continue;

			Packet pkt = new Packet(8);
			pkt.writeInt32((int)NetCode.CMD_SEND.USER_MASTER_LOGOUT);
			pkt.writeInt32(mTesterIDs[i]);
			(mConns[i]).sendAndBlock(pkt);
		}
	}


	public void disconnect()
	{
		if (mConns == null)
			return;

		for (int i = 0; i < mConns.Length; ++i)
		{
            if (mConns[i] == null)
                continue;
            (mConns[i]).onConnectOK -= onConnectOK;
            (mConns[i]).disconnect();
        }
	}

	void onReadPacketNetTester(Packet pkt, int index)
	{
		if (pkt == null)
			return;

		// This only logs; parsing still goes on to the reads below.
		if (pkt.size() == pkt.pos())
			Debug.Log ("onReadPacket size<" + pkt.size() + ">pos<" + pkt.pos() + ">");

		// The leading int is skipped; the command and then an error code follow, and any non-zero
		// error drops the packet with no reaction.
		pkt.readInt32();
		NetCode.CMD_RECV nCmd = (NetCode.CMD_RECV)pkt.readInt32();
		int nErr = pkt.readInt32();

		if (nErr != 0)
		{
			return;
		}

		switch (nCmd)
		{
			case NetCode.CMD_RECV.USER_MASTER_LOGIN:
			{
				// All three ints are read in reply order; only pid is kept, as the tester id for
				// this slot.
				int pid = pkt.readInt32();
				int myroomid = pkt.readInt32();
                int diamond = pkt.readInt32();

				mTesterIDs[index] = pid;
                joinRoom(pid, index);
			}
			break;
			
			case NetCode.CMD_RECV.USER_MASTER_JOIN_ROOM:
			{
				// Fields are read in wire order through the stats; only playerid and playerName
				// decide what happens next.
				int playerid = pkt.readInt32();
				int mapid = pkt.readInt32();
				int n_index = pkt.readInt8();
				string playerName = pkt.readString();
				int n_color = pkt.readInt8();
				int n_rank = pkt.readInt8();
				PlayerTmpl pt = new PlayerTmpl();
				pt.tmpl = pkt.readInt8();
				pt.health = pkt.readFloat();
				pt.maxHealth = pkt.readFloat();
				pt.armor = pkt.readFloat();
				pt.damage = pkt.readFloat();
				pt.speed = pkt.readFloat();

				if(playerName.Contains(testName))
					enterScene(playerid, index);

			}
			break;
				
			case NetCode.CMD_RECV.USER_ENTER_SCENE:
			{
				// With no GameMaster instance there is nowhere to spawn a tester, so the rest of
				// the reply is left unread.
				if(GameMaster.Instance == null)
					return;
				int playerid = pkt.readInt32();
				int forcePartyID = pkt.readInt8();
                int partyID = pkt.readInt8();
                string playerName = pkt.readUTF8String();
                string siteName = pkt.readString();
				Vector3 pos;
				pos.x = pkt.readFloat();
				pos.y = pkt.readFloat();
				pos.z = pkt.readFloat();
				Quaternion rot;
				rot.x = pkt.readFloat();
				rot.y = pkt.readFloat();
				rot.z = pkt.readFloat();
				rot.w = pkt.readFloat();
				int portrait = pkt.readInt32();
				int geneSequence = pkt.readInt32();
				int gunTmpl = pkt.readInt8();
				PlayerTmpl pt = new PlayerTmpl();
				pt.tmpl = pkt.readInt8();
				pt.health = pkt.readFloat();
				pt.maxHealth = pkt.readFloat();
				pt.armor = pkt.readFloat();
				pt.damage = pkt.readFloat();
				pt.speed = pkt.readFloat();
				pt.meshID = pkt.readInt32();
				pt.skinID = pkt.readInt32();

                // Only names starting with testName spawn a tester, keyed by this connection's
                // slot index.
                if(playerName.StartsWith(testName))
					GameMaster.Instance.createTester(playerid, partyID, playerName, pos, rot, pt, index, portrait, geneSequence, siteName, gunTmpl);
			}
			break;
			
			default:
				break;
		}
		
	}
}
