/*
 * Shows a player name with a "Relive in Ns" countdown and left and right buttons that report
 * CtrlPanel_Prev and CtrlPanel_Next. When the game is not single-player it also draws an
 * instant-relive button and the coin balance. update counts time down each frame while visible,
 * onGUI draws, and every click is reported as a name through onBtnClicked.
 */
using UnityEngine;

public class CtrlPanel : UIElement {

	public delegate void OnBtnClicked( string btnName );
	public event OnBtnClicked onBtnClicked;

	public Languager lan;

	public string plyName = string.Empty;

	public float time;
	public int dCount;
	public PlayerNetData plyData;
	protected Rect btn1Rect;
	protected Rect btn2Rect;
	protected Rect nameRect;
	protected Rect timeRect;

	protected GUIStyle nameStyle = new GUIStyle();
	protected GUIStyle emptyBtnStyle = new GUIStyle();

	public bool showRelive;
	protected Rect reliveBtnRect;
	protected Rect reliveStrRect;
	protected Rect moneyRect;
	protected Texture reliveTex;


	public CtrlPanel(){
		//角色名
		nameStyle.normal.textColor = Color.white;
		nameStyle.alignment = TextAnchor.MiddleCenter;

		//空的Button
		emptyBtnStyle.normal.background = null;
		emptyBtnStyle.active.background = null;
		emptyBtnStyle.hover.background = null;
		emptyBtnStyle.onNormal.background = null;
		emptyBtnStyle.onHover.background = null;
		emptyBtnStyle.onActive.background = null;

		//Relive Button
		reliveTex = Resources.Load("ui/reliveBtn") as Texture2D;
	}
	
	public override void setLayout( float x, float y, float w, float h,GUIAlign a ){
		base.setLayout(x,y,w,h,a);
		
		btn1Rect = rector(0 , 0, 110f, 110f, GUIAlign.Left, this);
		btn2Rect = rector(0 , 0, 110f, 110f, GUIAlign.Right, this);

		nameRect = rector(0, -10, 400f, 30, GUIAlign.Center, this);
		timeRect = rector(0, 5, 400f, 30, nameRect, GUIAlign.Top, GUIAlign.Bottom);

		reliveBtnRect = Rector.rect(-10, 128, 64f, 64f, GUIAlign.Right);
		// The relive text sits to the left of the button at the same height and is right-aligned
		// when drawn.
		reliveStrRect = Rector.rect(-10, 0, Screen.width * 0.3f, reliveBtnRect.height, reliveBtnRect, GUIAlign.Right, GUIAlign.Left);

		moneyRect = rector(  -10f, -100f * DataMgr.uiSclY, 200f, 72f, GUIAlign.RightBottom);

	}
	
	public void onGUI(GUISkin skin){
		if(!visible){
			return;
		}
		//Relive Button
		if(!GameMaster.Instance.singleGame){
			GUI.DrawTexture(reliveBtnRect, reliveTex);
			TextAnchor old = skin.label.alignment;
			Color oldColor = skin.label.normal.textColor;
			skin.label.alignment = TextAnchor.MiddleRight;
			// Green when the player has at least 2 coins, red otherwise; the button raises
			// money_relive in either case.
			skin.label.normal.textColor = plyData.money >= 2 ? Color.green : Color.red;
			GUI.Label(reliveStrRect, lan.str("reliveatonce"), skin.label);
			skin.label.normal.textColor = oldColor;
			GUI.Label(moneyRect, plyData.money.ToString() + lan.str("GoldCoin"), skin.label);
			skin.label.alignment = old;
			// Drawn after the texture, so the invisible button covers the same rect.
			if(GUI.Button(reliveBtnRect, string.Empty, emptyBtnStyle)){
				onBtnClicked("money_relive");
			}
		}
		mode0(skin);
	}

	/// <summary>
	/// Counts down while time is non-negative. Once it drops below zero it is set to 0, and the
	/// next frame subtracts again, so it keeps alternating between 0 and just below zero.
	/// </summary>
	public void update(){
		if(!visible){
			return;
		}
		if(time >=0){
			time -= Time.deltaTime;
		}else{
			time = 0;
		}
	}

	public void setPlayerName( string str ){
		plyName = str;
		// The font is picked by lan.strFont for this particular string.
		nameStyle.font = lan.strFont(str);
	}

	private void mode0(GUISkin skin ){
		TextAnchor old = skin.label.alignment;
		skin.label.alignment = TextAnchor.MiddleCenter;
		GUI.Label(nameRect, plyName, nameStyle);
		// "f0" rounds to whole seconds, so 3.4 shows as "Relive in 3s".
		GUI.Label(timeRect, lan.str("Relive in ")+time.ToString("f0") + "s", skin.label);
		skin.label.alignment = old;

		//左侧Button
		if(GUI.Button(btn1Rect, string.Empty,skin.customStyles[3])){
			if(onBtnClicked!=null){
				onBtnClicked("CtrlPanel_Prev");
			}
		}
		if(GUI.Button(btn2Rect, string.Empty,skin.customStyles[4])){
			if(onBtnClicked!=null){
				onBtnClicked("CtrlPanel_Next");
			}
		}
	}
}
