/*
 * Draws an immediate-mode Unity GUI profile screen whose int mode picks one panel: login,
 * registration, password recovery, password change, account details, an upgrade prompt, or one of
 * two top-ten tables. setLayout computes every rectangle from the screen size and DataMgr scale
 * factors, and onGUI then runs on each GUI event to draw the side buttons and the current panel.
 * Text fields write straight back into public string fields after whitespace, character and length
 * filtering. The check methods validate those fields and put any error text in msg. Actions leave
 * the class only as strings passed to the onBtnClicked event.
 */
using System.Collections;
using UnityEngine;

public class ProfileFrame : UIElement{

	/// <summary>
	/// Handlers receive a command string such as "Login_OK", "Register_OK" or "SubMenu_TOP10"; a
	/// single space is sent when only the side panel changed.
	/// </summary>
	public delegate void OnBtnClicked(string btnName);
	public event OnBtnClicked onBtnClicked;
	public Languager lan;
	/// <summary>
	/// Error or status text; onGUI draws it in red across the top whenever it is non-empty, and the
	/// check methods set it on failure.
	/// </summary>
	public string msg=string.Empty;
	/// <summary>
	/// Login name and password, bound to the login panel's fields and kept between frames because
	/// immediate-mode fields return only the edited value.
	/// </summary>
	public string userName=string.Empty;
	public string password=string.Empty;
	/// <summary>
	/// Registration and recovery inputs shared by several panels; checkName, checkPass and
	/// checkMail read only these fields.
	/// </summary>
	public string regName=string.Empty;
	public string regPass=string.Empty;
	public string regPass2=string.Empty;
	/// <summary>
	/// On the register panel this is rebuilt from regName every frame; on the mail-recovery panel
	/// it is typed by the user.
	/// </summary>
	public string regMail=string.Empty;
	protected GUIStyle fbBtnStyle=new GUIStyle();
	protected GUIStyle qqtBtnStyle=new GUIStyle();

	/// <summary>
	/// Scratch values holding the raw field text before filtering; they are copied into userName
	/// and password only when short enough.
	/// </summary>
	protected string mAutoName = string.Empty;
	protected string mPassword = string.Empty;
	/// <summary>
	/// Negated character class: Regex.Replace with it deletes every character outside the listed
	/// letters, digits, space and punctuation, so pasted characters outside that set vanish from
	/// passwords and mail.
	/// </summary>
	protected string mRegularStr = @"[^A-Za-z0-9_ `~!@#\$%\^&\*\(\)-\+=\{\[\}\]\\\|;:'"",<.>/\?]";

    /// <summary>
    /// Reused label content pairing the coin texture with the money amount, whose text drawUserInfo
    /// refreshes every frame.
    /// </summary>
    private GUIContent moneycoin = new GUIContent();
	/// <summary>
	/// Source of the level, money, vip flag, experience and kill numbers shown on the account
	/// panels; it must be assigned before any panel that calls drawUserInfo is drawn.
	/// </summary>
	public PlayerNetData myPlyData;
	
	/// <summary>
	/// Selects the panel in onGUI's switch: 0 login, 1 register, 2 to 4 password recovery, 5 change
	/// password, 6 upgrade, 7 account details, 8 top kills, 9 top ranks.
	/// </summary>
	public int mode;
	/// <summary>
	/// Names five of the mode numbers; mode itself is an int, so the code compares raw numbers.
	/// </summary>
	public enum pfMode { pmLogin = 0, pmMessage = 2, pmChgPass = 5, pmUpgrade = 6, pmAccount = 7 }
	protected Rect msgRect;
	protected Rect nameRect;
	protected Rect inputNameRect;
	protected Rect passRect;
	protected Rect inputPassRect;
	protected Rect submitRect;
	protected Rect btnBackRect;
	protected Rect registerRect;
	protected Rect forgetRect;
	protected Rect fbLoginRect;
	protected Rect qqtLoginRect;

	protected Rect listRect;
	protected Rect mRegBox;
	protected Rect mRegRect1;
	protected Rect mRegRect2;
	protected Rect mRegRect3;
	protected Rect mRegRect4;
	protected Rect mRegOKRect;
	protected Rect mRegNORect;
	
	protected Rect mPromBtnRect1;
	protected Rect mPromBtnRect2;
	protected Rect mPromBtnRect3;
	protected Rect mPromBtnRect4;
	protected Rect mPromBtnRect5;
	protected Rect mPromBtnRect6;
	
	protected Rect DownloadRect;
	protected Rect DownloadBackRect;
	
	/// <summary>
	/// Static, so every instance shares it and the last setLayout call decides its position; the
	/// rank label rects are laid out relative to it.
	/// </summary>
	public static  Rect mRankIconRect;
	protected Rect mRankName1Rect;
	protected Rect mRankName2Rect;
	protected Rect mRankName3Rect;
	protected Rect mRankName4Rect;
	protected Rect mRankName5Rect;
	protected Rect mRankName6Rect;
	protected Rect mRankName7Rect;
	protected Rect mRankName8Rect;
	protected Rect mRankName9Rect;
	protected Rect mRankName10Rect;
	
