/*
 * Three fixed item slots stacked on the right edge, each showing a count and, during cooldown, a
 * seconds countdown. enable and disable fill or clear a slot, startCD and startCDByItem start its
 * timer, update counts timers down by frame time, and onGUI draws. A click on a slot that is not
 * cooling down reports that slot's tmpl through onActionBtn. setLayout multiplies btnSize and the
 * margins in place, so each further call scales them again.
 */
using UnityEngine;

public class ActionBar : UIElement {

	public delegate void OnActionBtn( int index );
	/// <summary>
	/// Invoked with the slot's tmpl value, not its array position.
	/// </summary>
	public OnActionBtn onActionBtn;

	/// <summary>
	/// Per-slot state: num is the displayed count, tmpl the value reported on click and matched by
	/// startCDByItem, and cdTimer the seconds left while cding is true.
	/// </summary>
	public class ActionBtn {
		public int num;
		public SimpleButton btn;
		public bool cding;
		public Rect numRect;
		public Rect cdRect;
		public float cdTimer;
		public int tmpl;
	}
	public PlayerNetData plyData;
	protected float margin_top = 30f;
	protected float margin_right = 30f;
	/// <summary>
	/// The click handlers, layout and startCDByItem address slots 0 to 2 directly, so this length
	/// of 3 is relied on.
	/// </summary>
	protected ActionBtn[] actBtns = new ActionBtn[3];
	protected Vector2 btnSize = new Vector2(72f,72f);
	
	protected Rect moneyRect;
	public Texture2D labelTex;
	
	/// <summary>
	/// Slots start disabled until enable is called. Each button gets its own handler because the
	/// callback passes no index.
	/// </summary>
	public ActionBar(){
		for( int i = 0 ; i < actBtns.Length ; ++i ) {
			actBtns[i] = new ActionBtn();
			actBtns[i].btn = new SimpleButton();
			actBtns[i].btn.disabled = true;
		}
		actBtns[0].btn.onClickedCallback += btn0Clicked;
		actBtns[1].btn.onClickedCallback += btn1Clicked;
		actBtns[2].btn.onClickedCallback += btn2Clicked;
	}
	
	/// <summary>
	/// Only x, y and h are scaled here; w reaches base.setLayout unscaled.
	/// </summary>
	public override void setLayout( float x, float y, float w, float h,GUIAlign a ){
		x*=DataMgr.uiSclX;
		y*=DataMgr.uiSclY;
		h*=DataMgr.uiSclY;
		btnSize.x*=DataMgr.uiSclX;
		btnSize.y*=DataMgr.uiSclY;
		base.setLayout(x,y,w,h,a);
		
		moneyRect = rector(  -10f, -100f * DataMgr.uiSclY, 200f, 72f, GUIAlign.RightBottom);

		
		margin_top *= DataMgr.uiSclY;
		margin_right *= DataMgr.uiSclX;
		
		float yOfs = 200f;
		//action btn rect
		actBtns[0].btn.setLayout(-margin_right, -DataMgr.y(yOfs), btnSize.x, btnSize.y, GUIAlign.Right, this);
		actBtns[1].btn.setLayout(0, margin_top, btnSize.x, btnSize.y, actBtns[0].btn, GUIAlign.Top, GUIAlign.Bottom);
		actBtns[2].btn.setLayout(0, margin_top, btnSize.x, btnSize.y, actBtns[1].btn, GUIAlign.Top, GUIAlign.Bottom);
		//skill cd num and digit rect
		actBtns[0].cdRect = rector(GUIAlign.Right, new Rect(-margin_right, -DataMgr.y(yOfs), btnSize.x, btnSize.y),rect);
		actBtns[1].cdRect = rector(0, margin_top, btnSize.x, btnSize.y, actBtns[0].cdRect, GUIAlign.Top, GUIAlign.Bottom);
		actBtns[2].cdRect = rector(0, margin_top, btnSize.x, btnSize.y, actBtns[1].cdRect, GUIAlign.Top, GUIAlign.Bottom);
		
		for(int i=0; i < 3; ++i){
			// The count label fills a 32x32 scaled square at each slot's top-left corner.
			actBtns[i].numRect = rector(0, 0, DataMgr.x(32f), DataMgr.y(32f), GUIAlign.LeftTop, actBtns[i].cdRect);
		}
	}
	
