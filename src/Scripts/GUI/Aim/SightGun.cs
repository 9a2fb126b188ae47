/*
 * Draws the gun-sight texture over the point the main player's fire point aims at, and in mode 1,
 * the default, adds reload and health bars. Update finds GameData, the ChangeViewPort component
 * and FirePoint one per frame, returning after each lookup. It then raycasts from the fire point
 * against the opposing layer only, picking a red texture for a friend and green otherwise, and
 * eases the aim distance. OnGUI projects the point distance units ahead of the fire point onto the
 * screen. It draws nothing while the tank's health is at or below zero or
 * ChangeViewPort.bChangeViewPort is false. The telescope view draws the sight at full size and the
 * turret view at half size.
 */
using UnityEngine;

//自行火炮瞄准放瞄准
//type=1时使用
public class SightGun : MonoBehaviour {

	//使用的材质
	public Texture2D texSight;
	
	public Transform FirePoint;
	
	public Texture2D bullet_tex;
	public Texture2D blood_tex;
	
	
	public float hdtime;
	
	public GameUI gui;
	
	private GunSIghtTex gSightTex;

	//自己的坦克
	public Transform mainPlayer;

	public float width=512;
	public float height=512;

	private Vector3 worldPos;
	private Vector3 viewPos;

	/// <summary>
	/// How far ahead of the fire point the sight is projected; Update eases it toward the hit
	/// distance or toward 80.
	/// </summary>
	private float distance = 100.0f;

	//瞄准点视角
	private int mode = 1;

	private ChangeViewPort changeviewport;
	private GameData gd;

	private bool bUseSightBead;
	
	void Start () {

		hdtime = GameServer.i.myPlyData.hdtime;
		
		gui = Camera.main.gameObject.GetComponent<GameUI>();

		changeviewport = Camera.main.gameObject.GetComponent<ChangeViewPort> ();
		gSightTex=Camera.main.gameObject.GetComponent <GunSIghtTex>();

	}
	
