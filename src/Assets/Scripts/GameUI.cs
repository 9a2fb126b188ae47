/*
 * Builds and runs the in-match touch HUD for a tank game. Start creates every widget, gives it
 * textures, callbacks and a screen layout, and chains several top-bar buttons off a neighbour.
 * Update ticks the timed widgets. OnGUI draws the widgets once gameServer has been set by
 * onGameInited, then routes mouse down, drag and up events to the screen handlers: a one-finger
 * swipe rotates the turret, and a short tap picks a landmine or fires. The game master and server
 * push joins, kills, chat and round state through the public on* methods, which feed the score
 * frame, message feed and info panel. Widget buttons report back as string names to onBtnClicked.
 * Several flows call showAll and then hide specific widgets again.
 */
using System;
using UnityEngine;

[AddComponentMenu("TankUI/GameUI")]
public class GameUI : MonoBehaviour
{
    public Texture healthbar_front;

    public Texture healthbar_back;

    public Texture ljoyStick_back;

    public Texture ljoyStick_normal;

    public Texture ljoyStick_hover;

    public Texture firebutton_normal;

    public Texture firebutton_hover;

    public Texture mapBtn_normal;

    public Texture mapBtn_hover;

    public Texture pingFrame_normal;

    public Texture pingFrame_green;

    public Texture pingFrame_yellow;

    public Texture pingFrame_red;

    public Texture[] groupLogo;

    public AudioSource btnClick;

    public AudioSource cdOverSound;

    public AudioSource reliveSound;

    public GUIText gameTitle;

    public Texture exit_tex;

    public Texture setting_tex;

    public Texture message_tex;

    public Texture rank_tex;

    public Texture time_tex;

    public Texture gameuibg_tex;

    public Rect gameuibg;

    public Rect timeRect;

    public Texture telescope_narrow;

    public Texture telescope_enlarge;

    public Texture turretViewport_hover;

    public Texture turretViewport_normal;

    public Texture turret_angle1;

    public Texture turret_angle2;

    public Texture bullet_switch1;

    public Texture bullet_switch2;

    public GUISkin customSkin;

    public GameServer gameServer;

    public AboutBox mAboutBox;

    protected SimpleButton mShopBtn;

    protected SimpleButton mPauseBtn;

    protected OptionMenu mOptionMenu;

    protected ScoreFrame mScoreFrame;

    protected PingFrame mPingFrame;

    protected SimpleButton mMMapBtn;

    protected GameInfoPanel mGameInfoPanel;

    protected SimpleButton mTurretRotateBtn;

    protected SimpleButton mTurretViewPortBtn;

    protected SimpleButton mTelescoptViewPortBtn;

    protected SimpleButton mFireButton;

    protected SimpleButton mExitButton;

    protected SimpleButton mRankButton;

    protected SimpleButton mSettingButton;

    protected RichMsgFrame mRichMsgFrame;

    protected StatusPanel mStatusPanel;

    protected JoyStick mLJoyStick;

    protected TimerBar mFireCDBar;

    protected SimpleButton mBulletSwitchBtn;

    protected CtrlPanel mCtrlPanel;

    protected ActionBar mActionBar;

    protected SubMenu mSubMenu;

    /// <summary>
    /// Null until setMainPlayer runs. OnGUI's cooldown drawing and all three screen-touch handlers
    /// do nothing while it is null.
    /// </summary>
    protected Transform mMainPlayer;

    /// <summary>
    /// Cached from GameMaster in onGameInited. onMyItemsChanged reads it to skip the server equip
    /// and avatar requests in single-player.
    /// </summary>
    protected bool singleGame;

    /// <summary>
    /// Press timer: Update adds each frame's Time.deltaTime, and a new press or a release sets it
    /// back to zero. onScreenReleased compares it with 0.2 seconds to tell a tap from a hold.
    /// </summary>
    protected float deltaTime = 0f;

    /// <summary>
    /// Screen point where the tracked press began. Vector3.zero means no press is being tracked,
    /// and onScreenSlipping ignores drags in that state.
    /// </summary>
    protected Vector3 pressedPosition = Vector3.zero;

    /// <summary>
    /// Last processed drag point. It is passed as the starting point to adjustRoatation, so each
    /// drag event rotates only by the movement since the previous event.
    /// </summary>
    protected Vector3 deltaPosition = Vector3.zero;

    /// <summary>
    /// fingerId of the touch that started the tracked press. Drag and release only accept that
    /// finger, and release sets this to -1.
    /// </summary>
    protected int pressedFinger;

    public PlayChineseSound playSoundScript;