	protected Rect mUserGameInfo1Rect;
	protected Rect mUserGameInfo2Rect;
	protected Rect mUserGameInfo3Rect;
	protected Rect mUserGameInfo4Rect;
	protected Rect mUserGameInfo5Rect;
	protected Rect mUserGameInfo6Rect;
	protected Rect mUserGameInfo7Rect;
	protected Rect mUserGameInfo8Rect;
	
	protected Rect mTitleRect;
	protected Rect mItemRect;
	protected Rect mBackRect;
	
	// ArrayList for TOP10 list
	protected ArrayList mCurList;

	/// <summary>
	/// While zero, drawTop10 draws only the empty box and no table.
	/// </summary>
	public int showtop = 0;

	private Texture2D errorCross;
	
	/// <summary>
	/// Set by the OK handler in drawRegister and cleared as soon as the related field is edited.
	/// </summary>
	private bool nameWrong = false;
	private bool passWrong = false;
	private bool mailWrong = false;

	private Texture2D coin;
	
	private Texture2D boxline;
	private Texture2D boxline2;
	
	/// <summary>
	/// Loads UI textures from Resources once; a missing asset leaves the corresponding field null
	/// because of the as cast.
	/// </summary>
	public ProfileFrame():base(){
		boxline = Resources.Load("ui/box_line") as Texture2D;
		boxline2 = Resources.Load("ui/box_line2") as Texture2D;
		fbBtnStyle.normal.background = Resources.Load("ui/fb_login") as Texture2D;
		qqtBtnStyle.normal.background = Resources.Load("ui/qqt_login") as Texture2D;
		
		errorCross = Resources.Load("ui/cross") as Texture2D;
		coin = Resources.Load("ui/coin") as Texture2D;
		moneycoin.image = coin;
	}
	
