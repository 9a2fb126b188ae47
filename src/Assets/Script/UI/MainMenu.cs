/*
 * Draws the main menu: an optional red message at the top, a version label and two buttons whose
 * presses are reported through onBtnClicked as MainMenu_Online or MainMenu_EXIT. setLayout
 * computes every rect from the element's rect and the screen size, several chained from earlier
 * ones, so it must run before onGUI. onGUI does nothing while the element is hidden. The online
 * button first runs a genuine-build check and, when that fails, shows a message instead of
 * reporting the press.
 */
using UnityEngine;

public class MainMenu : UIElement
{

    public Languager lan;
    protected Rect msgRect;

    public int imode;
    public Texture titleTex;

    protected Rect btn1Rect;
    protected Rect btn2Rect;
    protected Rect btn3Rect;
    protected Rect btn4Rect;

    protected Rect subMenuRect;
    public string ver;
    protected Rect btnMoreRect;
    protected Rect btnAboutRect;
    protected Rect btnHelpRect;
    protected Rect btnQuitRect;
    protected Rect btnSetRect;
    protected Rect verRect;
    public delegate void OnBtnClicked(string btnName);
    public event OnBtnClicked onBtnClicked = null;
    public MainMenu i = null;
    public string msg = string.Empty;
    private void Start()
    {
        i = this;
    }
    public override void setLayout(float x, float y, float w, float h, GUIAlign a)
    {
        base.setLayout(x , y , w, h, a);

        // btn2Rect to btn4Rect each take their size and position from the rect before, with a
        // 10-unit gap scaled by uiSclY, so these lines must stay in this order.
        btn1Rect = this.rector(0, Screen.height / 2 - (this.rect.height * 0.3f),
        this.rect.width * 0.7f, this.rect.height * 0.13f, GUIAlign.Top, this);

        btn2Rect = this.rector(0, 10 * DataMgr.uiSclY, btn1Rect.width, btn1Rect.height, btn1Rect,
        GUIAlign.Top, GUIAlign.Bottom);

        btn3Rect = this.rector(0, 10 * DataMgr.uiSclY, btn2Rect.width, btn2Rect.height, btn2Rect,
        GUIAlign.Top, GUIAlign.Bottom);

        btn4Rect = this.rector(0, 10 * DataMgr.uiSclY, btn3Rect.width, btn3Rect.height, btn3Rect,
        GUIAlign.Top, GUIAlign.Bottom);

        msgRect = rector(0, 2f, Screen.width, 30, GUIAlign.Top);


        // SubMenu UI selecting mode
        subMenuRect = rector(0, 0, this.rect.width * 0.75f, this.rect.height * 0.75f, GUIAlign.Center, this);

        btnMoreRect = rector((float)(Screen.width * 0.1), -Screen.height * 0.15f, subMenuRect.width * 0.5f,
            subMenuRect.height * 0.16f, GUIAlign.Top, this.subMenuRect);
        btnAboutRect = rector(btnMoreRect.width, -btnMoreRect.height, btnMoreRect.width, btnMoreRect.height,
        btnMoreRect, GUIAlign.Top, GUIAlign.Bottom);
        btnHelpRect = rector(btnMoreRect.width, -btnMoreRect.height, btnMoreRect.width, btnMoreRect.height,
        btnAboutRect, GUIAlign.Top, GUIAlign.Bottom);

        btnQuitRect = rector(-Screen.width * 0.4f, Screen.height * 0.75f, btnMoreRect.width * 1.2f, btnMoreRect.height,
        GUIAlign.Top, this);
        btnSetRect = rector(btnQuitRect.width, -btnQuitRect.height, btnQuitRect.width, btnQuitRect.height,
        btnQuitRect, GUIAlign.Top, GUIAlign.Bottom);

        verRect = rector(Screen.width * 0.4f, 0f, 300f * DataMgr.uiSclX, 60f * DataMgr.uiSclY, GUIAlign.Bottom, this);
    }

    public void onGUI(GUISkin skin)
    {

        if (!visible)
            return;
        mainMenu(skin);
    }


    void mainMenu(GUISkin skin)
    {
        if (msg.Length > 0)
        {
            // The shared label style is changed for the red message and then restored, so other
            // labels keep their alignment and colour.
            TextAnchor old = skin.label.alignment;
            Color oldcol = skin.label.normal.textColor;
            skin.label.alignment = TextAnchor.MiddleCenter;
            skin.label.normal.textColor = Color.red;
            GUI.Label(msgRect, msg, skin.label);
            skin.label.alignment = old;
            skin.label.normal.textColor = oldcol;
        } 	
		GUI.Label(verRect, this.ver, skin.label);

        // bname stays empty unless a button was pressed in this GUI event. Only a non-empty name
        // reaches the handler, and with no subscriber the press is dropped.
        string bname = string.Empty;
        if (GUI.Button(btn1Rect, lan.str("NetConnect"), skin.button))
        {
            // When the check fails, the method returns before bname is set, so no event fires and
            // the message stays in msg for later frames.
            if (hasHacked())
            {
                msg = "Your Game Has been Hacked, Please reinstall it.";
                return;
            }
            bname = "MainMenu_Online";
        }
        if (GUI.Button(btn2Rect, lan.str("Cancel"), skin.button))
        {
            bname = "MainMenu_EXIT";
        }
        if (bname.Length > 0)
        {
            if (onBtnClicked != null)
                onBtnClicked(bname);
        }
    }
    bool hasHacked()
    {
        // The check only counts as failed where Unity can perform it; where genuineCheckAvailable
        // is false, this returns false.
        return Application.genuineCheckAvailable && !Application.genuine;
    }
}
