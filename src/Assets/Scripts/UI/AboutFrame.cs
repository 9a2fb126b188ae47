/*
 * Draws one of several menu dialogs with Unity's immediate-mode GUI, picked each frame by the
 * integer mode: sound prompt, about text, help text, two quit confirmations, a message board and a
 * quit selector. setLayout must run before onGUI, because it computes every Rect the draw methods
 * use, most of them scaled through DataMgr and placed relative to this element or to each other.
 * Button presses are mostly not handled here: apart from small side effects on the game server
 * reached through MenuUI.i, each press raises a string name through onBtnClicked for the owner to
 * act on. Shared skin styles are changed only around single labels and then put back.
 */
using UnityEngine;

public class AboutFrame : UIElement {

	/// <summary>
	/// Listeners receive a button identifier such as "Btn_Help", "Submit_MsgBroad" or
	/// "AboutFrame_Back" and decide what happens next.
	/// </summary>
	public delegate void OnBtnClicked( string btnName );
	public event OnBtnClicked onBtnClicked;
	public Languager lan;

	/// <summary>
	/// Placeholder texts for the mail editor; they are the fields' first contents and are restored
	/// by sendEmail and emailCallBack.
	/// </summary>
	protected string charName = "Character Name";
	protected string emailAdd = "Your Email Address";
	protected string message = "Message";
	/// <summary>
	/// Text typed on the message board; it persists between frames because drawMsgBoard stores the
	/// edited value back here every frame.
	/// </summary>
	public string submitMsg = string.Empty;

	protected Rect imgexitRect;	
	protected Rect imgRect;
	protected Rect texinfoRect;
	protected Rect texRect;
	protected Rect btnBackRect;
	protected Rect verRect;
	protected Rect btnLeftRect;
	protected Rect btnRightRect;
	protected Rect listRect;
	protected Rect bugRect;
	protected Rect mailRect;
	protected Rect resetRect;
	protected Rect subMenuRect;
	protected Rect msgBroadRect;
	protected Rect mSubmitRect;
	protected Rect mSubmitCenterRect;
	protected Rect mMsgRect;

	protected bool showEMailBox = false;

	protected Rect charNameRect;
	protected Rect emailRect;
	protected Rect messageRect;
	protected Rect sendRect;
	protected Rect closeRect;

	public static Rect mRankIconRect;
	
	public  string ver;	
	public Texture imgTex;
	/// <summary>
	/// When non-empty, it is drawn in red across the top strip, above whichever dialog mode
	/// selects.
	/// </summary>
	public string msg = string.Empty;

	protected Rect mPromBtnRect1;		//& more...
	protected Rect mPromBtnRect2;
	protected Rect mPromBtnRect3;
	protected Rect mPromBtnRect4;
	protected Rect mPromBtnRect5;

    public GUIStyle hplable = new GUIStyle();


	public int mode;//0 sound,1 about,2 help,3 exit1,4 exit2  
	/// <summary>
	/// onGUI compares mode against plain integer literals, not against these names.
	/// </summary>
	public enum exMode { amHelp = 1, amRule = 2, amExit = 3, amMsg = 5, amExitShow = 6 }

	public Texture2D exittex = null;

	public AboutFrame(){
		// Loaded once at construction; if the resource is missing the cast yields null and
		// drawExitSelect skips the picture.
		exittex = Resources.Load("ui/exittel") as Texture2D;
	}
	