	/// <summary>
	/// Until this runs every rect is zero-sized, so it must precede the first onGUI call. Most
	/// rects chain off a parent: each side button and each form row sits below the previous one
	/// with a 10 * uiSclY gap, and the form rows span 80% of mRegBox's width.
	/// </summary>
	public override void setLayout(float x, float y, float w, float h, GUIAlign a){
		base.setLayout(x, y, w, h, a);

		msgRect=rector(0,10,Screen.width,30,GUIAlign.Top);
		
		listRect = Rector.rect(-Screen.width * 0.063f, 18 * DataMgr.uiSclY, Screen.width * 0.67f, 490 * DataMgr.uiSclY, rect, GUIAlign.Center);	
		mTitleRect=rector(0,-listRect.height*0.11f,listRect.width * 0.2f, listRect.height*0.1f, GUIAlign.Top, listRect);
		mBackRect = rector(20 * DataMgr.uiSclX, -5 * DataMgr.uiSclY,  145 * DataMgr.uiSclX, 48 * DataMgr.uiSclY, GUIAlign.LeftBottom, this);

		mPromBtnRect1 = Rector.rect(0 * DataMgr.uiSclX, 24 * DataMgr.uiSclY,  Screen.width*0.125f, Screen.height*0.08f, listRect, GUIAlign.LeftTop, GUIAlign.RightTop);
		mPromBtnRect2 = Rector.rect(0,10 * DataMgr.uiSclY,mPromBtnRect1.width,mPromBtnRect1.height,mPromBtnRect1,GUIAlign.Top,GUIAlign.Bottom);
		mPromBtnRect3 = Rector.rect(0, 10 * DataMgr.uiSclY, mPromBtnRect1.width, mPromBtnRect1.height, mPromBtnRect2, GUIAlign.Top, GUIAlign.Bottom);
		mPromBtnRect4 = Rector.rect(0, 10 * DataMgr.uiSclY, mPromBtnRect1.width, mPromBtnRect1.height, mPromBtnRect3, GUIAlign.Top, GUIAlign.Bottom);
		mPromBtnRect5 = Rector.rect(0,10 * DataMgr.uiSclY,mPromBtnRect1.width,mPromBtnRect1.height,mPromBtnRect4,GUIAlign.Top,GUIAlign.Bottom);
		mPromBtnRect6 = Rector.rect(0,10 * DataMgr.uiSclY,mPromBtnRect1.width,mPromBtnRect1.height, mPromBtnRect5,GUIAlign.Top,GUIAlign.Bottom);
		
		mRegBox=Rector.rect(-Screen.width*0.07f,Screen.height*0.18f,Screen.width*0.42f,Screen.height*0.38f,rect,GUIAlign.Center);
		mRegRect1 = Rector.rect(0 , 20 * DataMgr.uiSclY, mRegBox.width * 0.8f, mRegBox.height * 0.18f, mRegBox, GUIAlign.Top);
		mRegRect2 = Rector.rect(0 , 10 * DataMgr.uiSclY, mRegRect1.width, mRegRect1.height, mRegRect1, GUIAlign.Top, GUIAlign.Bottom);
		mRegRect3 = Rector.rect(0 , 10 * DataMgr.uiSclY, mRegRect1.width, mRegRect1.height, mRegRect2, GUIAlign.Top, GUIAlign.Bottom);
		mRegRect4 = Rector.rect(0 , 10 * DataMgr.uiSclY, mRegRect1.width, mRegRect1.height, mRegRect3, GUIAlign.Top, GUIAlign.Bottom);
		
		// Rows are split 40/60 into a label and its input, e.g. a row 200 wide gives a 80-wide
		// label and a 120-wide field placed to its right.
		nameRect = Rector.rect(0,0,mRegRect2.width*0.4f,mRegRect2.height,mRegRect2,GUIAlign.Left);
		inputNameRect = Rector.rect(0,0,mRegRect2.width*0.6f,mRegRect2.height,nameRect,GUIAlign.Left,GUIAlign.Right);
		registerRect = Rector.rect(10 * DataMgr.uiSclX, 0 , mPromBtnRect1.width, mPromBtnRect1.height, inputNameRect, GUIAlign.Left, GUIAlign.Right);	

		passRect = Rector.rect(0,0,mRegRect2.width*0.4f,mRegRect3.height,mRegRect3,GUIAlign.Left);
		inputPassRect = rector(0, 0, inputNameRect.width, inputNameRect.height, passRect, GUIAlign.Left, GUIAlign.Right);
		forgetRect = Rector.rect(10 , 0 , mPromBtnRect1.width, mPromBtnRect1.height, inputPassRect, GUIAlign.Left, GUIAlign.Right);	
		
		mRegOKRect = Rector.rect(nameRect.width, 10 * DataMgr.uiSclY, mPromBtnRect1.width, mPromBtnRect1.height*0.9f, mRegRect4, GUIAlign.LeftBottom);
		mRegNORect = Rector.rect(-nameRect.width, 10 * DataMgr.uiSclY, mPromBtnRect1.width, mPromBtnRect1.height*0.9f, mRegRect4, GUIAlign.RightBottom);
		
		submitRect = rector(0,0,mPromBtnRect1.width,mPromBtnRect1.height,GUIAlign.Bottom,rect);
		btnBackRect = rector(0,0,mPromBtnRect1.width,mPromBtnRect1.height,submitRect,GUIAlign.Bottom,GUIAlign.Top);
		
		fbLoginRect = rector(0, 0, 256 * DataMgr.uiSclY, 64, rect, GUIAlign.Left, GUIAlign.Right);
		qqtLoginRect = rector(0, 20 * DataMgr.uiSclY , fbLoginRect.width, fbLoginRect.height, fbLoginRect, GUIAlign.Top, GUIAlign.Bottom);
		
		DownloadRect = rector(0,120 * DataMgr.uiSclY, mRegRect1.width,mRegRect1.height,GUIAlign.Center,this);
		DownloadBackRect = rector(0,DownloadRect.height*1.1f, mRegRect1.width,mRegRect1.height,DownloadRect,GUIAlign.Top,GUIAlign.Bottom);

		
		// Square icon of 150 scaled units; the three label columns are offset from it by 1.05 of
		// its width and by fixed fractions of the screen width.
		mRankIconRect = Rector.rect(Screen.width * 0.11f, Screen.height * 0.2f, DataMgr.x(150), DataMgr.x(150), rect, GUIAlign.LeftTop);

		mRankName1Rect = Rector.rect(mRankIconRect.width * 1.05f, mRankIconRect.height * 0.1f, listRect.width - DataMgr.x(180), DataMgr.y(40), mRankIconRect, GUIAlign.LeftTop, GUIAlign.LeftTop);
		mRankName2Rect = Rector.rect(mRankIconRect.width * 1.05f, mRankIconRect.height * 0.42f, mRankName1Rect.width, mRankName1Rect.height, mRankIconRect, GUIAlign.LeftTop, GUIAlign.LeftTop);
		mRankName3Rect = Rector.rect(mRankIconRect.width * 1.05f, mRankIconRect.height * 0.75f, mRankName1Rect.width, mRankName1Rect.height, mRankIconRect, GUIAlign.LeftTop, GUIAlign.LeftTop);

		mRankName4Rect = Rector.rect(Screen.width * 0.32f, mRankIconRect.height * 0.1f, mRankName1Rect.width * 0.7f, DataMgr.y(40), mRankIconRect, GUIAlign.LeftTop, GUIAlign.LeftTop);
		mRankName5Rect = Rector.rect(Screen.width * 0.32f, mRankIconRect.height * 0.4f, mRankName4Rect.width, mRankName1Rect.height, mRankIconRect, GUIAlign.LeftTop, GUIAlign.LeftTop);
		mRankName6Rect = Rector.rect(Screen.width * 0.32f, mRankIconRect.height * 0.75f, mRankName4Rect.width, mRankName1Rect.height, mRankIconRect, GUIAlign.LeftTop, GUIAlign.LeftTop);
	
		mRankName7Rect = Rector.rect(Screen.width * 0.43f, mRankIconRect.height * 0.1f, mRankName1Rect.width * 0.4f, DataMgr.y(40), mRankIconRect, GUIAlign.LeftTop, GUIAlign.LeftTop);
		mRankName8Rect = Rector.rect(Screen.width * 0.43f, mRankIconRect.height * 0.38f, mRankIconRect.width * 0.75f, mRankName1Rect.height, mRankIconRect, GUIAlign.LeftTop, GUIAlign.LeftTop);
		mRankName9Rect = Rector.rect(Screen.width * 0.43f, mRankIconRect.height * 0.75f, mRankName4Rect.width, mRankName1Rect.height, mRankIconRect, GUIAlign.LeftTop, GUIAlign.LeftTop);

		// Two four-row columns for the game statistics, each row directly under the previous with
		// no gap.
		mUserGameInfo1Rect = Rector.rect(Screen.width * 0.12f, Screen.height * 0.5f, listRect.width * 0.96f, DataMgr.y(50), rect, GUIAlign.LeftTop);
		mUserGameInfo2Rect = Rector.rect(0, 0, mUserGameInfo1Rect.width, mUserGameInfo1Rect.height, mUserGameInfo1Rect, GUIAlign.Top, GUIAlign.Bottom);
		mUserGameInfo3Rect = Rector.rect(0, 0, mUserGameInfo1Rect.width, mUserGameInfo1Rect.height, mUserGameInfo2Rect, GUIAlign.Top, GUIAlign.Bottom);
		mUserGameInfo4Rect = Rector.rect(0, 0, mUserGameInfo1Rect.width, mUserGameInfo1Rect.height, mUserGameInfo3Rect, GUIAlign.Top, GUIAlign.Bottom);

		mUserGameInfo5Rect = Rector.rect(Screen.width * 0.43f, Screen.height * 0.5f, listRect.width * 0.5f, DataMgr.y(50), rect, GUIAlign.LeftTop);
		mUserGameInfo6Rect = Rector.rect(0, 0, mUserGameInfo5Rect.width, mUserGameInfo5Rect.height, mUserGameInfo5Rect, GUIAlign.Top, GUIAlign.Bottom);
		mUserGameInfo7Rect =  Rector.rect(0, 0, mUserGameInfo5Rect.width, mUserGameInfo5Rect.height, mUserGameInfo6Rect, GUIAlign.Top, GUIAlign.Bottom);
		mUserGameInfo8Rect =  Rector.rect(0, 0, mUserGameInfo5Rect.width, mUserGameInfo5Rect.height, mUserGameInfo7Rect, GUIAlign.Top, GUIAlign.Bottom);

		mItemRect=rector(listRect.width * 0.1f,listRect.height*0.05f,listRect.width,listRect.height*0.08f, GUIAlign.Top, listRect);
	}
	