    private void Start()
    {
        // GameObject.Find returns null when the scene has no object with this name, and calling
        // GetComponent on null throws. So the scene must contain a BattleSound object with a
        // PlayChineseSound component before this HUD starts.
        this.playSoundScript = GameObject.Find("BattleSound").GetComponent<PlayChineseSound>();
        this.mAboutBox = new AboutBox();
        // The full-screen dialog starts hidden and is opened by the exit button. Its AboutClose,
        // AboutOK and AboutCacel buttons come back through onBtnClicked.
        this.mAboutBox.setLayout(0f, 0f, Screen.width, Screen.height, GUIAlign.Center);
        this.mAboutBox.onBtnClickedEvent += new Action<string>(this.onBtnClicked);
        this.mAboutBox.visible = false;

        this.mLJoyStick = new JoyStick();
        this.mLJoyStick.normalTex = this.ljoyStick_normal;
        this.mLJoyStick.hoverTex = this.ljoyStick_hover;
        this.mLJoyStick.backTex = this.ljoyStick_back;
        // The joystick uses a fixed 240 pixel box and is not multiplied by DataMgr.uiSclX/uiSclY,
        // unlike the top-bar buttons.
        this.mLJoyStick.setLayout(20f, -20f, 240f, 240f, GUIAlign.LeftBottom);

        this.mFireCDBar = new TimerBar();
        this.mFireCDBar.visible = false;
        // cdTimebar drives this bar's visibility during play. When its time runs out, onTimeEnd
        // calls onCDEnd, which plays the cooldown-over sound.
        this.mFireCDBar.uiTex = Resources.Load("ui/ui") as Texture2D;
        this.mFireCDBar.onTimeEnd += new Action<TimerBar>(this.onCDEnd);
        this.mFireCDBar.setLayout(0f, -10f, 128f, 16f, GUIAlign.Bottom);

        this.mScoreFrame = new ScoreFrame();
        this.mScoreFrame.visible = false;
        this.mScoreFrame.onBtnClicked += new ScoreFrame.OnBtnClicked(this.onBtnClicked);
        // Sizes are read from Screen at Start: at 1280x720 the frame is 768x540. A later change in
        // resolution is not picked up.
        this.mScoreFrame.setLayout(0f, 0f, Screen.width * 0.6f, Screen.height * 0.75f, GUIAlign.Center);

        this.mOptionMenu = new OptionMenu();
        this.mOptionMenu.visible = false;
        this.mOptionMenu.onBtnClicked += new OptionMenu.OnBtnClicked(this.onBtnClicked);
        this.mOptionMenu.setLayout(0f, 0f, Screen.width * 0.4f, Screen.height * 0.8f, GUIAlign.Center);

        this.mCtrlPanel = new CtrlPanel();
        this.mCtrlPanel.visible = false;
        this.mCtrlPanel.onBtnClicked += new CtrlPanel.OnBtnClicked(this.onBtnClicked);
        this.mCtrlPanel.setLayout(0f, -10f, 400f, 80f, GUIAlign.Bottom);

        this.mShopBtn = new SimpleButton();
        this.mShopBtn.visible = false;
        this.mShopBtn.normalTex = (Resources.Load("ui/shopbtn_n") as Texture2D);
        // Normal and hover share one texture, so the button only changes look while it is pressed.
        this.mShopBtn.hoverTex = this.mShopBtn.normalTex;
        this.mShopBtn.pressedTex = (Resources.Load("ui/shopbtn_h") as Texture2D);
        this.mShopBtn.onClickedCallback += new SimpleButton.OnClickedScreenEvent(this.onShopBtnClicked);
        this.mShopBtn.setLayout(-30f, -30f, 72f * DataMgr.uiSclX, 72f * DataMgr.uiSclY, GUIAlign.RightBottom);

        this.mGameInfoPanel = new GameInfoPanel();
        // The panel interprets mode itself. This value is set again by onGameDrop, while
        // onQuitRoom, onGameOver and onConnectionLost set other values.
        this.mGameInfoPanel.mode = 100;
        this.mGameInfoPanel.visible = true;
        this.mGameInfoPanel.logos = this.groupLogo;
        this.mGameInfoPanel.title = this.gameTitle;
        this.mGameInfoPanel.onBtnClicked += new GameInfoPanel.OnBtnClicked(this.onBtnClicked);
        this.mGameInfoPanel.setLayout(0f, 0f, Screen.width, Screen.height, GUIAlign.Center);

        this.mPauseBtn = new SimpleButton();
        this.mPauseBtn.normalTex = this.mapBtn_normal;
        this.mPauseBtn.hoverTex = this.mapBtn_normal;
        this.mPauseBtn.pressedTex = this.mapBtn_hover;
        this.mPauseBtn.onClickedCallback += new SimpleButton.OnClickedScreenEvent(this.onPauseBtnClicked);
        this.mPauseBtn.setLayout(5f, 5f, 72f * DataMgr.uiSclX, 72f * DataMgr.uiSclY, GUIAlign.LeftTop);

        // Shared metrics for the top bar, all scaled by the UI factors. For example, with uiSclX =
        // uiSclY = 1.5, buttons are 114x114, margins and spacing are 7.5, and the bar sits 3
        // pixels above the top edge.
        float topOffset = -2f * DataMgr.uiSclY;
        float leftMargin = 5f * DataMgr.uiSclX;
        float rightMargin = 5f * DataMgr.uiSclX;
        float rightSpacing = 5f * DataMgr.uiSclX;
        float leftSpacing = 5f * DataMgr.uiSclX;
        float btnWidth = 76f * DataMgr.uiSclX;
        float btnHeight = 76f * DataMgr.uiSclY;

        // The top background strip spans the full width and is btnHeight plus 20 scaled units
        // high. At scale 1 that is 76 + 20 = 96 pixels.
        this.gameuibg = new Rect(0f, 0f, Screen.width, btnHeight + 20f * DataMgr.uiSclY);
        // The clock frame is placed near the horizontal centre. Screen.width / 2 is integer
        // division, so at width 1025 the left edge is 512 - 50 = 462 at scale 1. The negative y
        // lets the frame start above the top edge.
        this.timeRect = new Rect((float)(Screen.width / 2) - 50f * DataMgr.uiSclX, -15f * DataMgr.uiSclY, 110f * DataMgr.uiSclX, 110f * DataMgr.uiSclY);

        this.mExitButton = new SimpleButton();
        this.mExitButton.normalTex = this.exit_tex;
        this.mExitButton.hoverTex = this.exit_tex;
        this.mExitButton.pressedTex = this.exit_tex;
        this.mExitButton.onClickedCallback += new SimpleButton.OnClickedScreenEvent
            (this.OnGameUIExitEventHandler);
        // The exit button anchors the left-hand chain. The next three buttons use the
        // seven-argument setLayout with this button, or the one before them, as reference. Each
        // referenced button must therefore be created and laid out before the one that refers to
        // it.
        this.mExitButton.setLayout(leftMargin, topOffset, btnWidth, btnHeight, GUIAlign.LeftTop);
        this.mExitButton.visible = true;

        this.mSettingButton = new SimpleButton();
        this.mSettingButton.normalTex = this.setting_tex;
        this.mSettingButton.hoverTex = this.setting_tex;
        this.mSettingButton.pressedTex = this.setting_tex;
        this.mSettingButton.onClickedCallback += new SimpleButton.OnClickedScreenEvent
            (this.OnGameUISettingEventHandler);
        this.mSettingButton.setLayout(leftSpacing, 0f, btnWidth, btnHeight, this.mExitButton, GUIAlign.Left, GUIAlign.Right);
        this.mSettingButton.visible = true;

        // Despite the field name, this button uses the message texture, and its click handler
        // toggles the chat view.
        this.mMMapBtn = new SimpleButton();
        this.mMMapBtn.normalTex = this.message_tex;
        this.mMMapBtn.hoverTex = this.message_tex;
        this.mMMapBtn.pressedTex = this.message_tex;
        this.mMMapBtn.onClickedCallback += new SimpleButton.OnClickedScreenEvent(this.onMMapBtnClicked);
        this.mMMapBtn.setLayout(leftSpacing, 0f, btnWidth, btnHeight, this.mSettingButton, GUIAlign.Left, GUIAlign.Right);
        this.mMMapBtn.visible = true;

        this.mRankButton = new SimpleButton();
        this.mRankButton.normalTex = this.rank_tex;
        this.mRankButton.hoverTex = this.rank_tex;
        this.mRankButton.pressedTex = this.rank_tex;
        this.mRankButton.onClickedCallback += new
            SimpleButton.OnClickedScreenEvent(this.OnGameUIRankEventHandler);
        this.mRankButton.setLayout(leftSpacing, 0f, btnWidth, btnHeight, this.mMMapBtn, GUIAlign.Left, GUIAlign.Right);
        this.mRankButton.visible = true;

        this.mPingFrame = new PingFrame();
        this.mPingFrame.normalTex = this.pingFrame_normal;
        this.mPingFrame.greenTex = this.pingFrame_green;
        this.mPingFrame.yellowTex = this.pingFrame_yellow;
        this.mPingFrame.redTex = this.pingFrame_red;
        this.mPingFrame.server = this.gameServer;
        // The ping frame anchors the right-hand chain, with a negative margin from the right edge.
        // It is fed the server so it can show connection quality.
        this.mPingFrame.setLayout(-rightMargin, topOffset, btnWidth, btnHeight, GUIAlign.RightTop);
        this.mPingFrame.visible = true;

        this.mTurretViewPortBtn = new SimpleButton();
        this.mTurretViewPortBtn.normalTex = this.turretViewport_normal;
        this.mTurretViewPortBtn.hoverTex = this.turretViewport_normal;
        this.mTurretViewPortBtn.pressedTex = this.turretViewport_normal;
        this.mTurretViewPortBtn.onClickedCallback += new SimpleButton.OnClickedScreenEvent(this.onTurretViewportBtnClicked);
        // The right-hand chain runs leftward from the ping frame: turret viewport, then telescope,
        // then turret rotation. Each uses a negative spacing against the previous widget.
        this.mTurretViewPortBtn.setLayout(-rightSpacing, 0f, btnWidth, btnHeight, this.mPingFrame, GUIAlign.Right, GUIAlign.Left);
        this.mTurretViewPortBtn.visible = true;

        this.mTelescoptViewPortBtn = new SimpleButton();
        this.mTelescoptViewPortBtn.normalTex = this.telescope_narrow;
        this.mTelescoptViewPortBtn.hoverTex = this.telescope_narrow;
        this.mTelescoptViewPortBtn.pressedTex = this.telescope_narrow;
        this.mTelescoptViewPortBtn.onClickedCallback += new SimpleButton.OnClickedScreenEvent(this.onTelescopeViewPortBtnClicked);
        this.mTelescoptViewPortBtn.setLayout(-rightSpacing, 0f, btnWidth, btnHeight, this.mTurretViewPortBtn, GUIAlign.Right, GUIAlign.Left);
        this.mTelescoptViewPortBtn.visible = true;

        this.mTurretRotateBtn = new SimpleButton();
        this.mTurretRotateBtn.normalTex = this.turret_angle1;
        this.mTurretRotateBtn.hoverTex = this.turret_angle1;
        this.mTurretRotateBtn.pressedTex = this.turret_angle1;
        this.mTurretRotateBtn.onClickedCallback += new SimpleButton.OnClickedScreenEvent(this.onTurretBtnClicked);
        this.mTurretRotateBtn.setLayout(-rightSpacing, 0f, btnWidth, btnHeight, this.mTelescoptViewPortBtn, GUIAlign.Right, GUIAlign.Left);
        this.mTurretRotateBtn.visible = true;

        this.mFireButton = new SimpleButton();
        this.mFireButton.normalTex = this.firebutton_normal;
        this.mFireButton.hoverTex = this.firebutton_normal;
        this.mFireButton.pressedTex = this.firebutton_hover;
        // No click callback is attached to the fire button. onScreenReleased tests taps against
        // its rectangle instead, and OnGUI draws it like the other buttons.
        this.mFireButton.setLayout(-10f * DataMgr.uiSclX, 13f * DataMgr.uiSclY,
            310f * DataMgr.uiSclX, 310f * DataMgr.uiSclY, GUIAlign.RightBottom);

        this.mActionBar = new ActionBar();
        this.mActionBar.visible = true;
        this.mActionBar.labelTex = (Resources.Load("ui/label") as Texture2D);
        this.mActionBar.onActionBtn += new ActionBar.OnActionBtn(this.onActionBtn);
        // All slots start disabled with the empty-slot texture. onMyItemsChanged later clears the
        // bar and fills aura slots from the server's inventory.
        this.mActionBar.disable((Resources.Load("ui/EmptySlot") as Texture2D));
        this.mActionBar.setLayout(0f, 0f, Screen.width, Screen.height, GUIAlign.Right);

        this.mBulletSwitchBtn = new SimpleButton();
        this.mBulletSwitchBtn.normalTex = this.bullet_switch1;
        this.mBulletSwitchBtn.hoverTex = this.bullet_switch1;
        this.mBulletSwitchBtn.pressedTex = this.bullet_switch1;
        this.mBulletSwitchBtn.onClickedCallback += new SimpleButton.OnClickedScreenEvent(this.onBulletSwitchClicked);
        this.mBulletSwitchBtn.setLayout(0f, -DataMgr.y(50f), DataMgr.x(100f), DataMgr.y(30f), GUIAlign.Bottom);

        this.mStatusPanel = new StatusPanel();
        this.mStatusPanel.visible = true;
        this.mStatusPanel.onBtnClicked += new StatusPanel.OnBtnClicked(this.onBtnClicked);
        this.mStatusPanel.setLayout(5f, 5f, 240f, 108f, GUIAlign.LeftTop);

        this.mRichMsgFrame = new RichMsgFrame();
        this.mRichMsgFrame.visible = true;
        this.mRichMsgFrame.onBtnClicked += new RichMsgFrame.OnBtnClicked(this.onBtnClicked);
        // The message feed spans the screen width and is laid out against the status panel, so it
        // sits 10 units below it.
        this.mRichMsgFrame.setLayout(0f, 10f, Screen.width, 120f, this.mStatusPanel, GUIAlign.LeftTop, GUIAlign.LeftBottom);

        this.mSubMenu = new SubMenu();
        this.mSubMenu.visible = false;
        // The sub-menu's item list comes from the server in onGameInited. Its maps list is left
        // null here.
        this.mSubMenu.maps = null;
        this.mSubMenu.onBtnClicked += new SubMenu.OnBtnClicked(this.onBtnClicked);
        this.mSubMenu.setLayout(0f, 0f, Screen.width, Screen.height, GUIAlign.Center);
        this.mMainPlayer = null;
    }

