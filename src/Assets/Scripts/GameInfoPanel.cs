/*
 * Draws an in-match heads-up panel with Unity's immediate-mode GUI. setLayout computes a score
 * bar, a start-text area, a column of buttons and a message strip relative to the panel. onGUI is
 * then called on each GUI pass with the shared skin and draws whatever the current mode selects.
 * Two texts fade out through small alpha decrements on each call: the start title, and a system
 * message set through addSysMsg. Button presses are reported as string names through onBtnClicked,
 * and are ignored when nothing is subscribed.
 */
using UnityEngine;
using System;

public class GameInfoPanel:UIElement{
	public Languager lan;
	public GUIText title;
	public Texture[] logos;

	protected Rect plyRect;
	protected Rect rect1,rect2,rect3,rect4;
	protected Rect startRect;	//开场text
	protected Rect btnRect;	//一般按钮
	protected Rect btn2Rect;	//一般按钮
	protected Rect btn3Rect;	//一般按钮
	protected Rect sysMsgRect;
	public int kills1;
	public int kills2;
	public int maxkill;
	public float timeLeft;	//游戏剩余时间

	/// <summary>
	/// Handlers receive a button name, such as "ConnectionLost", "RoundOver_ShowRank" or
	/// "RoundOver".
	/// </summary>
	public delegate void OnBtnClicked(string btnName);
	public event OnBtnClicked onBtnClicked;

	protected Color startColor=Color.white;
	protected string sysMsg=string.Empty;
	protected Color sysColor=Color.red;
	/// <summary>
	/// The default of 100 draws no panel content; 0 to 5 pick the layouts in onGUI, and any other
	/// value draws nothing because the switch has no default.
	/// </summary>
	public int mode=100;