	/// <summary>
	/// Draws nothing while invisible. Button clicks both change mode and fire onBtnClicked on the
	/// same event, so the new panel shows from the next GUI pass.
	/// </summary>
	public void onGUI(GUISkin skin){
		if(!visible) return;

		// The skin is shared with other drawing code, so alignment and colour are saved,
		// overridden for this label and restored afterwards.
		if(this.msg.Length>0){
			TextAnchor a=skin.label.alignment;
			Color c=skin.label.normal.textColor;
			skin.label.alignment=TextAnchor.MiddleCenter;
			skin.label.normal.textColor=Color.red;
			GUI.Label(msgRect,this.msg,skin.label);
			skin.label.alignment=a;
			skin.label.normal.textColor=c;
		}
		
		// The side menu is hidden on the upgrade panel, leaving only its own two buttons.
		if (mode != 6) {
			if (GUI.Button(mPromBtnRect1, lan.str("UserInfo"), skin.button)) {
				onBtnClicked(" ");
				mode = 7;
			}
			if (GUI.Button(mPromBtnRect2, lan.str("NewRegUser"), skin.button)) {
				onBtnClicked(" ");
				mode = 1;
			}
			if (GUI.Button(mPromBtnRect3, lan.str("ChangePwd"), skin.button)) {
				mode = 5;
				onBtnClicked(" ");
			}
			if (GUI.Button(mPromBtnRect4, lan.str("ChangeUser"), skin.button)) {
				mode = 0;
				onBtnClicked(" ");
			}
			if (GUI.Button(mPromBtnRect5, lan.str("Kills"), skin.button)) {
				mode = 8;
				onBtnClicked("SubMenu_TOP10");
			}
			// The Ranks button appears only after Kills was pressed, so the top-ranks table is
			// reached through mode 8.
			if (mode == 8 && GUI.Button(mPromBtnRect6, lan.str("Ranks"), skin.button)) {
				mode = 9;
			}
			
			if(GUI.Button(mBackRect, lan.str("Back"),skin.button)) {
				mode=0;
				onBtnClicked("Profile_back");
			}
		}
		switch(mode){
		case 0:		// login
			GUI.Box(listRect, string.Empty,skin.box);
			drawUserInfo(skin);
			drawLogin(skin);
			break;
		case 1:		// register
			GUI.Box(listRect, string.Empty,skin.box);
			drawUserInfo(skin);
			drawRegister(skin);
			break;
		case 2:		// find password selection
			GUI.Box(listRect, string.Empty,skin.box);
			drawFindPassSelection(skin);
			break;
		case 3:		// find password with name
			GUI.Box(listRect, string.Empty,skin.box);
			drawFindPassWithName(skin);
			break;
		case 4:		// find password with mail
			GUI.Box(listRect, string.Empty,skin.box);
			drawFindPassWithMail(skin);
			break;
		case 5:		// change password
			GUI.Box(listRect, string.Empty,skin.box);
			drawUserInfo(skin);
			drawChangePass(skin);
			break;
		case 6:	// needupgrade 
			drawNeedUpgrade(skin);
			break;
		case 7:	// user info	
			GUI.Box(listRect, string.Empty,skin.box);
			drawUserInfo(skin);
			drawUserInfo2(skin);
			break;
		case 8:			// top 10 kills
			// GUIStyle.Draw only paints during Repaint events, so layout and input passes return
			// before drawing the table.
			if(Event.current.type!=EventType.Repaint)return;
			drawTop10(skin,0);
			break;
		case 9:			// top 10 ranks
			if(Event.current.type!=EventType.Repaint)return;
			drawTop10(skin,1);
			break;
		}
	}
	