	/// <summary>
	/// Order matters: several rectangles are placed relative to ones computed before them (mailRect
	/// and resetRect from bugRect, emailRect from charNameRect, messageRect from emailRect, the
	/// prompt buttons chained downward), so an anchor must be computed before its dependents.
	/// </summary>
	public override void setLayout( float x, float y, float w, float h,GUIAlign a ){
		base.setLayout(x,y,w,h,a);

		// listRect is the content panel, placed against rect, which base.setLayout has just set.
		listRect = Rector.rect(-Screen.width * 0.063f, 18f*DataMgr.uiSclY, Screen.width * 0.67f, Screen.height*0.64f, rect, GUIAlign.Center);
		imgRect = rector(0f, DataMgr.y(150f),DataMgr.x(210f),DataMgr.y(210f), GUIAlign.Top, this);
		imgexitRect = rector(0f, DataMgr.y(150f),DataMgr.y(521f),DataMgr.y(180f), GUIAlign.Top, this);
		texinfoRect = rector(0f, DataMgr.y(360f),350f*DataMgr.uiSclX,200f*DataMgr.uiSclY, GUIAlign.Top, this);
		msgBroadRect = rector(DataMgr.x(150f), DataMgr.y(200f), Screen.width * 0.45f, 150f * DataMgr.uiSclY, GUIAlign.LeftTop, this);
		mSubmitRect = rector(10f * DataMgr.uiSclX, 40f * DataMgr.uiSclY, 125f * DataMgr.uiSclX, 48f * DataMgr.uiSclY, msgBroadRect, GUIAlign.Left, GUIAlign.Right);
		texRect = rector(200f * DataMgr.uiSclX, 0f, 512f*DataMgr.uiSclX, 512f*DataMgr.uiSclY, GUIAlign.Left, this);
		mMsgRect = rector(0f, 0f, Screen.width, 30f, GUIAlign.Top, this);

		bugRect = rector(-100f*DataMgr.uiSclX, 0f, 200f*DataMgr.uiSclX, 60f*DataMgr.uiSclY, texRect, GUIAlign.Left, GUIAlign.Right);
		mailRect = rector(0f, -20f * DataMgr.uiSclY, bugRect.width, bugRect.height, bugRect, GUIAlign.Bottom, GUIAlign.Top);
		resetRect = rector(0f, 20f*DataMgr.uiSclY, bugRect.width, bugRect.height, bugRect, GUIAlign.Top, GUIAlign.Bottom);

		charNameRect = rector(30f*DataMgr.uiSclX, 30f*DataMgr.uiSclY, texRect.width * 0.5f*DataMgr.uiSclX, texRect.height * 0.05f*DataMgr.uiSclY, GUIAlign.LeftTop, texRect);
		emailRect = rector(0f, 10f*DataMgr.uiSclY, charNameRect.width, charNameRect.height, charNameRect, GUIAlign.LeftTop, GUIAlign.LeftBottom);
		messageRect = rector(0f, 10f*DataMgr.uiSclY, texRect.width * 0.8f, texRect.height * 0.6f, emailRect, GUIAlign.LeftTop, GUIAlign.LeftBottom);
		sendRect = rector(0f, -10f*DataMgr.uiSclY, texRect.width * 0.3f, texRect.height * 0.1f, GUIAlign.Bottom, texRect);
		closeRect = rector(-10f, 10f*DataMgr.uiSclY, 72f*DataMgr.uiSclX, 72f*DataMgr.uiSclY, GUIAlign.RightTop, texRect);

		subMenuRect = rector(0f, 0f, rect.width * 0.3f, rect.height * 0.6f, GUIAlign.Center, this);
		btnBackRect = rector(20f * DataMgr.uiSclX, -5f * DataMgr.uiSclY, 145f * DataMgr.uiSclX, subMenuRect.height * 0.12f , GUIAlign.LeftBottom, this);
		// The three bottom buttons share one vertical offset, half the screen height plus 16
		// percent. On a 1000-pixel-high screen that is 500 + 160 = 660 pixels. Left and right are
		// shifted 39 percent of the screen width to either side.
		mSubmitCenterRect = rector(0f ,  Screen.height/2 + Screen.height*0.16f,  subMenuRect.width * 0.5f, subMenuRect.height * 0.12f ,GUIAlign.Top, subMenuRect);
		btnLeftRect = rector(- Screen.width *0.39f  , Screen.height/2 + Screen.height*0.16f, subMenuRect.width * 0.5f, subMenuRect.height * 0.12f ,GUIAlign.Top, subMenuRect);
		btnRightRect = rector(Screen.width*0.39f , Screen.height/2 + Screen.height*0.16f, btnLeftRect.width, btnLeftRect.height, GUIAlign.Top, subMenuRect);

		// Static, so the AboutFrame that ran setLayout last decides the value every reader of
		// mRankIconRect sees.
		mRankIconRect = Rector.rect(0,DataMgr.y(-100f),122f*DataMgr.uiSclX, 48f*DataMgr.uiSclY,rect,GUIAlign.LeftTop,GUIAlign.RightTop);

		// Column of prompt buttons attached at listRect's right-top corner; each following rect
		// sits 5 scaled pixels below the one before it.
		mPromBtnRect1 = Rector.rect(0f*DataMgr.uiSclX, 22f*DataMgr.uiSclY,Screen.width*0.125f, Screen.height*0.08f, listRect, GUIAlign.LeftTop, GUIAlign.RightTop);
		mPromBtnRect2 = Rector.rect(0, 5f*DataMgr.uiSclY, mPromBtnRect1.width, mPromBtnRect1.height, mPromBtnRect1, GUIAlign.Top, GUIAlign.Bottom);
		mPromBtnRect3 = Rector.rect(0, 5f*DataMgr.uiSclY, mPromBtnRect1.width, mPromBtnRect1.height, mPromBtnRect2, GUIAlign.Top, GUIAlign.Bottom);
		mPromBtnRect4 = Rector.rect(0, 5f*DataMgr.uiSclY, mPromBtnRect1.width, mPromBtnRect1.height, mPromBtnRect3, GUIAlign.Top, GUIAlign.Bottom);
		mPromBtnRect5 = Rector.rect(0, 5f*DataMgr.uiSclY, mPromBtnRect1.width, mPromBtnRect1.height, mPromBtnRect4, GUIAlign.Top, GUIAlign.Bottom);
	}
	