    /// <summary>
    /// Hides every HUD widget except the sub-menu and the about box. It also clears the control
    /// panel's relive flag and disables the title text. Callers then turn on only the widget they
    /// need.
    /// </summary>
    private void hideAll()
    {
        this.mLJoyStick.visible = false;
        this.mFireCDBar.visible = false;
        this.mMMapBtn.visible = false;
        this.mPauseBtn.visible = false;
        this.mScoreFrame.visible = false;
        this.mOptionMenu.visible = false;
        this.mCtrlPanel.visible = false;
        this.mCtrlPanel.showRelive = false;
        this.mStatusPanel.visible = false;
        this.mGameInfoPanel.visible = false;
        this.mGameInfoPanel.title.enabled = false;
        this.mPingFrame.visible = false;
        this.mActionBar.visible = false;
        this.mRichMsgFrame.visible = false;
        this.mShopBtn.visible = false;
        this.mExitButton.visible = false;
        this.mSettingButton.visible = false;
        this.mRankButton.visible = false;
        this.mFireButton.visible = false;
        this.mTurretViewPortBtn.visible = false;
        this.mTelescoptViewPortBtn.visible = false;
        this.mTurretRotateBtn.visible = false;
        this.mBulletSwitchBtn.visible = false;
    }

    /// <summary>
    /// Shows the whole set, including the score frame and option menu, but not the shop button,
    /// sub-menu or about box. This is why onGameStarted, OptionMenu_Resume and the About handlers
    /// hide the score frame and option menu again right after calling it.
    /// </summary>
    private void showAll()
    {
        this.mLJoyStick.visible = true;
        this.mFireCDBar.visible = true;
        this.mMMapBtn.visible = true;
        this.mPauseBtn.visible = true;
        this.mScoreFrame.visible = true;
        this.mOptionMenu.visible = true;
        this.mCtrlPanel.visible = true;
        this.mStatusPanel.visible = true;
        this.mGameInfoPanel.visible = true;
        this.mGameInfoPanel.title.enabled = true;
        this.mPingFrame.visible = true;
        this.mActionBar.visible = true;
        this.mRichMsgFrame.visible = true;
        this.mExitButton.visible = true;
        this.mSettingButton.visible = true;
        this.mRankButton.visible = true;
        this.mFireButton.visible = true;
        this.mTurretViewPortBtn.visible = true;
        this.mTelescoptViewPortBtn.visible = true;
        this.mTurretRotateBtn.visible = true;
        this.mBulletSwitchBtn.visible = true;
    }

    private void Update()
    {
        // Nothing ticks until onGameInited assigns the server.
        if (this.gameServer == null)
        {
            return;
        }
        mFireCDBar.update();
        mScoreFrame.update();
        mActionBar.update();
        mCtrlPanel.update();
        // This accumulator also serves as the press timer for taps. Wrapping it at 1000 keeps it
        // bounded, and each new press sets it back to zero anyway.
        deltaTime += Time.deltaTime;
        if (deltaTime >= 1000)
        {
            deltaTime = 0;
        }
    }

    private void OnGUI()
    {
        // The top strip and clock frame are drawn before the server check, so they appear even
        // before onGameInited. Because they are drawn first, every later widget renders over them.
        this.DrawGameUITopBG();
        if (this.gameServer == null)
        {
            return;
        }
        // While the option menu or score frame is open, only those two and the info panel are
        // drawn, and screen input is not routed.
        if (this.mOptionMenu.visible || this.mScoreFrame.visible)
        {
            // With more than one finger down, only Repaint events get through. Menu buttons
            // therefore react only to single-touch input events.
            if (Event.current.type != EventType.Repaint && Input.touches.Length > 1)
            {
                return;
            }
            this.mOptionMenu.onGUI(this.gameServer.lan.skin());
            this.mScoreFrame.onGUI(this.gameServer.lan.skin());
            this.mGameInfoPanel.onGUI(this.gameServer.lan.skin());
            // Clearing the stick offset makes LeftStickPosition return zero while a menu covers
            // the joystick, so movement input stops.
            this.mLJoyStick.touchMoved = Vector2.zero;
            return;
        }
        // The sub-menu is drawn before the HUD buttons, and IMGUI paints later calls on top. The
        // buttons therefore stay visible over it.
        this.mSubMenu.onGUI(this.gameServer.lan.skin());
        this.mShopBtn.onGUI(this.gameServer.lan.skin().customStyles[0]);
        this.mMMapBtn.onGUI(this.gameServer.lan.skin().customStyles[0]);
        this.mTurretViewPortBtn.onGUI(this.gameServer.lan.skin().customStyles[0]);
        this.mTelescoptViewPortBtn.onGUI(this.gameServer.lan.skin().customStyles[0]);
        this.mTurretRotateBtn.onGUI(this.gameServer.lan.skin().customStyles[0]);

        this.mExitButton.onGUI(this.gameServer.lan.skin().customStyles[0]);
        this.mSettingButton.onGUI(this.gameServer.lan.skin().customStyles[0]);
        this.mRankButton.onGUI(this.gameServer.lan.skin().customStyles[0]);
        this.mFireButton.onGUI(this.gameServer.lan.skin().customStyles[0]);
        this.mLJoyStick.onGUI(this.gameServer.lan.skin().customStyles[0]);
        this.mCtrlPanel.onGUI(this.gameServer.lan.skin());
        this.mActionBar.onGUI(this.gameServer.lan.skin());
        this.mGameInfoPanel.onGUI(this.gameServer.lan.skin());
        this.mPingFrame.onGUI(this.gameServer.lan.skin());
        this.mRichMsgFrame.onGUI(this.gameServer.lan.skin());
        this.mAboutBox.ongui(this.gameServer.lan.skin());

        // The handlers below are triggered by mouse events. They then read Input.touches
        // themselves to find the actual finger and its phase.
        if (Event.current.type == EventType.MouseDown)
        {
            this.onScreenClicked();
        }
        else
        {
            if (Event.current.type == EventType.MouseDrag)
            {
                this.onScreenSlipping();
            }
            else
            {
                if (Event.current.type == EventType.MouseUp)
                {
                    this.onScreenReleased();
                }
            }
        }
        // The cooldown bar draws, so it runs only in the Repaint pass. It is skipped until a main
        // player exists.
        if (Event.current.type == EventType.Repaint)
        {
            if (this.mMainPlayer)
            {
                this.cdTimebar();
            }
        }
    }