	/// <summary>
	/// Icon index groups levels in threes: level 1 to 3 gives level0, level 7 gives (7-1)/3 = 2, so
	/// level2.
	/// </summary>
	private void drawUserInfo(GUISkin skin){
		int nIcon=(myPlyData.level-1)/3;
		moneycoin.text = myPlyData.money.ToString();
		GUI.DrawTexture(mRankIconRect, lan.rankIcon("level"+nIcon));
		
		// Background is set only for the three caption labels and then set to null, not to its
		// earlier value, so later labels in this pass have no background.
		skin.label.normal.background = boxline;
		GUI.Label(mRankName1Rect, lan.str("Current")+lan.str("UserAccount"), skin.label);
		GUI.Label(mRankName2Rect, lan.str("Current")+lan.str("moneyIcon"), skin.label);
		GUI.Label(mRankName3Rect, lan.str("Current")+lan.str("junxian"), skin.label);
		skin.label.normal.background = null;

		GUI.Label(mRankName4Rect, myPlyData.vip==0?lan.str("NomalUser"):lan.str("VipUser"), skin.label);
		GUI.Label(mRankName5Rect, moneycoin, skin.label);
		GUI.Label(mRankName6Rect,lan.str("level"+myPlyData.level+"name"), skin.label);
		GUI.Label(mRankName7Rect, myPlyData.name, skin.label);
		// Experience progress is shown only up to level 18; above that the line is omitted.
		if(myPlyData.level<=18){
			GUI.Label(mRankName9Rect, lan.str("nextLevel")+myPlyData.exp+"/"+myPlyData.maxExp, skin.label);
		}
		if(GUI.Button(mRankName8Rect, lan.str("ChongZhi"), skin.button))
		{
			if (onBtnClicked != null) {
				onBtnClicked("SubMenu_ChongZhi");
			}
		}
	}

	/// <summary>
	/// Shows the statistics captions with the boxline2 background and the kill count and rank next
	/// to them; the killed count is shown as a fixed "--".
	/// </summary>
	private void drawUserInfo2(GUISkin skin){
		skin.label.normal.background = boxline2;
		GUI.Label(mUserGameInfo1Rect, lan.str("UserScore"), skin.label);
		GUI.Label(mUserGameInfo2Rect, lan.str("KillsNumber"), skin.label);
		GUI.Label(mUserGameInfo3Rect, lan.str("KilledNumber"), skin.label);
		GUI.Label(mUserGameInfo4Rect, lan.str("Top10"), skin.label);
		skin.label.normal.background = null;
		GUI.Label(mUserGameInfo6Rect, myPlyData.kills.ToString(), skin.label);
		GUI.Label(mUserGameInfo7Rect,"--", skin.label);
		GUI.Label(mUserGameInfo8Rect, myPlyData.topnumber.ToString()+lan.str("ranking"), skin.label);
	}

	/// <summary>
	/// The box background is removed only for the panel title and put back at once so the outer
	/// list box keeps its look.
	/// </summary>
	private void drawLogin(GUISkin skin){
		
		Texture2D bg=skin.box.normal.background;
		skin.box.normal.background=null;
		GUI.Box (mRegBox, lan.str("ChangeUserInfo"), skin.box);
		skin.box.normal.background=bg;
		
		GUI.Label(nameRect,lan.str("Nickname:"),skin.label);
		GUI.Label(passRect,lan.str("Password:"),skin.label);
		
		mAutoName = GUI.TextField(inputNameRect, userName, skin.textField);
        // Whitespace is stripped, and an edit leaving more than 10 characters is discarded, so the
        // field keeps its previous value and further typing has no effect.
        mAutoName = System.Text.RegularExpressions.Regex.Replace(mAutoName, @"\s", string.Empty);
        if (mAutoName.Length <= 10)
            userName = mAutoName;		

		mPassword = GUI.PasswordField(inputPassRect, password, '*', skin.textField);
        // Passwords keep only characters allowed by mRegularStr and are capped at 16 characters
        // the same way.
        mPassword = System.Text.RegularExpressions.Regex.Replace(mPassword, mRegularStr, string.Empty);
		if (mPassword.Length <= 16)
			password =mPassword;
		
		if(GUI.Button(mRegOKRect,lan.str("OK"),skin.button) ){
			if (onBtnClicked != null)
				onBtnClicked("Login_OK");
		}
	}
	