	void OnGUI() {

		if (FirePoint == null) {
			FirePoint = GameMaster.Instance.getMainPlayer().Find("body/Turret/GunMain/FirePoint").transform;
		}
		
		if (gd == null) {
			
			gd = GameMaster.Instance.getMainPlayer().GetComponent<GameData> ();
		}
		
		if (gd.template.health <= 0) {
			return;
		}
		
		// worldPos is the fire point position stored by the last Update, combined here with this
		// frame's forward direction.
		viewPos=Camera.main.WorldToScreenPoint(worldPos+FirePoint.forward*distance);
		
		if (!ChangeViewPort.bChangeViewPort) {
			return;
		}
		
		if(mode==0){

			//重新获取一次
			if(gSightTex==null){
				gSightTex=Camera.main.gameObject.GetComponent <GunSIghtTex>();
			}

			if(TelescopeViewport.bUseTelescope){
				// GUI y runs downward while WorldToScreenPoint y runs upward, hence Screen.height
				// - viewPos.y. The rect is centred on that point and scaled by the UI scale
				// factors.
				Rect rSight=new Rect(viewPos.x-width/2*DataMgr.uiSclX,Screen.height-viewPos.y-height/2*DataMgr.uiSclY,width*DataMgr.uiSclX,height*DataMgr.uiSclY);
				GUI.DrawTexture(rSight,texSight);
			}else if(ChangeViewPort.bUseTurretViewPort){
				
				
				//综合馆:开启瞄准镜后带瞄准准心
				Rect rSight=new Rect(viewPos.x-width/4*DataMgr.uiSclX,Screen.height-viewPos.y-height/4*DataMgr.uiSclY,width/2*DataMgr.uiSclX,height/2*DataMgr.uiSclY);
				GUI.DrawTexture(rSight,texSight);
			}
		}else if(mode==1){

			//重新获取一次
			if(gSightTex==null){
				gSightTex=Camera.main.gameObject.GetComponent <GunSIghtTex>();
			}

			// tmpCD is one minus GetCDRate; a NaN result is treated as 1, which shows the bar full
			// and green.
			float tmpCD=1.0f-gui.GetCDRate();
			
			if(float.IsNaN(tmpCD)){
				tmpCD= 1.0f;
			}
			
			//装弹状态显示
			if(tmpCD>=0.8f){
				// At 0.8 or more the bullet bar uses the green texture; below that it uses the red
				// one.
				bullet_tex=gSightTex.sight_bullet_green;//装弹完毕
			}else{
				bullet_tex=gSightTex.sight_bullet_red;//正在装弹
			}
			//血显示
			float tmpHP=gd.template.health/gd.template.maxHealth;
			// The health bar is green above 0.6 of max health and red at or below it.
			if(tmpHP>0.6f){
				blood_tex=gSightTex.sight_blood_green;//血量较高
			}else{
				blood_tex=gSightTex.sight_blood_red;//血量较低
			}
			if(texSight==null){
				return ;
			}
			if(TelescopeViewport.bUseTelescope){
				
				//装弹数目描述与血量描述
				Rect rSight=new Rect(viewPos.x-width/2*DataMgr.uiSclX,Screen.height-viewPos.y-height/2*DataMgr.uiSclY,width*DataMgr.uiSclX,height*DataMgr.uiSclY);
				
				// The bars have negative heights, so they grow upward from a baseline a quarter of
				// the sight height below the centre, 50 pixels inside the sight's left and right
				// edges. Their length is the fraction times half the sight height.
				Rect rLoad=new Rect(viewPos.x-width*DataMgr.uiSclX/2+50,
				                    Screen.height-viewPos.y+height/4*DataMgr.uiSclY,
				                    10,
				                    -tmpCD*height/2*DataMgr.uiSclY);
				
				Rect rHp=new Rect(viewPos.x+width*DataMgr.uiSclX/2-50,
				                  Screen.height-viewPos.y+height/4*DataMgr.uiSclY,
				                  10,
				                  -tmpHP*height/2*DataMgr.uiSclY);
				
				//绘制描述
				GUI.DrawTexture(rSight,texSight);
				// The texture coordinates keep only the top fraction of the texture, from 1 -
				// fraction to 1, so the bar image is cropped rather than squashed.
				GUI.DrawTextureWithTexCoords(rLoad,bullet_tex,new Rect(0,1-tmpCD,1,tmpCD));
				GUI.DrawTextureWithTexCoords(rHp,blood_tex,new Rect(0,1-tmpHP,1,tmpHP));
				
			}else if(ChangeViewPort.bUseTurretViewPort){
				
				//综合馆:开启瞄准镜后带瞄准准心
				Rect rSight=new Rect(viewPos.x-width/4*DataMgr.uiSclX,Screen.height-viewPos.y-height/4*DataMgr.uiSclY,width/2*DataMgr.uiSclX,height/2*DataMgr.uiSclY);
				
				// The turret-view bars are half the telescope size: their baseline is an eighth of
				// the sight height below the centre, 25 pixels in from each edge.
				Rect rLoad=new Rect(viewPos.x-width/4*DataMgr.uiSclX+25,
				                    Screen.height-viewPos.y+height/8*DataMgr.uiSclY,
				                    10,
				                    -tmpCD*height/4*DataMgr.uiSclY);
				
				Rect rHp=new Rect(viewPos.x+width/4*DataMgr.uiSclX-25,
				                  Screen.height-viewPos.y+height/8*DataMgr.uiSclY,
				                  10,
				                  -tmpHP*height/4*DataMgr.uiSclY);
				
				//准心
				GUI.DrawTexture(rSight,texSight);
				
				//装弹数目描述与血量描述
				GUI.DrawTextureWithTexCoords(rLoad,bullet_tex,new Rect(0,1-tmpCD,1,tmpCD));
				GUI.DrawTextureWithTexCoords(rHp,blood_tex,new Rect(0,1-tmpHP,1,tmpHP));
				
			}
		}
	}
	
	
	void Update () {
		
		if (null == gd) {
			
			gd = GameMaster.Instance.getMainPlayer().gameObject.GetComponent<GameData> ();
		return;
		}
		
		if(!changeviewport){
			changeviewport = Camera.main.gameObject.GetComponent<ChangeViewPort>();
			return;
		}
		
		if(!FirePoint){
			Debug.Log("GameMaster.Instance.getMainPlayer(): "+GameMaster.Instance.getMainPlayer() +"\tbody/Turret/GunMain/FirePoin: "+GameMaster.Instance.getMainPlayer().Find("body/Turret/GunMain/FirePoint"));
			FirePoint = GameMaster.Instance.getMainPlayer().Find("body/Turret/GunMain/FirePoint").transform;
		return;
		
		}

		//重新获取一次
		if(gSightTex==null){
			gSightTex=Camera.main.gameObject.GetComponent <GunSIghtTex>();
		}

		if(mainPlayer==null){
			mainPlayer=GameMaster.Instance.getMainPlayer();
		}
		worldPos=FirePoint.position;
		RaycastHit hit;
		// The mask selects only the other side's layer: a PLAYER-layer tank tests AI and an
		// AI-layer tank tests PLAYER. On any other layer tmplayer stays 0, so the mask is layer 0.
		// Hits are limited to 500 units.
		int tmplayer=0;
		if(mainPlayer.gameObject.layer==(int)LAYER.PLAYER)
			tmplayer=(int)LAYER.AI;
		else if(mainPlayer.gameObject.layer==(int)LAYER.AI)
			tmplayer=(int)LAYER.PLAYER;
		if(Physics.Raycast(worldPos,FirePoint.forward,out hit, 500,1<<tmplayer)){

			if(mode==1){
				if(GameMaster.Instance.checkPlayerTeam(hit.transform)==PlayerTeam.Friend){
					
					texSight=gSightTex.sight_point_red;
				}else{
					
					texSight=gSightTex.sight_point_green;
				}
			}else if(mode==0){
				if(GameMaster.Instance.checkPlayerTeam(hit.transform)==PlayerTeam.Friend){
					
					texSight=gSightTex.sight_sightbead_red;
				}else{
					
					texSight=gSightTex.sight_sightbead_green;
				}
			}

			Debug.DrawLine(FirePoint.position, hit.point,Color.red);
			
			// Only with the telescope does distance move toward the hit distance, by ten times the
			// frame time per frame; at 0.02 s that closes 20% of the gap.
			if(TelescopeViewport.bUseTelescope){
				float dis=distance;
				distance=Vector3.Distance(FirePoint.position, hit.point);
				distance=Mathf.Lerp(dis, distance, Time.deltaTime*10);
			}
		}else{
			// On a miss the distance eases toward 80 at eight times the frame time per frame, and
			// the green texture is used.
			distance= Mathf.Lerp(distance, 80, Time.deltaTime*8);
			if(mode==1){
				texSight=gSightTex.sight_point_green;
				
			}else if(mode==0){
				texSight=gSightTex.sight_sightbead_green;
			}
		}
	}
	
}