    /// <summary>
    /// Returns the joystick displacement that the widget stores. OnGUI zeroes it while a menu is
    /// open.
    /// </summary>
    public Vector2 LeftStickPosition()
    {
        return this.mLJoyStick.touchMoved;
    }

    /// <summary>
    /// Must run before OnGUI draws anything beyond the top background, because it assigns
    /// gameServer. The main player is set first, and the server's language, config and player data
    /// are then handed to each widget.
    /// </summary>
    public void onGameInited()
    {
        this.setMainPlayer(GameMaster.Instance.getMainPlayer());
        this.gameServer = GameMaster.Instance.gameServer;
        // The title GUIText borrows the font and material of the current language skin's label
        // style, so localized text renders with matching glyphs.
        this.gameTitle.font = this.gameServer.lan.skin().label.font;
        this.gameTitle.material = this.gameServer.lan.skin().label.font.material;
        this.mPingFrame.server = this.gameServer;
        this.mOptionMenu.showTeammateName = this.gameServer.cfg.teamName;
        this.mOptionMenu.lan = this.gameServer.lan;
        this.mGameInfoPanel.lan = this.gameServer.lan;
        this.mCtrlPanel.lan = this.gameServer.lan;
        this.mRichMsgFrame.lan = this.gameServer.lan;
        this.mScoreFrame.lan = this.gameServer.lan;
        // Applies the saved volume and level-of-detail factor. OptionMenu_Option does the same,
        // and OptionMenu_Back writes them back.
        AudioListener.volume = this.gameServer.cfg.soundVolume;
        LodChecker.factor = this.gameServer.cfg.lodfactor;
        Debug.Log("================================================================================================================");
        Debug.Log("onGameInited  LodChecker.factor: " + LodChecker.factor + "\t\tgameServer.cfg.lodfactor: " + this.gameServer.cfg.lodfactor);
        Debug.Log("================================================================================================================");
        // Room caption: the localized "Room " plus the room id, for example "Room 12".
        // OptionMenu_ShowRank builds the same string again.
        this.mScoreFrame.text = this.gameServer.lan.str("Room ") + this.gameServer.myPlyData.roomid;
        this.mSubMenu.lan = this.gameServer.lan;
        this.mSubMenu.items = this.gameServer.items;
        this.mStatusPanel.init(this.gameServer.lan);
        this.mGameInfoPanel.title.enabled = true;
        this.mGameInfoPanel.title.text = this.gameServer.lan.str("Waiting...");
        // The title is white here and in each later state change, so any colour set elsewhere is
        // replaced.
        this.mGameInfoPanel.title.material.color = Color.white;
        this.mActionBar.plyData = this.gameServer.myPlyData;
        this.mCtrlPanel.plyData = this.gameServer.myPlyData;

        this.singleGame = GameMaster.Instance.singleGame;
        this.mActionBar.visible = true;
        GameMaster.Instance.refreshCharNames();
    }

    /// <summary>
    /// Rebuilds the action bar from the server's slots. Each used aura item goes into the next free
    /// bar index, up to three (0, 1, 2). The last used mesh item and the last used skin item are
    /// remembered. For example, with used slots [aura A, mesh 1003, aura B, aura C, aura D], the
    /// bar gets A, B and C, D is left out, and meshTmpl becomes 1003.
    /// </summary>
    public void onMyItemsChanged()
    {
        this.mActionBar.disable();
        int auraCount = 0;
        int meshTmpl = -1;
        int skinTmpl = -1;
        for (int i = 0; i < this.gameServer.slots.Count; i++)
        {
            // The cast gives null for any element that is not a Slot, and slot.tmpl would then
            // throw. The list is expected to hold Slot objects only.
            Slot slot = this.gameServer.slots[i] as Slot;
            PropData propData = DataMgr.prop(slot.tmpl);
            // Only used aura items count, and auraCount goes up only when a slot is enabled, so
            // the three bar indexes fill in slot order.
            if (slot.used && propData.type.Equals("aura") && auraCount < 3)
            {
                this.mActionBar.enable(auraCount++, propData.icon2, propData.icon2, slot.tmpl, slot.num);
            }
            if (slot.used)
            {
                if (propData.type.Equals("mesh"))
                {
                    meshTmpl = slot.tmpl;
                }
                else
                {
                    if (propData.type.Equals("skin"))
                    {
                        skinTmpl = slot.tmpl;
                    }
                }
            }
        }
        // Single-player games stop here, after the action bar is rebuilt, and make no server
        // requests.
        if (this.singleGame)
        {
            return;
        }
        // When no used mesh or skin item was found, the server is asked to equip the fixed
        // templates 1000 or 2000 with -1.
        if (meshTmpl == -1)
        {
            this.gameServer.equipItem(1000, -1);
        }
        if (skinTmpl == -1)
        {
            this.gameServer.equipItem(2000, -1);
        }
        // True when either the mesh or the skin template differs from what myPlyData currently
        // holds.
        bool avatarChanged = meshTmpl != this.gameServer.myPlyData.tmpl.meshID || !(skinTmpl == this.gameServer.myPlyData.tmpl.skinID);
        // An avatar change is requested only when both a mesh and a skin were found and at least
        // one of them differs from the current one.
        if (meshTmpl != -1 && skinTmpl != -1 && avatarChanged)
        {
            this.gameServer.changeAvatar(meshTmpl, skinTmpl);
        }
    }

    public void setMainPlayer(Transform p)
    {
        this.mMainPlayer = p;
    }

    public void onPlayerJoined(int id, string name, int k, int d, int team, string ctry)
    {
        // A joining player gets a score row built from the kills, deaths, team and country passed
        // in.
        this.mScoreFrame.addScoreItem(id, name, k, d, team, ctry);
        // Formatted feed line: '|'-separated segments, each with a numeric prefix. The country is
        // tagged 1 and the plain text parts are tagged 0. onShowKillInfo uses the same pattern.
        this.mRichMsgFrame.addFormatedStr("1:" + ctry + "|0:[|0:" +
            name + "|0:" + this.gameServer.lan.str("] Joined Game."));
    }

    public void onPlayerExited(int id, string name, string ctry)
    {
        this.mScoreFrame.removeScoreItem(id);
        this.mRichMsgFrame.addFormatedStr("1:" + ctry + "|0:[|0:" +
            name + "|0:" + this.gameServer.lan.str("] Left Game."));
        // If the leaving player was the chat target, the target id is reset to 0 so it no longer
        // points at that player.
        if (this.mRichMsgFrame.chatTarget.id == id)
        {
            this.mRichMsgFrame.chatTarget.id = 0;
        }
    }

    public void onChatTarMiss(ChatTarget ct)
    {
        this.mRichMsgFrame.addMessage("[", ct.name,
            this.gameServer.lan.str("] can't be found."), Color.white);
    }

    /// <summary>
    /// Four cases, chosen by whether sender and target are empty. An empty sender prints "You
    /// said", and a non-empty target makes it directed. A message from someone else to a named
    /// target is shown only when that target equals the local player's name. Other players'
    /// directed messages are dropped.
    /// </summary>
    public void receChatMsg(string send, string tar, string msg)
    {
        if (send.Length <= 0)
        {
            if (tar.Length <= 0)
            {
                this.mRichMsgFrame.addMessage(
                    this.gameServer.lan.str("You said:"), msg, Color.white);
            }
            else
            {
                this.mRichMsgFrame.addMessage(this.gameServer.lan.str("You said to ["),
                    tar, "]:", msg, Color.white);
            }
        }
        else
        {
            if (tar.Length <= 0)
            {
                this.mRichMsgFrame.addMessage("[", send,
                    this.gameServer.lan.str("] said:"), msg, Color.white);
            }
            else
            {
                if (tar == this.gameServer.myPlyData.name)
                {
                    this.mRichMsgFrame.addMessage("[", send,
                        this.gameServer.lan.str("] said to you:"), msg, Color.white);
                }
            }
        }
    }