	public void onGUI(GUISkin skin){
		if( !visible ){
			return;
		}

		// The skin is shared, so alignment and colour are saved and restored to keep this red
		// centred style out of later labels.
		if(msg.Length > 0){
			TextAnchor oldAlignment = skin.label.alignment;
			Color old = skin.label.normal.textColor;
			skin.label.alignment = TextAnchor.MiddleCenter;
			skin.label.normal.textColor = Color.red;
			GUI.Label(mMsgRect, msg, skin.label);
			skin.label.alignment = oldAlignment;
			skin.label.normal.textColor = old;
		}
		switch(mode){
			case 0 : drawSound(skin) ; break;
			case 1 : drawAbout(skin) ; break;
			case 2 : drawHelp(skin) ; break;
			case 3 : drawExit1(skin) ; break;
			case 4 : drawExit2(skin) ; break;
			case 5 : drawMsgBoard(skin);break;
			case 6 : drawExitSelect(skin);break;
			default: break;
		}

		//help button
		if (mode == 2 || mode == 1 || mode == 5) {
			if( GUI.Button(mPromBtnRect1, lan.str("Help") ,skin.button) ){
				onBtnClicked("Btn_Help");
			}
			if( GUI.Button(mPromBtnRect2, lan.str("About"),skin.button) ){
				onBtnClicked("Btn_About");
			}
			if( GUI.Button(mPromBtnRect3, lan.str("MessageBoard"),skin.button) )
			{
				onBtnClicked("Btn_MsgBoard");
			}
		}
	}
	
	//声音开关
	private void drawSound(GUISkin skin ){
		//绘制背景图
		if(imgTex){
			GUI.DrawTexture(imgRect, imgTex);
		}
		
		// Alignment is switched only for this label and put back at once.
		TextAnchor old = skin.label.alignment;
		skin.label.alignment = TextAnchor.UpperCenter;
		GUI.Label(texinfoRect,lan.str("IsOpenSound"),skin.label);
		skin.label.alignment = old;

		//是、否
		if(GUI.Button(btnLeftRect, lan.str("Yes"),skin.button)){
			// Both answers mark the sound prompt as answered, select background 2 and go to the
			// online main menu. They differ only in the volume, 1 or 0, which is stored in cfg and
			// applied to AudioListener.volume.
			MenuUI.i.getGameServer().Bool_SoundOnGUI = true;
			MenuUI.i.getGameServer().SelectBackGround(2);
			MenuUI.i.getGameServer().cfg.soundVolume = 1;
			// cfg is written first and then read back, so the listener gets the new value.
			AudioListener.volume = MenuUI.i.getGameServer().cfg.soundVolume;
			onBtnClicked("MainMenu_Online");
		}
		if(GUI.Button(btnRightRect, lan.str("No"),skin.button)){
			MenuUI.i.getGameServer().Bool_SoundOnGUI = true;
			MenuUI.i.getGameServer().SelectBackGround(2);
			AudioListener.volume = 0;
			MenuUI.i.getGameServer().cfg.soundVolume = 0;
			onBtnClicked("MainMenu_Online");
		}	
	}