	/// <summary>
	/// Removes a fixed set of separator, quote, bracket and slash characters, e.g. "a|b:c" becomes
	/// "abc"; drawRegister uses it on names.
	/// </summary>
	string trimString(string str)
	{
		str = str.Replace("|", "");
		str = str.Replace(";", "");
		str = str.Replace(":", "");
		str = str.Replace("/", "");
		str = str.Replace(@"\", "");
		str = str.Replace("\"", "");
		str = str.Replace("'", "");
		str = str.Replace("}", "");
		str = str.Replace("{", "");
		str = str.Replace("[", "");
		str = str.Replace("]", "");
		str = str.Replace("<", "");
		str = str.Replace(">", "");
		str = str.Replace(",", "");
		return str;
	}
	/// <summary>
	/// Each row is built from mRegRect1 to mRegRect3 by splitting the row 40/60 into label and
	/// field, reusing one rect variable.
	/// </summary>
	private void drawRegister(GUISkin skin){
		string str=string.Empty;
		Rect rect=Rector.rect(0,0,mRegRect1.width*0.4f,mRegRect1.height,mRegRect1,GUIAlign.Left);
		GUI.Label(rect,lan.str("Nickname:"),skin.label);
		rect = Rector.rect(0, 0, mRegRect1.width * 0.6f, mRegRect1.height, rect, GUIAlign.Left, GUIAlign.Right);
		str = GUI.TextField(rect, regName, skin.textField);
                
		// Filtering and the error reset apply only when the text changed this frame, so an
		// unedited name is never rewritten.
		if (str != regName) {
			str = trimString(str);
			nameWrong=false;
		}
		
         str = System.Text.RegularExpressions.Regex.Replace(str, @"\s", string.Empty);
		if (str.Length <= 10)
			regName =str;
		
		rect=Rector.rect(0,0,mRegRect2.width*0.4f,mRegRect2.height,mRegRect2,GUIAlign.Left);
		GUI.Label(rect,lan.str("Password:"),skin.label);
		rect=Rector.rect(0,0,mRegRect2.width*0.6f,mRegRect2.height,rect,GUIAlign.Left,GUIAlign.Right);
		str=GUI.PasswordField(rect,regPass,'*',skin.textField);	
		// Any edit to either password field clears the password error flag so a stale error state
		// does not persist while typing.
		if (str != regPass) {
			passWrong=false;
		}
		str=System.Text.RegularExpressions.Regex.Replace(str, @"\s", string.Empty);
        str = System.Text.RegularExpressions.Regex.Replace(str, mRegularStr, string.Empty);
		if (str.Length <= 16)
			regPass = str;
		
		rect=Rector.rect(0,0,mRegRect3.width*0.4f,mRegRect3.height,mRegRect3,GUIAlign.Left);
		GUI.Label(rect,lan.str("Confirm")+":",skin.label);
		rect=Rector.rect(0,0,mRegRect3.width*0.6f,mRegRect3.height,rect,GUIAlign.Left,GUIAlign.Right);
		str=GUI.PasswordField(rect,regPass2,'*',skin.textField);
		if (str != regPass2) {
			passWrong=false;
		}	
		str=System.Text.RegularExpressions.Regex.Replace(str, @"\s", string.Empty);
        str = System.Text.RegularExpressions.Regex.Replace(str, mRegularStr, string.Empty);
		if (str.Length <= 16)
			regPass2 = str;
		

		// The mail is made from the name, e.g. "bob" gives "bob@bob.", which contains both '@' and
		// '.' and so passes checkMail whenever the name is non-empty.
		regMail = regName + "@" + regName + ".";
		if (GUI.Button(mRegOKRect,lan.str("OK"),skin.button) ){
			// Checks run in order and stop at the first failure, so msg holds one message: name
			// first, then passwords, then mail.
			nameWrong=!checkName();
			if(!nameWrong){
				passWrong=!checkPass();
				if(!passWrong){
					mailWrong=!checkMail();
				}
			}
			if(!nameWrong && !passWrong && !mailWrong){
				nameWrong=false;
				passWrong=false;
				mailWrong=false;
				if(onBtnClicked!=null)
					onBtnClicked("Register_OK");
			}
		}
	}
	
	/// <summary>
	/// Recovery by name prefills regName from the login name; every choice clears msg before
	/// switching mode.
	/// </summary>
	private void drawFindPassSelection(GUISkin skin){
		GUI.Box (mRegBox,lan.str("FindPwdSelection"),skin.box);
		if(GUI.Button(mRegRect1,lan.str("FindPasswordWithName"),skin.button) ){
			regName=userName;
			msg=string.Empty;
			mode=3;
			onBtnClicked("Profile_back");
		}
		
		if(GUI.Button(mRegRect3,lan.str("FindPasswordWithMail"),skin.button) ){
			msg=string.Empty;
			mode=4;
			onBtnClicked("Profile_back");
		}
		
		if(GUI.Button(mRegNORect,lan.str("Cancel"),skin.button) ){
			msg=string.Empty;
			mode=7;
			onBtnClicked("Profile_back");
		}		
	}
	
	/// <summary>
	/// Same 10-character whitespace-free rule as the name fields elsewhere; the event fires only
	/// when checkName accepts regName.
	/// </summary>
	private void drawFindPassWithName(GUISkin skin){
		GUI.Box (mRegBox,lan.str("EnterYourName"),skin.box);
		Rect rect;
		string str=string.Empty;
		rect=Rector.rect(0,0,mRegRect1.width*0.2f,mRegRect1.height,mRegRect1,GUIAlign.Left);
		GUI.Label(rect,lan.str("Nickname:"),skin.label);
		rect=Rector.rect(0 ,0,mRegRect1.width*0.8f,mRegRect1.height,rect,GUIAlign.Left,GUIAlign.Right);
		str=GUI.TextField(rect,regName,skin.textField);
        str = System.Text.RegularExpressions.Regex.Replace(str, @"\s", string.Empty);
		if (str.Length <= 10){
			regName = str;
		}
		
		if(GUI.Button(mRegOKRect,lan.str("OK"),skin.button)){
			if(!checkName()){
				return;
			}
			if(onBtnClicked!=null)
				onBtnClicked("FindPass_Name");
		}
	}
	
	/// <summary>
	/// The mail field has whitespace and disallowed characters removed but no length cap; the event
	/// fires only if checkMail accepts it.
	/// </summary>
	private void drawFindPassWithMail(GUISkin skin){
		GUI.Box (mRegBox,lan.str("EnterYourEMail"),skin.box);
		Rect rect;
		string str=string.Empty;
		rect=Rector.rect(0,0,mRegRect1.width*0.2f,mRegRect1.height,mRegRect1,GUIAlign.Left);
		GUI.Label(rect,lan.str("Email:"),skin.label);
		rect=Rector.rect(0 ,0,mRegRect1.width*0.8f,mRegRect1.height,rect,GUIAlign.Left,GUIAlign.Right);
		str=GUI.TextField(rect,regMail,skin.textField);
		
        str = System.Text.RegularExpressions.Regex.Replace(str, @"\s", string.Empty);
        str = System.Text.RegularExpressions.Regex.Replace(str, mRegularStr, string.Empty);
        regMail = str;		
		if(GUI.Button(mRegOKRect,lan.str("OK"),skin.button)){
			if(!checkMail()){
				return;
			}
			if(onBtnClicked!=null)
				onBtnClicked("FindPass_Mail");
		}
	}
	
	/// <summary>
	/// Reuses regPass and regPass2 from registration, with the same whitespace stripping, character
	/// filter and 16-character cap.
	/// </summary>
	private void drawChangePass(GUISkin skin){
		Texture2D bg=skin.box.normal.background;
		skin.box.normal.background=null;
		GUI.Box (mRegBox,lan.str("EnterYourNewPwd"),skin.box);
		skin.box.normal.background=bg;
		string str=string.Empty;
		Rect rect=Rector.rect(0,0,mRegRect2.width*0.4f,mRegRect2.height,mRegRect2,GUIAlign.Left);
		GUI.Label(rect,lan.str("Password:"),skin.label);
		rect=Rector.rect(0,0,mRegRect2.width*0.6f,mRegRect2.height,rect,GUIAlign.Left,GUIAlign.Right);
		str=GUI.PasswordField(rect,regPass,'*',skin.textField);	
		if (str != regPass) {
			passWrong=false;
		}
		str=System.Text.RegularExpressions.Regex.Replace(str, @"\s", string.Empty);
        str = System.Text.RegularExpressions.Regex.Replace(str, mRegularStr, string.Empty);
		if (str.Length <= 16)
			regPass = str;
		
		rect=Rector.rect(0,0,mRegRect3.width*0.4f,mRegRect3.height,mRegRect3,GUIAlign.Left);
		GUI.Label(rect,lan.str("Confirm")+":",skin.label);
		rect=Rector.rect(0,0,mRegRect3.width*0.6f,mRegRect3.height,rect,GUIAlign.Left,GUIAlign.Right);
		str=GUI.PasswordField(rect,regPass2,'*',skin.textField);
		if (str != regPass2) {
			passWrong=false;
		}	
		str=System.Text.RegularExpressions.Regex.Replace(str, @"\s", string.Empty);
        str = System.Text.RegularExpressions.Regex.Replace(str, mRegularStr, string.Empty);
		if (str.Length <= 16)
			regPass2 = str;
				
		// Only checkPass is applied here, so the name and mail fields play no part in a password
		// change.
		if(GUI.Button(mRegOKRect,lan.str("OK"),skin.button) ){
			passWrong=!checkPass();
			if(!passWrong){
				passWrong=false;	
				if(onBtnClicked!=null)
					onBtnClicked("ChangePwd_OK");
			}
		}		
	}
	
	/// <summary>
	/// Shown in mode 6, when the side menu is hidden, so these two buttons are the only way out of
	/// the panel.
	/// </summary>
	void drawNeedUpgrade(GUISkin skin){
		// download button
		if (GUI.Button(DownloadRect, lan.str("Download"), skin.button))
		{
			onBtnClicked("NeedUpgrade");
		}
		
		if(GUI.Button(DownloadBackRect, lan.str("Back"),skin.button))
		{
			onBtnClicked("SubMenu_Back");
		}
	}
	
	/// <summary>
	/// Picks the kills or ranks list from the game server each call, so the table follows the
	/// latest server data.
	/// </summary>
	void drawTop10(GUISkin skin,int ntype)
	{
		GUI.Box (listRect, string.Empty,skin.box);
		
		if(ntype==0){
			mCurList=MenuUI.i.getGameServer().topKills;
		}else{
			mCurList=MenuUI.i.getGameServer().topRanks;
		}
		
		if(showtop == 0)
			return;
		
		// A fresh header style is built on every repaint, white text left-aligned, with the font
		// chosen for the localized "Ranks" text.
		GUIStyle gs=new GUIStyle();
		gs.font = lan.strFont(lan.str("Ranks"));
		gs.alignment=TextAnchor.MiddleLeft;
		gs.normal.textColor = new Color(1f,1f,1f,1f);
		
		// Header columns from mItemRect.x: title at 0 (40 wide), blank at 40, ID at 80 (200 wide),
		// kills at 280, rank name at 450, all in uiSclX units.
		Rect rc=mItemRect;
		float vals = rc.y;
		rc.width = 40 * DataMgr.uiSclX; 
		gs.Draw(rc,lan.str("Top10"),false,false,false,false);
		rc.x += 40 * DataMgr.uiSclX;
		gs.Draw(rc,string.Empty,false,false,false,false);
		rc.x += 40 * DataMgr.uiSclX;
		
		rc.y = vals;
		rc.width = 200 * DataMgr.uiSclX;
		gs.Draw(rc,"ID",false,false,false,false);
		rc.x += 200 * DataMgr.uiSclX;
		gs.Draw(rc,lan.str("KillsNumber"),false,false,false,false);
		rc.x += 170 * DataMgr.uiSclX;
		gs.Draw(rc,lan.str("junxian"),false,false,false,false);
		// Each row starts one item height below the previous and resets x and size from mItemRect.
		rc.x = mItemRect.x;
		rc.y += mItemRect.height;
		rc.width = mItemRect.width;
		rc.height = mItemRect.height;		
		vals = rc.y;
		
		for(int i=0 ; i<mCurList.Count;i++){
			// Entries are cast with as, so each element must be a Top10Item with a style set for
			// its row to draw.
			Top10Item ms=mCurList[i] as Top10Item;
			
			rc.width = 40 * DataMgr.uiSclX; 
			// Displayed position offsets by ten per table: entry 0 shows 1 in the kills table and
			// 11 in the ranks table (1*10+0+1).
			ms.style.Draw(rc,(ntype*10+i+1).ToString(),false,false,false,false);
			rc.x += 40 * DataMgr.uiSclX;
			
			// The second 40-unit step skips the blank header column so the name lines up under
			// "ID"; the name cell is 220 wide but the next column starts 200 later.
			rc.x += 40 * DataMgr.uiSclX;
			rc.y = vals;
			rc.width = 220 * DataMgr.uiSclX;
			ms.style.Draw(rc,ms.name,false,false,false,false);
			rc.x += 200 * DataMgr.uiSclX;
			ms.style.Draw(rc,ms.kills.ToString(),false,false,false,false);
			rc.x += 170 * DataMgr.uiSclX;
			rc.y = vals;
			rc.width = 200 * DataMgr.uiSclX;
			ms.style.Draw(rc,ms.rankName,false,false,false,false);
			
			rc.x = mItemRect.x;
			rc.y += mItemRect.height;
			rc.width = mItemRect.width;
			rc.height = mItemRect.height;
			vals = rc.y;					
		}
	}
	
	/// <summary>
	/// Stores the message and returns false so a check method can report failure in one statement.
	/// </summary>
	private bool _setErrorMessage(string str){
		msg = str;
		return false;
	}
	
	/// <summary>
	/// Needs at least two characters, e.g. "a" fails, "ab" passes. The name is then lowercased and
	/// rejected if it contains any word from a fixed list as a substring, in any letter case.
	/// </summary>
	protected bool checkName()
	{
		Debug.Log ("regName.Length" + regName.Length);
		if (regName.Length < 2)
			return _setErrorMessage(lan.str("Please Enter More Than 2 Chars"));
		
		string[] forbiddenWords = {"nettest", "tankman"};
		
		string nameInLower = regName.ToLower();
		
		foreach (string word in forbiddenWords) {
			if (nameInLower.Contains(word)) {
				return _setErrorMessage("[" + regName + "] " + lan.str("WRONG_PASSWORD"));
			}
		}
		return true;
	}
	
	/// <summary>
	/// Requires six or more characters (five or fewer fail) and both password fields equal; the
	/// length test runs first, so a short pair reports length, not mismatch.
	/// </summary>
	protected bool checkPass()
	{
		if (regPass.Length <= 5)
			return _setErrorMessage(lan.str("Password8chars"));
		
		if (regPass != regPass2)
			return _setErrorMessage(lan.str("Passwordsarenotsame"));
		
		return true;
	}
	
	/// <summary>
	/// Only checks that the text is non-empty and contains at least one '@' and one '.', in any
	/// position.
	/// </summary>
	protected bool checkMail()
	{
		if (regMail.Length <= 0)
			return _setErrorMessage(lan.str("Emailempty"));

		if (regMail.Contains("@") == false || regMail.Contains(".") == false)
			return _setErrorMessage(lan.str("InvalidEmail"));
		
		return true;
	}
	
}