	/// <summary>
	/// Call once per frame. Disabled slots keep their timers frozen. cding clears on the first
	/// frame the timer is at or below zero, so it can dip slightly negative first: with 0.05 s left
	/// and deltaTime 0.1 it becomes -0.05, and the next frame ends the cooldown.
	/// </summary>
	public void update(){
		//当前cding的技能倒计时
		for (int i=0;i<actBtns.Length ;i++ ) {
			ActionBtn tmp = actBtns[i];
			if(tmp.btn.disabled){
				continue;
			}
			if(!tmp.cding){
				continue;
			}
			if(tmp.cdTimer <= 0f){
				tmp.cding = false;
			}else{
				tmp.cdTimer -= Time.deltaTime;
			}
		}
	}
	
	/// <summary>
	/// These overloads clear all slots (this one also sets the picture drawn under them) or a
	/// single slot; tmpl and timers are kept.
	/// </summary>
	public void disable(Texture tex){
		foreach(ActionBtn tmp in actBtns){
			tmp.btn.disabled = true;
			tmp.btn.disabledTex = tex;
			tmp.num = 0;
		}
	}
	
	public void disable(){
		foreach(ActionBtn tmp in actBtns){
			tmp.btn.disabled = true;
			tmp.num = 0;
		}
	}
	
	public void disable(int index){
		actBtns[index].btn.disabled = true;
		actBtns[index].num = 0;
	}
	
	/// <summary>
	/// The normal picture doubles as the hover picture. Cooldown state is not touched, so a running
	/// timer carries on.
	/// </summary>
	public void enable( int index, Texture nor, Texture pre, int tmpl, int num ){
		actBtns[index].btn.disabled = false;
		actBtns[index].btn.normalTex = nor;
		actBtns[index].btn.hoverTex = nor;
		actBtns[index].btn.pressedTex = pre;
		actBtns[index].tmpl = tmpl;
		actBtns[index].num = num;
	}
	
	public void startCD( int index, float time ){
		actBtns[index].cdTimer = time;
		actBtns[index].cding = true;
	}
	
	/// <summary>
	/// Every slot whose tmpl matches starts cooling, so one item placed on two slots cools on both.
	/// Disabled slots match too, but update does not advance their timers.
	/// </summary>
	public void startCDByItem( int tmpl, float time ){
		for (int i=0;i<3;i++ ) {
			if(actBtns[i].tmpl == tmpl){
				actBtns[i].cdTimer = time;
				actBtns[i].cding = true;
			}
		}
	}
	
	/// <summary>
	/// True if p lies inside any slot's button, enabled or not; always false while hidden.
	/// </summary>
	public bool isClicked( Vector3 p ){
		if( !visible ){
			return false;
		}
		bool flag = false;
		foreach( ActionBtn a in actBtns ){
			flag |= a.btn.contains(p);
		}
		return flag;
	}

	//物品按钮
	public void onGUI(GUISkin skin){
		if(!visible){
			return;
		}

		TextAnchor old = skin.label.alignment;
		skin.label.alignment = TextAnchor.MiddleRight;
		skin.label.alignment = old;	

		foreach(ActionBtn a in actBtns){
			// The disabled picture is drawn under every slot and the button on top of it; disabled
			// slots stop there without a count.
			GUI.DrawTexture(a.cdRect, a.btn.disabledTex);
			a.btn.onGUI(skin.customStyles[0]);
			if(a.btn.disabled){
				continue;
			}
			
			// The count label uses customStyles[5] with labelTex as its background.
			skin.customStyles[5].normal.background = labelTex;
			GUI.Label(a.numRect,a.num.ToString(), skin.customStyles[5]);
			
			if(a.cding){
				TextAnchor tmp = skin.label.alignment;
				skin.label.alignment = TextAnchor.MiddleCenter;
				GUI.DrawTexture(a.cdRect, a.btn.disabledTex);
				// "f0" rounds to whole seconds, so 2.6 shows as 3.
				GUI.Label(a.cdRect,a.cdTimer.ToString("f0"),skin.label);
				skin.label.alignment = tmp;	
			}
		}
	}
	
	/// <summary>
	/// Ignored during cooldown. Nothing here starts a cooldown; that is done through startCD or
	/// startCDByItem.
	/// </summary>
	private void btn0Clicked(){
		if(actBtns[0].cding){
			return;
		}
		if(onActionBtn!=null){
			onActionBtn(actBtns[0].tmpl);
		}
	}
	
	private void btn1Clicked(){
		if(actBtns[1].cding){
			return;
		}
		if(onActionBtn!=null){
			onActionBtn(actBtns[1].tmpl);
		}
	}
	
	private void btn2Clicked(){
		if(actBtns[2].cding){
			return;
		}
		if(onActionBtn!=null){
			onActionBtn(actBtns[2].tmpl);
		}
	}
}