    public void onNeedTeamBalance(float sec)
    {
        // A countdown of one second or more is announced with the seconds rounded by "f0", so 4.6
        // shows as "5s". Any value below one is treated as a cancellation.
        if (sec >= 1f)
        {
            this.mRichMsgFrame.addMessage(this.gameServer.lan.str("Team Balance will start in ")
                + sec.ToString("f0") + "s", Color.yellow);
        }
        else
        {
            this.mRichMsgFrame.addMessage(this.gameServer.lan.str("Team Balance canceled"), Color.yellow);
        }
    }

    public void onTeamBalanced(int id, string name)
    {
        this.mRichMsgFrame.addMessage(this.gameServer.lan.str("Team Balanced") +
            " : [", name, "]", Color.yellow);
    }

    public void onSetLandmine(GameMaster.Player p)
    {
        // The local player gets a first-person line. Others are named in brackets.
        if (p.id == this.gameServer.myPlyData.id)
        {
            this.mRichMsgFrame.addMessage(this.gameServer.lan.str("Your have plant a landmine."), Color.blue);
        }
        else
        {
            this.mRichMsgFrame.addMessage("[", p.name,
                this.gameServer.lan.str("] has plant a landmine."), Color.white);
        }
    }

    public void onPlyKillDeathByLM(GameMaster.Player k, GameMaster.Player d)
    {
        // The killer is credited only if there is one and it is not the victim. A self-kill
        // therefore gives only a death.
        if (k != null && k.id != d.id)
        {
            this.mScoreFrame.addScoreItem(k.id, k.name, 1, 0, k.teamid, k.ctry);
        }
        // The victim is always recorded with 0 kills and 1 death, whatever the killer case.
        this.mScoreFrame.addScoreItem(d.id, d.name, 0, 1, d.teamid, d.ctry);
        // The message branches cover five cases: no killer with the victim being you or someone
        // else; you as killer of yourself or of another; another killer of you; and a kill between
        // two other players.
        if (k == null)
        {
            if (d.id == this.gameServer.myPlyData.id)
            {
                this.mRichMsgFrame.addMessage(this.gameServer.lan.str("Your tank is destroyed by a landmine."),
                    Color.red);
            }
            else
            {
                this.mRichMsgFrame.addMessage("[", d.name,
                    this.gameServer.lan.str("] is destroyed by a landmine."), Color.white);
            }
        }
        else
        {
            if (k.id == this.gameServer.myPlyData.id)
            {
                if (k.id == d.id)
                {
                    this.mRichMsgFrame.addMessage(this.gameServer.lan.str("Your tank is destroyed by your landmine."),
                        Color.red);
                }
                else
                {
                    this.mRichMsgFrame.addMessage("[", d.name,
                        this.gameServer.lan.str("] is destroyed by your landmine."), Color.green);
                }
            }
            else
            {
                if (d.id == this.gameServer.myPlyData.id)
                {
                    this.mRichMsgFrame.addMessage("[", k.name,
                        this.gameServer.lan.str("]'s landmine destroyed your tank."), Color.red);
                }
                else
                {
                    this.mRichMsgFrame.addMessage("[", d.name, this.gameServer.lan.str("] is destroyed by ["),
                        k.name, this.gameServer.lan.str("]'s landmine."), Color.white);
                }
            }
        }
    }

    public void onShowKillInfo(GameMaster.Player k, int num, int mny)
    {
        // A single kill by another player shows nothing. A single kill by you, with the server
        // online, adds the reward and plays a sound. Two or more kills in one shot are announced
        // for anyone.
        if (k.id != this.gameServer.myPlyData.id && num <= 1)
        {
            return;
        }
        if (num <= 1)
        {
            if (this.gameServer.online)
            {
                // Each rewarded single kill adds to the server's running reward total. For
                // example, rewards of 50 and 30 leave allrewardMoney 80 higher than before.
                this.gameServer.allrewardMoney = this.gameServer.allrewardMoney + mny;
                this.mGameInfoPanel.addSysMsg("+" + mny.ToString() + this.gameServer.lan.str("moneyIcon"), Color.red);
                playSoundScript.PlayBattleSound(1);
            }
            return;
        }
        // Multi-kill lines are green for the local player and blue for others. The coin amount is
        // appended only when online. Example: num 3 and mny 150 shows the country, the name, 3 and
        // 150 around the localized phrases.
        Color color = (k.id != this.gameServer.myPlyData.id) ? Color.blue : Color.green;
        if (this.gameServer.online)
        {
            this.mRichMsgFrame.addFormatedStr(string.Concat(new object[]
            {
                "1:",
                k.ctry,
                "|0:[|0:",
                k.name,
                "|0:",
                this.gameServer.lan.str("] destroyed1shot "),
                num,
                this.gameServer.lan.str("tanksinoneshot,gotcoin"),
                mny
            }), color);
        }
        else
        {
            this.mRichMsgFrame.addFormatedStr(string.Concat(new object[]
            {
                "1:",
                k.ctry,
                "|0:[|0:",
                k.name,
                "|0:",
                this.gameServer.lan.str("] destroyed1shot "),
                num,
                this.gameServer.lan.str("tanksinoneshot")
            }), color);
        }
    }

    public void onPlayerKillDeath(int id1, int id2, string n1, string n2, int t1, int t2, string c1, string c2)
    {
        // When winMode is not 2, team rules apply. A kill within the same team prints a
        // teammate-kill line and returns before any score update. Otherwise, kills by team 1 or
        // team 2 raise that team's counter on the info panel. In winMode 2 both checks are
        // skipped, so same-team kills are scored.
        if (GameMaster.Instance.winMode != 2)
        {
            if (t1 == t2)
            {
                this.mRichMsgFrame.addMessage("[", n1,
                    this.gameServer.lan.str("] kill a teammate."), Color.white);
                return;
            }
            if (t1 == 1)
            {
                this.mGameInfoPanel.kills1++;
            }
            else
            {
                if (t1 == 2)
                {
                    this.mGameInfoPanel.kills2++;
                }
            }
        }
        // The killer's row gets 1 kill and the victim's row gets 1 death.
        this.mScoreFrame.addScoreItem(id1, n1, 1, 0, t1, c1);
        this.mScoreFrame.addScoreItem(id2, n2, 0, 1, t2, c2);
        if (id1 == this.gameServer.myPlyData.id)
        {
            this.mRichMsgFrame.addMessage(this.gameServer.lan.str("You destroyed ["), n2, "]", Color.green);
        }
        else
        {
            this.mRichMsgFrame.addMessage("[", n1, this.gameServer.lan.str("] destroyed ["), n2, "]", Color.white);
        }
    }

    public void actionBarCD(int tmpl)
    {
        // The action bar cooldown length is fixed at 30 seconds whatever the item.
        this.mActionBar.startCDByItem(tmpl, 30f);
    }

    /// <summary>
    /// Passing true (the tank destroyed) shows the control panel and hides the fire button,
    /// joystick and action bar. Passing false swaps them back and plays the relive sound. The
    /// panel's timer is reset to 20 in both cases.
    /// </summary>
    public void showCtrlPanel(bool b)
    {
        this.mCtrlPanel.time = 20f;
        this.mCtrlPanel.visible = b;
        this.mFireButton.visible = !b;
        this.mLJoyStick.visible = !b;
        this.mActionBar.visible = !b;
        if (b)
        {
            this.mGameInfoPanel.addSysMsg(
                this.gameServer.lan.str("Your tank has been destroyed!"), Color.red);
        }
        else
        {
            this.mGameInfoPanel.addSysMsg(
                this.gameServer.lan.str("You get a new tank!"), Color.red);
            this.reliveSound.Play();
        }
    }

    public void addMessage(string t)
    {
        // Messages are dropped while the feed is hidden or when the text is empty. A null string
        // would throw on Length.
        if (this.mRichMsgFrame.visible && t.Length > 0)
        {
            this.mRichMsgFrame.addMessage(t);
        }
    }

