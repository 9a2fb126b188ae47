/*
 * Keeps a marker above this tank in screen space, sized by camera distance and hidden outside the
 * main player's forward cone. FixedUpdate projects a point height units above the tank onto the
 * GUI, picks the green or red texture by team and updates bVisible; OnGUI then draws at that
 * point. Start sets height to the collider's vertical size plus 0.5, multiplied by the local y
 * scale.
 */
using UnityEngine;

public class TankSign : MonoBehaviour {
	//血量条高度
	public float height = 5;
	//标记的宽高
	public float sigTex_width = 20;
	public float sigTex_height = 20;
	//标记大小
	public float normal_height = 10;
	public float normal_width = 10;
	
	//物体与相机的距离
	public float distance = 50;
	
	
	//l是否可见
	public bool bVisible = true;
	
	//标记贴图
	public Texture2D  signTex;
	public Texture2D  signTex_Green;
	public Texture2D  signTex_Red;
	
	//物体与主相机坐标点
	Vector3 worldPos;
	//屏幕坐标
	public Vector2 pos2;
	
	public float size_y;
	public float size_z;

	//Mesh的Y
	public float localScale_y;
	
	public Transform mainCameraTran;
	public Transform mainPlayer;
	
	public ChangeViewPort changeviewport;
	
	public GameData gd;
	
	void Start () {
		
		signTex=Resources.Load("ui/blood_green")as Texture2D;
		signTex_Green=Resources.Load("ui/blood_green")as Texture2D;
		signTex_Red=Resources.Load("ui/startup")as Texture2D;
		mainCameraTran=Camera.main.transform;
		mainPlayer=GameMaster.Instance.getMainPlayer();
		
		changeviewport = Camera.main.gameObject.GetComponent<ChangeViewPort> ();
		
		gd = gameObject.GetComponent<GameData> ();
		
		size_y=transform.gameObject.collider.bounds.size.y+0.5f;
		size_z=transform.gameObject.collider.bounds.size.z;
		
		localScale_y=transform.localScale.y;

		height = size_y*localScale_y;
	}
	
	
	void FixedUpdate () {
		
		if(mainPlayer==null){
			
			mainPlayer=GameMaster.Instance.getMainPlayer();
			
			return;
		}
		
		if(changeviewport==null){
			changeviewport = Camera.main.gameObject.GetComponent<ChangeViewPort> ();
		}
		
		Vector3 pos1 = new Vector3(transform.position.x,transform.position.y + height,transform.position.z);
		
		pos2 = Camera.main.WorldToScreenPoint(pos1);
		// Screen y is flipped because the GUI's origin is at the top-left.
		pos2 = new Vector2(pos2.x,Screen.height - pos2.y);
		
		
		distance = Vector3.Distance(mainCameraTran.position,transform.position);
		
		Vector3 v = transform.position - mainPlayer.position;
		float angle = Vector3.Angle(v,mainPlayer.forward);
		
		// Beyond 50 units the marker shrinks in proportion to distance: at 100 units a normal size
		// of 10 becomes 5.
		if(distance>=50){
			sigTex_width = normal_width*50/distance;
			sigTex_height = normal_height*50/distance;
		}else{
			sigTex_height = normal_height;
			sigTex_width = normal_width;
		}
		
		// The marker is visible only when this tank lies within 60 degrees of the main player's
		// forward direction.
		if(angle>60){
			bVisible = false;
		}else{
			bVisible = true;
		}
		//为友
		PlayerTeam tmpteam=GameMaster.Instance.checkPlayerTeam(transform);
		if(tmpteam==PlayerTeam.Friend){
			signTex=signTex_Green;
		}else {
			signTex=signTex_Red;
		}
	}
	
	void OnGUI(){
		
		
		if(bVisible){
			
			Rect rSight=new Rect(pos2.x-sigTex_width/2*DataMgr.uiSclX,pos2.y-sigTex_height/2*DataMgr.uiSclY,sigTex_width,sigTex_height);
			
			GUI.skin.label.alignment=TextAnchor.MiddleCenter;
			GUI.skin.label.normal.textColor=Color.yellow;
			GUI.skin.label.fontStyle=FontStyle.Normal;
			
			// A 50 by 30 label centred on the projected point, with its offset scaled and its size
			// not scaled.
			Rect r=new Rect(pos2.x-25*DataMgr.uiSclX,pos2.y-15*DataMgr.uiSclY,50,30);
			GUI.Label(r,"11111");
		}
	}
}