	override public void setLayout(float x,float y,float w,float h,GUIAlign a){
		base.setLayout(x,y,w,h,a);
		plyRect=rector(0,5,240*DataMgr.uiSclX,72*DataMgr.uiSclY,GUIAlign.Top,this);
		// The widths 0.3 + 0.4 + 0.3 fill plyRect exactly, so at a scale of 1 the 240-wide bar
		// splits into 72, 96 and 72 for the left score, the centre and the right score.
		rect3=rector(0,0,plyRect.width*0.4f,plyRect.height,GUIAlign.Center,plyRect);//time
		rect1=rector(-1,0,plyRect.width*0.3f,plyRect.height,rect3,GUIAlign.Right,GUIAlign.Left);//attackers
		rect2=rector(1,0,plyRect.width*0.3f,plyRect.height,rect3,GUIAlign.Left,GUIAlign.Right);//defenders
		rect4=rector(0,0,plyRect.width,plyRect.height,GUIAlign.Top,plyRect);

		// Unlike the bar, startRect is not scaled; it sits above the centre by 30% of the panel
		// height.
		startRect=rector(0,rect.height*-0.3f,240,72,GUIAlign.Center,this);

		// Each button hangs below the previous rect, with a gap of half the startRect height.
		btnRect=rector(0,startRect.height*0.5f,startRect.width*0.8f,startRect.height,startRect,GUIAlign.Top,GUIAlign.Bottom);//一般按钮
		btn2Rect=rector(0,startRect.height*0.5f,btnRect.width,btnRect.height,btnRect,GUIAlign.Top,GUIAlign.Bottom);//一般按钮
		btn3Rect=rector(0,startRect.height*0.5f,btnRect.width,btnRect.height,btn2Rect,GUIAlign.Top,GUIAlign.Bottom);//一般按钮
		sysMsgRect=rector(0,-40,Screen.width,30,GUIAlign.Center);

		// Recomputing the layout drops any pending system message.
		sysMsg=string.Empty;
	}
	public void onGUI(GUISkin skin){
		// This runs before the visibility check, so a message keeps fading even while the panel is
		// hidden.
		drawSysMsg(skin);

		if(!visible)return;
		switch(mode){
			case 100:
			break;
			case 0://waiting player
				// The skin's label style is shared with other GUI code and edits to it persist, so
				// alignment and colour are saved here and restored after the labels are drawn.
				TextAnchor textAnchor=skin.label.alignment;
				Color textColor=skin.label.normal.textColor;
				skin.label.alignment=TextAnchor.UpperCenter;
				skin.label.normal.textColor=new Color(0,0,0,0.4f);
				skin.label.alignment=TextAnchor.MiddleCenter;
				skin.label.normal.textColor=new Color(1,1,1,0.6f);
				// In the waiting mode the centre shows maxkill instead of a timer.
				GUI.Label(rect3,maxkill.ToString(),skin.customStyles[0]);

				skin.label.alignment=TextAnchor.MiddleRight;
				skin.label.normal.textColor=Color.green;
				GUI.Label(rect1,kills1.ToString(),skin.label);
				skin.label.alignment=TextAnchor.MiddleLeft;
				skin.label.normal.textColor=Color.red;
				GUI.Label(rect2,kills2.ToString(),skin.label);

				skin.label.alignment=textAnchor;
				skin.label.normal.textColor=textColor;

				drawGameStart(skin);
			break;
			case 1://Battle start
				TextAnchor newAnchor=skin.label.alignment;
				Color newColor=skin.label.normal.textColor;
				skin.label.alignment=TextAnchor.UpperCenter;
				skin.label.normal.textColor=new Color(0,0,0,0.4f);
				// Turning seconds into a DateTime lets "mm:ss" format them: 125 gives "02:05".
				// Hours are dropped, so 3725 also gives "02:05". timeLeft must not be negative,
				// because DateTime rejects negative ticks.
				DateTime time=new DateTime(TimeSpan.FromSeconds(timeLeft).Ticks);//计算出当年的时间
				skin.customStyles[0].normal.textColor=Color.white;
				int fontSize=skin.customStyles[0].fontSize;
				FontStyle fontStyle=skin.customStyles[0].fontStyle;
				// The timer is enlarged and bolded only for this label; the saved size and style
				// are put back before the kill counts are drawn.
				skin.customStyles[0].fontSize=28;
				skin.customStyles[0].fontStyle=FontStyle.Bold;
				GUI.Label(rect3,time.ToString("mm:ss"),skin.customStyles[0]);

				skin.label.alignment=TextAnchor.MiddleRight;
				skin.label.normal.textColor=Color.green;
				skin.customStyles[0].fontSize=fontSize;
				skin.customStyles[0].fontStyle=fontStyle;
				GUI.Label(rect1,kills1.ToString(),skin.label);
				skin.label.alignment=TextAnchor.MiddleLeft;
				skin.label.normal.textColor=Color.red;
				GUI.Label(rect2,kills2.ToString(),skin.label);

				skin.label.alignment=newAnchor;
				skin.label.normal.textColor=newColor;

				drawGameStart(skin);
			break;
			case 2://Battle over!
				TextAnchor newAnchor2=skin.label.alignment;
				Color newColor2=skin.label.normal.textColor;
				skin.label.alignment=TextAnchor.UpperCenter;
				skin.label.normal.textColor=new Color(0,0,0,0.4f);

				skin.label.alignment=newAnchor2;
				skin.label.normal.textColor=newColor2;

				DateTime time2=new DateTime(TimeSpan.FromSeconds(timeLeft).Ticks);//计算出当年的时间
				skin.customStyles[0].normal.textColor=Color.white;
				int fontSize2=skin.customStyles[0].fontSize;
				FontStyle fontStyle2=skin.customStyles[0].fontStyle;
				skin.customStyles[0].fontSize=28;
				skin.customStyles[0].fontStyle=FontStyle.Bold;
				GUI.Label(rect3,time2.ToString("mm:ss"),skin.customStyles[0]);

				skin.label.alignment=TextAnchor.MiddleRight;
				skin.label.normal.textColor=Color.green;
				skin.customStyles[0].fontSize=fontSize2;
				skin.customStyles[0].fontStyle=fontStyle2;
				skin.label.alignment=newAnchor2;
				skin.label.normal.textColor=newColor2;

				drawGameStart(skin);
			break;
			case 3:
				// The event fires only when the button was clicked in this pass and a handler is
				// attached.
				if(GUI.Button(btnRect,lan.str("Exit"),skin.button))
				if(onBtnClicked!=null)
					onBtnClicked("ConnectionLost");
		break;
		case 4:
				// Two stacked buttons let the round end either by showing the rank or by exiting.
				if(GUI.Button(btnRect,lan.str("Rank"),skin.button))
				if(onBtnClicked!=null)
					onBtnClicked("RoundOver_ShowRank");

				if(GUI.Button(btn2Rect,lan.str("Exit"),skin.button))
				if(onBtnClicked!=null)
					onBtnClicked("RoundOver");
		break;
		case 5://Team Battle start
				TextAnchor newAnchor1=skin.label.alignment;
				Color newColor1=skin.label.normal.textColor;
				skin.label.alignment=TextAnchor.UpperCenter;
				skin.label.normal.textColor=new Color(0,0,0,0.4f);
				// rect4 spans the whole bar, so the mode name and the loaded level's name sit
				// centred above the timer.
				GUI.Label(rect4,lan.str("Team Death Match")+"  "+Application.loadedLevelName,skin.label);
				DateTime time1=new DateTime(TimeSpan.FromSeconds(timeLeft).Ticks);//计算出当年的时间
				skin.customStyles[0].normal.textColor=Color.blue;
				GUI.Label(rect3,time1.ToString("mm:ss"),skin.customStyles[0]);

				skin.label.alignment=TextAnchor.MiddleRight;
				skin.label.normal.textColor=Color.green;
				GUI.Label(rect1,kills1.ToString(),skin.label);
				skin.label.alignment=TextAnchor.MiddleLeft;
				skin.label.normal.textColor=Color.red;
				GUI.Label(rect2,kills2.ToString(),skin.label);

				skin.label.alignment=newAnchor1;
				skin.label.normal.textColor=newColor1;

				drawGameStart(skin);
			break;
		}
	}
	private void drawGameStart(GUISkin skin){
		// Alpha drops by 0.005 on each call, so an opaque title fades over 200 calls. After that
		// its text is cleared and alpha is pinned at 0.
		if(startColor.a>0){
			startColor.a-=0.005f;
			title.material.color=startColor;
		}else{
			title.text=string.Empty;
			startColor.a=0;
		}
	}
	private void drawSysMsg(GUISkin skin){
		// An empty message skips drawing entirely. Its 0.003 step lets an opaque message last
		// about 334 calls before it is cleared.
		if(sysMsg.Length>0){
			if(sysColor.a>0){
				sysColor.a-=0.003f;
				Color prevColor=skin.customStyles[1].normal.textColor;
				TextAnchor prevAnchor=skin.customStyles[1].alignment;
				skin.customStyles[1].alignment=TextAnchor.MiddleCenter;
				skin.customStyles[1].normal.textColor=sysColor;
				GUI.Label(sysMsgRect,sysMsg,skin.customStyles[1]);
				skin.customStyles[1].normal.textColor=prevColor;
				skin.customStyles[1].alignment=prevAnchor;
			}else{
				sysMsg=string.Empty;
				sysColor.a=0;
			}
		}
	}
	public void addSysMsg(string str){
		sysMsg=str;
		// Resetting to opaque red restarts the fade for each new message.
		sysColor=Color.red;
	}
	/// <summary>
	/// The alpha of col sets how long the message lasts; an alpha of 0 clears it on the next draw
	/// before it is ever shown.
	/// </summary>
	public void addSysMsg(string str,Color col){
		sysMsg=str;
		sysColor=col;
	}
}