    public void addMessage(string t, Color col)
    {
        if (this.mRichMsgFrame.visible && t.Length > 0)
        {
            this.mRichMsgFrame.addMessage(t, col);
        }
    }

    public void addNotify(string t)
    {
        if (t.Length > 0)
        {
            this.mGameInfoPanel.addSysMsg(t);
        }
    }

    /// <summary>
    /// Called only on Repaint with a main player present. The player's fire delay is refreshed from
    /// the server's player data every time.
    /// </summary>
    protected void cdTimebar()
    {
        FireCtrl fireCtrl = this.mMainPlayer.GetComponent<FireCtrl>();
        fireCtrl.fireCDTime = this.gameServer.myPlyData.hdtime;
        // The bar is hidden whenever the weapon is not cooling down or the fire control is
        // disabled.
        if (!(fireCtrl.cding() && fireCtrl.enabled))
        {
            this.mFireCDBar.visible = false;
            return;
        }
        // The bar's visibility marks a cooldown already in progress. Length setup and onCDBegin
        // therefore run once at the start of each cooldown, and later repaints only draw.
        if (!this.mFireCDBar.visible)
        {
            this.mFireCDBar.setLength(fireCtrl.fireCDTime);
            this.mFireCDBar.visible = true;
            this.onCDBegin();
        }
        this.mFireCDBar.draw();
    }

    public float GetCDRate()
    {
        // Progress comes straight from the cooldown bar's own timer.
        return this.mFireCDBar.GetRate();
    }

    public void onMMapBtnClicked()
    {
        this.btnClick.Play();
        // The chat view flips on each click; the feed widget itself stays shown.
        this.mRichMsgFrame.chatShow = !this.mRichMsgFrame.chatShow;
    }

    public void onTurretViewportBtnClicked()
    {
        // If the main player has a child at body/Turret/Spin, the click is ignored and the
        // viewport does not toggle.
        if (null != GameMaster.Instance.getMainPlayer().Find("body/Turret/Spin"))
        {
            return;
        }

        // Clicks while the tank has no health are ignored. Single-player reads health from the
        // player's GameData, and online play reads it from the server's player data. The telescope
        // and rotate handlers use the same check.
        if (GameMaster.Instance.singleGame)
        {
            if (GameMaster.Instance.getMainPlayer().gameObject.GetComponent<GameData>().template.health <= 0) return;
        }
        else
        {
            if (GameServer.i.myPlyData.tmpl.health <= 0)
            {
                return;
            }
        }

        btnClick.Play();
        // The viewport mode is a static flag, and the button art follows it: the hover texture
        // while the turret view is on, the normal texture when off.
        ChangeViewPort.bUseTurretViewPort = !ChangeViewPort.bUseTurretViewPort;
        Debug.Log(ChangeViewPort.bUseTurretViewPort + "  pppppppppppppppppppppppppppppppppppppp");
        if (ChangeViewPort.bUseTurretViewPort)
        {
            mTurretViewPortBtn.normalTex = turretViewport_hover;
            mTurretViewPortBtn.hoverTex = turretViewport_hover;
            mTurretViewPortBtn.pressedTex = turretViewport_hover;
        }
        else
        {
            mTurretViewPortBtn.normalTex = turretViewport_normal;
            mTurretViewPortBtn.hoverTex = turretViewport_normal;
            mTurretViewPortBtn.pressedTex = turretViewport_normal;
        }
    }

    public void onTelescopeViewPortBtnClicked()
    {
        if (GameMaster.Instance.singleGame)
        {
            if (GameMaster.Instance.getMainPlayer().gameObject.GetComponent<GameData>().template.health <= 0) return;
        }
        else
        {
            if (GameServer.i.myPlyData.tmpl.health <= 0)
            {
                return;
            }
        }

        btnClick.Play();
        // The telescope flag is flipped before onTurretBtnClicked is called, so that call sees the
        // new value. With the telescope on, it forces rotate-Y on instead of toggling.
        TelescopeViewport.bUseTelescope = !TelescopeViewport.bUseTelescope;
        if (TelescopeViewport.bUseTelescope)
        {
            mTelescoptViewPortBtn.normalTex = telescope_enlarge;
            mTelescoptViewPortBtn.hoverTex = telescope_enlarge;
            mTelescoptViewPortBtn.pressedTex = telescope_enlarge;

            // The turret viewport button goes back to its normal art before it is hidden. When the
            // telescope is turned off, the turret view flag is cleared, so that art matches again.
            SetTurretViewportTexNormal();
            //使用瞄准镜时，瞄准镜的旋转角度为只绕OY轴旋转
            onTurretBtnClicked();                    
            //使用瞄准镜时的视角为炮口视角
            ChangeViewPort.bUseTurretViewPort = true;
            //使用瞄准镜时隐藏“炮口视角按钮”和“瞄准镜旋转角度按钮”
            mTurretViewPortBtn.visible = false;
            mTurretRotateBtn.visible = false;
        }
        else
        {
            mTelescoptViewPortBtn.normalTex = telescope_narrow;
            mTelescoptViewPortBtn.hoverTex = telescope_narrow;
            mTelescoptViewPortBtn.pressedTex = telescope_narrow;
            
            // The rotate and viewport buttons stay hidden while the telescope is on, so rotate-Y
            // is still on at this point, and this call toggles it off.
            onTurretBtnClicked();
            ChangeViewPort.bUseTurretViewPort = false;
            //当关闭瞄准镜时，启用“炮口视角按钮”和“瞄准镜旋转角度按钮”
            mTurretViewPortBtn.visible = true;
            mTurretRotateBtn.visible = true;
        }
    }

    public void onTurretBtnClicked()
    {
        if (GameMaster.Instance.singleGame)
        {
            if (GameMaster.Instance.getMainPlayer().gameObject.GetComponent<GameData>().template.health <= 0) return;
        }
        else
        {
            if (GameServer.i.myPlyData.tmpl.health <= 0)
            {
                return;
            }
        }

        btnClick.Play();
        // While the telescope is on, rotate-Y is forced on. Otherwise each click toggles it. The
        // button shows turret_angle2 while rotate-Y is on and turret_angle1 while it is off.
        if (TelescopeViewport.bUseTelescope)
        {
            TurrentRotate.bUseRotateY = true;
        }
        else
        {
            TurrentRotate.bUseRotateY = !TurrentRotate.bUseRotateY;
        }
        
        if ( TurrentRotate.bUseRotateY)
        {
            mTurretRotateBtn.normalTex = turret_angle2;
            mTurretRotateBtn.hoverTex = turret_angle2;
            mTurretRotateBtn.pressedTex = turret_angle2;
        }
        else
        {
            mTurretRotateBtn.normalTex = turret_angle1;
            mTurretRotateBtn.hoverTex = turret_angle1;
            mTurretRotateBtn.pressedTex = turret_angle1;
        }
        
    }

    /// <summary>
    /// Restores the default art and visibility of all three view buttons. The static view flags are
    /// left as they are, so the caller must reset them, as OnGameUIExitEventHandler does.
    /// </summary>
    public void ResetViewportChangeBtnTex()
    {
        mTurretRotateBtn.normalTex = turret_angle1;
        mTurretRotateBtn.hoverTex = turret_angle1;
        mTurretRotateBtn.pressedTex = turret_angle1;

        mTelescoptViewPortBtn.normalTex = telescope_narrow;
        mTelescoptViewPortBtn.hoverTex = telescope_narrow;
        mTelescoptViewPortBtn.pressedTex = telescope_narrow;

        mTurretViewPortBtn.normalTex = turretViewport_normal;
        mTurretViewPortBtn.hoverTex = turretViewport_normal;
        mTurretViewPortBtn.pressedTex = turretViewport_normal;

        mTurretRotateBtn.visible = true;
        mTelescoptViewPortBtn.visible = true;
        mTurretViewPortBtn.visible = true;
    }

    public void SetTurretViewportTexNormal()
    {
        mTurretViewPortBtn.normalTex = turretViewport_normal;
        mTurretViewPortBtn.hoverTex = turretViewport_normal;
        mTurretViewPortBtn.pressedTex = turretViewport_normal;
    }

    public void onBulletSwitchClicked()
    {
        Debug.Log("onBulletSwitchClicked");
    }

    public void onPauseBtnClicked()
    {
        this.btnClick.Play();
        // hideAll has just hidden the option menu, so the toggle always leaves it shown.
        this.hideAll();
        this.mOptionMenu.visible = !this.mOptionMenu.visible;
    }

