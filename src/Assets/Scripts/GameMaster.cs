using UnityEngine;

//the battle's controller, between GameServer's replies and the battle classes
public class GameMaster : MonoBehaviour
{
	public class Player
	{
		public int id;
		public string name = string.Empty;
		public int teamid;
		public string ctry = string.Empty;
		public Transform ts;
		public int meshID = 1000;
	}

	public static GameMaster Instance;

	public GameServer gameServer;
	public bool singleGame = false;
	public int singleGameHardLevel = 0;
	public int winMode = 0;
	public Transform RoadPoint;

	public void onConnectedFailed(string msg) { }
	public void onDisconnect(string msg) { }
	public void onMyItemsChanged(string msg) { }
	public void onSvrMsgRec(int lvl, string msg) { }

	public void destroyPlayer(int id) { }
	public void createPlayer(int id, int team, string name, Vector3 pos, Quaternion rot, PlayerTmpl pt, int mesh, int skin, string country, int grade) { }
	public void createMainPlayer(int id, int team, string name, Vector3 pos, Quaternion rot, PlayerTmpl pt, int mesh, int skin, string country, int grade) { }
	public void changeAvatar(int id, PlayerTmpl pt) { }
	public void movePlayer(int id, Vector3 pos, Quaternion rot, Vector3 dir, float speed, Vector3 target, float turnSpeed) { }
	public void stopPlayer(int id, Vector3 pos, Quaternion rot) { }
	public void rotateAim(int id, Quaternion rot) { }
	public void shoot(int id, Vector3 hitPos, Quaternion hitRot, Vector3 fromPos, Quaternion fromRot) { }
	public void updatePlayerData(int id, PlayerTmpl pt, int cash, int kills) { }
	public void onPlayerDead(int murder, int victim, bool bomb) { }
	public void onShowKillInfo(int murder, int n, int money) { }
	public void onPlayerRespawn(int id, PlayerTmpl pt, Vector3 pos, Quaternion rot) { }
	public void gameStarted(int winMode, int timeLimit, int scoreLimit, int treasureNum, float winScore, float nowScore) { }
	public void createBonusBox(int type, int num, int team, Vector3 pos, float time) { }
	public void createLandMine(int tmpl, int type, int team, Vector3 pos, int exced) { }
	public void onGameOver(int rw, int distance, int rmove) { }
	public void onPlayerBuyRelive(int id) { }
	public void onRecChatMsg(int uid, int flags, string msg) { }
	public void removeBonusBox(int id, bool taken) { }
	public void addAura(int id, int type, int num) { }
	public void delAura(int id, int type, int num) { }
	public void removeLandMine(int id) { }
	public void gameDrop() { }
	public void needTeamBalance(float time) { }
	public void changeGroup(int id, int team) { }
	public void misileExplode(int tmpl, int id, Vector3 pos) { }
	public void usedActBar(int tmpl) { }
	public void networkPaused(bool b) { }
	public Transform getMainPlayer() { return null; }
	public PlayerTeam checkPlayerTeam(Transform t) { return PlayerTeam.Enemy; }
	public Player GetPlayer(int id) { return null; }
	public bool isGameStarted() { return false; }
	public bool isGameEnded() { return false; }
	public bool needNetWork(Transform t) { return false; }
	public void onFire(Vector3 target, Transform shooter, Quaternion aim) { }
	public void rpcAimRotation(Transform t, Quaternion aim) { }
	public void onMissileBoom(Missile m) { }
	public void onPlayerDead(Transform killer, Transform victim) { }
	public void onPlayerRespawn(Transform t) { }
	public void onPlayerGhost(Transform t, Transform killer) { }
	public void onPlayerStatsChanged(Transform t) { }
	public void onLandMineUsed(Transform user, Transform mine, int owner, int layer) { }
	public void onBonusBoxUsed(Transform user, Transform box, GameAura aura) { }
	public void refreshCharNames() { }
	public void onActionBarClicked(int tmpl) { }
	public void returnRoomList() { }
	public void toggleWatchedPlayer(bool b) { }
	public void sendChatMessage(ChatTarget ct, string msg) { }
	public void nextChatTarget(ref ChatTarget ct) { }
	public void reqMoneyRelive() { }
	public void onClickLandmine(Transform t) { }
	public void createTester(int id, int team, string name, Vector3 pos, Quaternion rot, PlayerTmpl pt, int index, int portrait, int geneSequence, string siteName, int gunTmpl) { }
}