	//检看关于信息
	private void drawAbout(GUISkin skin ){
		GUI.Box(listRect,string.Empty, skin.box);		
		// Rebuilt every frame, so a change to ver or MenuUI.i.mzmsg shows on the next draw.
		GUI.Label(texRect, lan.str("AboutText0")+"\n"+lan.str("AboutText1")+"\n"+lan.str("AboutText2")+"\n"+lan.str("AboutText3")+"\n"+lan.str("AboutText5")+"\n"+lan.str("AboutText6")+"\n"+lan.str("VersionNo")+ver+"\n"+MenuUI.i.mzmsg, skin.label);
		//返回上一层
		if(GUI.Button(btnBackRect,lan.str("Back"),skin.button)){
			// Raised only when someone has subscribed; with no listener the click has no effect.
			if( onBtnClicked != null ){
				onBtnClicked("AboutFrame_Back");
			}
		}
	}
	
	//检看帮助
	private void drawHelp( GUISkin skin ){
		GUI.Box(listRect,string.Empty, skin.box);		
		GUI.Label(texRect,"\n\n" + lan.str("LoadingText9") + "\n" + lan.str("LoadingText10") + "\n", skin.label);
		//返回
		if(GUI.Button(btnBackRect,lan.str("Back"),skin.button)){
			if( onBtnClicked != null ){
				onBtnClicked("AboutFrame_Back");
			}
		}
	}

	private void drawMsgBoard(GUISkin skin)
	{
		GUI.Box(listRect, string.Empty, skin.box);
		string str = string.Empty;
		// The immediate-mode text area returns the edited string, which must be stored back into
		// submitMsg, or the typed characters would be lost on the next frame.
		str = GUI.TextArea(msgBroadRect, submitMsg, skin.textArea);
		submitMsg = str;
		if(GUI.Button(mSubmitRect, lan.str("OK"), skin.button))
		{
			if( onBtnClicked != null ){
				// Only signals the owner; submitMsg is left as it is, so the handler of
				// Submit_MsgBroad reads the text from the public field.
				onBtnClicked("Submit_MsgBroad");
			}
		}
		if(GUI.Button(btnBackRect, lan.str("Back"),skin.button))
		{
			if( onBtnClicked != null ){
				onBtnClicked("AboutFrame_Back");
			}
		}
	}
	
	//退出游戏对话1
	private void drawExit1(GUISkin skin ){
		//绘制背景图
		if(imgTex){
			GUI.DrawTexture(imgRect, imgTex);
		}
		
		TextAnchor old = skin.label.alignment;
		skin.label.alignment = TextAnchor.UpperCenter;
		GUI.Label(texinfoRect,lan.str("IsQuitGame"),skin.label);
		skin.label.alignment = old;

		if(GUI.Button(mSubmitCenterRect,lan.str("MessageBoard"),skin.button))
		{
			MenuUI.i.getGameServer().SelectBackGround(2);
			onBtnClicked("Btn_MsgBoard");
		}
		
		//是、否
		if(GUI.Button(btnLeftRect, lan.str("Yes"),skin.button)){
			// Setting mode to 4 makes the next frame draw drawExit2 in place of this dialog;
			// logout is requested right after.
			this.mode = 4;
			MenuUI.i.getGameServer().logout();
		}
		if(GUI.Button(btnRightRect, lan.str("No"),skin.button)){
			MenuUI.i.getGameServer().SelectBackGround(2);
			onBtnClicked("AboutFrame_Back");
		}	
	}