    public void onShopBtnClicked()
    {
        this.btnClick.Play();
        this.hideAll();
        // Everything else is hidden and the sub-menu opens in its shop mode.
        this.mSubMenu.visible = true;
        this.mSubMenu.mode = (int)SubMenu.exMode.smShop;
    }

    /// <summary>
    /// Shows the full HUD, then closes the score frame and option menu. When a main player exists,
    /// its dead flag decides whether the control panel or the driving controls (action bar and
    /// joystick) are shown. The info panel takes the mode, team kill counts, kill limit and time
    /// left from the arguments.
    /// </summary>
    public void onGameStarted(int mode, int k1, int k2, int mk, float tl)
    {
        this.showAll();
        this.mScoreFrame.visible = false;
        this.mOptionMenu.visible = false;
        if (this.mMainPlayer != null)
        {
            GameData gameData = this.mMainPlayer.GetComponent<GameData>();
            this.mCtrlPanel.visible = gameData.dead;
            this.mActionBar.visible = !gameData.dead;
            this.mLJoyStick.visible = !gameData.dead;
        }
        this.mGameInfoPanel.mode = mode;
        this.mGameInfoPanel.kills1 = k1;
        this.mGameInfoPanel.kills2 = k2;
        this.mGameInfoPanel.maxkill = mk;
        this.mGameInfoPanel.timeLeft = tl;
        this.mGameInfoPanel.visible = true;
        this.mGameInfoPanel.title.enabled = true;
        this.mGameInfoPanel.title.text = this.gameServer.lan.str("Game Start");
        this.mGameInfoPanel.title.material.color = Color.white;
    }

    public void onGameDrop()
    {
        this.mGameInfoPanel.mode = 100;
        this.mGameInfoPanel.visible = true;
    }

    public void onGameInfoUpdate(float tl)
    {
        // Negative time is clamped to zero, so -0.3 is shown as 0.
        this.mGameInfoPanel.timeLeft = ((tl <= 0f) ? 0f : tl);
    }

    /// <summary>
    /// Leaves only the info panel, in mode 4 with no time left, titled with the disconnection text.
    /// onGameOver uses the same mode with a different title.
    /// </summary>
    public void onQuitRoom()
    {
        this.hideAll();
        this.mGameInfoPanel.mode = 4;
        this.mGameInfoPanel.timeLeft = 0f;
        this.mGameInfoPanel.visible = true;
        this.mGameInfoPanel.title.enabled = true;
        this.mGameInfoPanel.title.text = this.gameServer.lan.str("Disconnected from room");
        this.mGameInfoPanel.title.material.color = Color.white;
    }

    public void onGameOver(string str)
    {
        this.hideAll();
        this.mGameInfoPanel.mode = 4;
        this.mGameInfoPanel.timeLeft = 0f;
        this.mGameInfoPanel.visible = true;
        this.mGameInfoPanel.title.enabled = true;
        this.mGameInfoPanel.title.text = this.gameServer.lan.str("Round Over");
        this.mGameInfoPanel.title.material.color = Color.white;
    }

    public void onConnectionLost()
    {
        this.hideAll();
        // Same pattern with mode 3. timeLeft is not changed here.
        this.mGameInfoPanel.mode = 3;
        this.mGameInfoPanel.visible = true;
        this.mGameInfoPanel.title.enabled = true;
        this.mGameInfoPanel.title.text = this.gameServer.lan.str("Connection Lost");
        this.mGameInfoPanel.title.material.color = Color.white;
    }

    public void onUpdateStatue(Transform ts)
    {
        GameData gameData = ts.GetComponent<GameData>();
        // The control panel shows the name of the transform passed in, and the status panel shows
        // that transform's health, armor and damage.
        this.mCtrlPanel.setPlayerName(ts.name);
        this.mStatusPanel.setHealth(gameData.template.health, gameData.template.maxHealth);
        // The current value is passed as both arguments for armor and for damage.
        this.mStatusPanel.setArmor(gameData.template.armor, gameData.template.armor);
        this.mStatusPanel.setDamage(gameData.template.damage, gameData.template.damage);
    }

    public void onActionBtn(int tmpl)
    {
        // Action bar clicks before the round starts only produce a notice and are not forwarded.
        if (!GameMaster.Instance.isGameStarted())
        {
            this.mGameInfoPanel.addSysMsg(this.gameServer.lan.str("Game Not Started Yet"));
            return;
        }
        GameMaster.Instance.onActionBarClicked(tmpl);
    }

    public void onSelfDCountChanged(int d)
    {
        this.mCtrlPanel.dCount = d;
        playSoundScript.PlayBattleSound(0);
    }

    public void onCDEnd(TimerBar tb)
    {
        playSoundScript.PlayBattleSound2(5);
    }

    public void onCDBegin()
    {
        Debug.Log("onCDbegin:" + cdOverSound.audio.name);
    }

    /// <summary>
    /// Central dispatcher for named buttons from every widget. Any non-empty name plays the click
    /// sound, and an empty name matches no case. The three About checks are separate ifs, and none
    /// of their names matches the chain below. Each handled case in the chain returns.
    /// </summary>
    public void onBtnClicked(string btnName)
    {
        if (btnName.Length > 0)
        {
            this.btnClick.Play();
        }
        if (btnName == "AboutClose")
        {
            this.mAboutBox.visible = false;
            this.showAll();
            this.mOptionMenu.visible = false;
            this.mScoreFrame.visible = false;
        }
        if (btnName == "AboutOK")
        {
            // Confirming the about dialog runs the same path as leaving from the option menu.
            this.onBtnClicked("OptionMenu_ExitGame");
        }
        if (btnName == "AboutCacel")
        {
            this.mAboutBox.visible = false;
            this.showAll();
            this.mOptionMenu.visible = false;
            this.mScoreFrame.visible = false;
        }
        if (btnName == "ScoreFrame_Closed")
        {
            // Once the game has ended, closing the score frame saves the player's kill count,
            // looked up by name, and returns to the room list. During play it only hides the
            // frame.
            if (GameMaster.Instance.isGameEnded())
            {
                this.gameServer.iGameEndKills = this.mScoreFrame.getkillnum(this.gameServer.myPlyData.name);
                GameMaster.Instance.returnRoomList();
                return;
            }
            this.mScoreFrame.visible = false;
            return;
        }
        else
        {
            if (btnName == "OptionMenu_ExitGame")
            {
                this.gameServer.iGameEndKills = this.mScoreFrame.getkillnum(this.gameServer.myPlyData.name);
                GameMaster.Instance.returnRoomList();
                return;
            }
            if (btnName == "CtrlPanel_Prev")
            {
                GameMaster.Instance.toggleWatchedPlayer(false);
                return;
            }
            if (btnName == "CtrlPanel_Next")
            {
                GameMaster.Instance.toggleWatchedPlayer(true);
                return;
            }
            if (btnName == "OptionMenu_ShowRank")
            {
                this.mScoreFrame.text = this.gameServer.lan.str("Room ") + this.gameServer.myPlyData.roomid;
                this.mScoreFrame.visible = true;
                return;
            }
            if (btnName == "OptionMenu_Resume")
            {
                this.showAll();
                this.mScoreFrame.visible = false;
                this.mOptionMenu.visible = false;
                if (this.mMainPlayer != null)
                {
                    GameData gameData = this.mMainPlayer.GetComponent<GameData>();
                    this.mCtrlPanel.visible = gameData.dead;
                    this.mActionBar.visible = !gameData.dead;
                    this.mLJoyStick.visible = !gameData.dead;
                }
                GameMaster.Instance.refreshCharNames();
                return;
            }
            // Loads the saved config into the live settings when the options page opens.
            // OptionMenu_Back does the reverse and persists the result with write.
            if (btnName == "OptionMenu_Option")
            {
                this.mOptionMenu.showTeammateName = this.gameServer.cfg.teamName;
                AudioListener.volume = this.gameServer.cfg.soundVolume;
                LodChecker.factor = this.gameServer.cfg.lodfactor;
                return;
            }
            if (btnName == "OptionMenu_Back")
            {
                this.gameServer.cfg.teamName = this.mOptionMenu.showTeammateName;
                this.gameServer.cfg.soundVolume = AudioListener.volume;
                this.gameServer.cfg.lodfactor = LodChecker.factor;
                this.gameServer.cfg.write();
                return;
            }
            if (btnName == "ConnectionLost")
            {
                Application.LoadLevel("MainMenu");
                return;
            }
            if (btnName == "RoundOver_ShowRank")
            {
                this.hideAll();
                this.mScoreFrame.visible = true;
                return;
            }
            if (btnName == "RoundOver")
            {
                // Ending a round also marks the server as game over before the kill count is saved
                // and the room list is shown.
                this.gameServer.isGameOver = true;
                this.gameServer.iGameEndKills = this.mScoreFrame.getkillnum(this.gameServer.myPlyData.name);
                GameMaster.Instance.returnRoomList();
                return;
            }
            if (btnName == "ChatBox_Send")
            {
                // Empty chat text is not sent.
                if (this.mRichMsgFrame.chatMsg.Length <= 0)
                {
                    return;
                }
                GameMaster.Instance.sendChatMessage(this.mRichMsgFrame.chatTarget, this.mRichMsgFrame.chatMsg);
                return;
            }
            else
            {
                if (btnName == "ChatBox_Next")
                {
                    // Passed by ref so the game master can replace the stored chat target with the
                    // next one.
                    GameMaster.Instance.nextChatTarget(ref this.mRichMsgFrame.chatTarget);
                    return;
                }
                if (btnName == "money_relive")
                {
                    GameMaster.Instance.reqMoneyRelive();
                }
                return;
            }
        }
    }

    /// <summary>
    /// Starts tracking a press. It takes the first touch in the Began phase that lands outside the
    /// chat button, the joystick, the pause button and the action bar. If no touch qualifies,
    /// including a mouse click with no touches, nothing is recorded.
    /// </summary>
    public void onScreenClicked()
    {
        if (this.mMainPlayer == null)
        {
            return;
        }
        if (GameMaster.Instance == null)
        {
            return;
        }
        if (GameMaster.Instance.isGameEnded())
        {
            return;
        }
        // Started from the mouse position so that z comes from there; only x and y are replaced
        // with the touch position.
        Vector3 screenPos = Input.mousePosition;
        bool blocked = true;
        Touch[] touches = Input.touches;
        for (int i = 0; i < touches.Length; i++)
        {
            Touch touch = touches[i];
            if (touch.phase == TouchPhase.Began)
            {
                screenPos.x = touch.position.x;
                screenPos.y = touch.position.y;
                if (!this.mMMapBtn.contains(screenPos) && !this.mLJoyStick.contains(screenPos) &&
                    !this.mPauseBtn.contains(screenPos) && !this.mActionBar.isClicked(screenPos))
                {
                    blocked = false;
                    this.pressedFinger = touch.fingerId;
                    break;
                }
            }
        }
        if (blocked)
        {
            return;
        }
        // The start point and drag point both begin at the press, and the timer restarts so the
        // release can measure the tap length.
        this.pressedPosition = screenPos;
        this.deltaPosition = screenPos;
        this.deltaTime = 0f;
    }

    public void onScreenSlipping()
    {
        if (this.mMainPlayer == null)
        {
            return;
        }
        if (GameMaster.Instance == null)
        {
            return;
        }
        if (GameMaster.Instance.isGameEnded())
        {
            return;
        }
        // Drags without a tracked press, such as ones that began on a control, are ignored.
        if (this.pressedPosition == Vector3.zero)
        {
            return;
        }
        Vector3 screenPos = Input.mousePosition;
        bool blocked = true;
        Touch[] touches = Input.touches;
        for (int i = 0; i < touches.Length; i++)
        {
            Touch touch = touches[i];
            // Only the tracked finger in the Moved phase counts, and only while it is outside the
            // excluded controls.
            if (touch.phase == TouchPhase.Moved && touch.fingerId == this.pressedFinger)
            {
                screenPos.x = touch.position.x;
                screenPos.y = touch.position.y;
                if (!this.mMMapBtn.contains(screenPos) && !this.mLJoyStick.contains(screenPos) &&
                    !this.mPauseBtn.contains(screenPos) && !this.mActionBar.isClicked(screenPos))
                {
                    blocked = false;
                    break;
                }
            }
        }
        if (blocked)
        {
            return;
        }
        // The turret turns by the step from the previous drag point to this one. Then the current
        // point becomes the new starting point.
        this.mMainPlayer.GetComponent<FireCtrl>().adjustRoatation(this.deltaPosition, screenPos);
        this.deltaPosition = screenPos;
    }

    /// <summary>
    /// Finishes the tracked press when its finger ends outside the excluded controls. If that
    /// release is not found, the early return leaves the press state as it is.
    /// </summary>
    public void onScreenReleased()
    {
        if (this.mMainPlayer == null)
        {
            return;
        }
        if (GameMaster.Instance == null)
        {
            return;
        }
        if (GameMaster.Instance.isGameEnded())
        {
            return;
        }
        Vector3 screenPos = Input.mousePosition;
        bool blocked = true;
        Touch[] touches = Input.touches;
        for (int i = 0; i < touches.Length; i++)
        {
            Touch touch = touches[i];
            if (touch.phase == TouchPhase.Ended && touch.fingerId == this.pressedFinger)
            {
                screenPos.x = touch.position.x;
                screenPos.y = touch.position.y;
                if (!this.mMMapBtn.contains(screenPos) && !this.mLJoyStick.contains(screenPos) &&
                    !this.mPauseBtn.contains(screenPos) && !this.mActionBar.isClicked(screenPos))
                {
                    blocked = false;
                    break;
                }
            }
        }
        if (blocked)
        {
            return;
        }
        // Both depths are zeroed so the distance below is purely 2D in screen space.
        this.pressedPosition.z = (screenPos.z = 0f);
        // A tap needs less than about 17.3 pixels of movement (300 squared) and at most 0.2
        // seconds. A move of (10, 12) gives 100 + 144 = 244, which counts as a tap.
        if ((this.pressedPosition - screenPos).sqrMagnitude <= 300f && this.deltaTime <= 0.2f)
        {
            Ray ray = Camera.mainCamera.ScreenPointToRay(screenPos);
            RaycastHit raycastHit;
            // Casts up to 3000 units with the given layer mask. A hit counts only while the
            // joystick is shown.
            if (Physics.Raycast(ray.origin, ray.direction, out raycastHit, 3000f, -1052673) && this.mLJoyStick.visible)
            {
                // Landmines take priority. Any other hit triggers auto-fire at the hit point, but
                // only when the tap is inside the fire button's rectangle.
                if (raycastHit.transform.tag.StartsWith("Landmine"))
                {
                    GameMaster.Instance.onClickLandmine(raycastHit.transform);
                }
                else
                {
                    if (this.mFireButton.contains(screenPos))
                    {
                        this.mMainPlayer.GetComponent<FireCtrl>().autoFire(raycastHit.point);
                    }
                }
            }
        }
        // All press state is cleared so the next drag needs a fresh press.
        this.pressedPosition = Vector3.zero;
        this.deltaPosition = Vector3.zero;
        this.deltaTime = 0f;
        this.pressedFinger = -1;
    }

    public void OnGameUISettingEventHandler()
    {
        this.onBtnClicked(string.Empty);
        // Opens the option menu in mode 1 over the current HUD without calling hideAll.
        this.mOptionMenu.mode = 1;
        this.mOptionMenu.visible = true;
    }

    public void OnGameUIExitEventHandler()
    {
        // Hides the HUD, opens the about dialog and turns off the telescope, turret view and
        // viewport-change flags. The view buttons are restored so the next view starts from the
        // defaults.
        this.hideAll();
        this.mAboutBox.visible = true;
        TelescopeViewport.bUseTelescope = false;
        ChangeViewPort.bUseTurretViewPort = false;
        ChangeViewPort.bChangeViewPort = false;
        ResetViewportChangeBtnTex();
    }

    public void OnGameUIRankEventHandler()
    {
        // Reuses the option menu's ranking path, which refreshes the room caption and shows the
        // score frame.
        this.onBtnClicked("OptionMenu_ShowRank");
    }

    private void DrawGameUITopBG()
    {
        // Uses the rectangles computed in Start, so they do not follow later changes in
        // resolution.
        GUI.DrawTexture(gameuibg, gameuibg_tex);
        GUI.DrawTexture(timeRect, time_tex);
    }
}