	//退出游戏对话2
	private void drawExit2( GUISkin skin ){
		//绘制背景图
		if(imgTex){
			GUI.DrawTexture(imgRect, imgTex);
		}
		
		TextAnchor old = skin.label.alignment;
		skin.label.alignment = TextAnchor.UpperCenter;
		// Word wrap is turned on only for this possibly long prompt, then set back to false rather
		// than to a saved value.
		skin.label.wordWrap = true;

		GUI.Label(texinfoRect,lan.str("IsGoTo139"),skin.label);
		skin.label.wordWrap = false;
		skin.label.alignment = old;

		// Both answers quit; Yes also opens an external web page.
		if(GUI.Button(btnLeftRect,  lan.str("Yes"),skin.button)){
			Application.Quit();
			Application.OpenURL("http://games.example/a/");
		}
		if(GUI.Button(btnRightRect, lan.str("No"),skin.button)){
			Application.Quit();
		}	
	}

	/// <summary>
	/// The editor form is drawn over texRect, and the three text fields keep their contents in
	/// charName, emailAdd and message across frames.
	/// </summary>
	public void showMailEditor( GUISkin skin ){
		GUI.Box(texRect, "EMail",skin.box);
		
		charName = GUI.TextField(charNameRect,charName,skin.textField);
		emailAdd = GUI.TextField(emailRect,emailAdd,skin.textField);

		// The message field wraps and aligns top-left for multi-line text; afterwards the style is
		// set to MiddleLeft without wrap, not to saved values.
		skin.textField.wordWrap = true;
		skin.textField.alignment = TextAnchor.UpperLeft;
		message = GUI.TextField(messageRect,message,skin.textField);
		skin.textField.wordWrap = false;
		skin.textField.alignment = TextAnchor.MiddleLeft;

		if(GUI.Button(closeRect,"X", skin.button)){
			showEMailBox = false;
		}
		if(GUI.Button(sendRect,"Send",skin.button)){
			// Send acts only when checkValidEmail passes; otherwise the click is ignored with no
			// feedback.
			if(checkValidEmail()){
				sendEmail();
			}
		}
	}

	private bool checkValidEmail(){
		if(charName.Length <=0){
			return false;
		}
		if(message.Length <=0){
			return false;
		}
		if(emailAdd.Length <=0){
			return false;
		}
		if(!emailAdd.Contains("@") || !emailAdd.Contains(".")){
			return false;
		}
		return true;
	}

	//退出游戏对话
	private void drawExitSelect( GUISkin skin ){
		//绘制背景图
		if(exittex){
			GUI.DrawTexture(imgexitRect, exittex);
		}
		// Set every frame while this dialog is shown. MessageBoard and No turn the background
		// image back on before leaving; Yes quits without doing so.
		MenuUI.i.getGameServer().showbgimg=false;

		if(GUI.Button(mSubmitCenterRect,lan.str("MessageBoard"),skin.button))
		{
			MenuUI.i.getGameServer().showbgimg=true;
			onBtnClicked("Btn_MsgBoard");
		}

		//是、否
		if(GUI.Button(btnLeftRect, lan.str("Yes"),skin.button)){
			// Logout is requested before Application.Quit ends the application.
			MenuUI.i.getGameServer().logout();
			Application.Quit();
		}
		if(GUI.Button(btnRightRect, lan.str("No"),skin.button)){
			MenuUI.i.getGameServer().showbgimg=true;

			onBtnClicked("AboutFrame_Back");
		}	
	}

	/// <summary>
	/// Restores the three placeholder texts and clears showEMailBox.
	/// </summary>
	private void sendEmail(){
		charName = "Character Name";
		emailAdd = "Your Email Address";
		message = "Message";

		showEMailBox = false;
	}

	/// <summary>
	/// Has the shape of an AsyncCompletedEventArgs handler; it ignores sender and e and resets the
	/// form the same way sendEmail does.
	/// </summary>
	public void emailCallBack(object sender, System.ComponentModel.AsyncCompletedEventArgs e){
		charName = "Character Name";
		emailAdd = "Your Email Address";
		message = "Message";
		showEMailBox = false;
	}
}
