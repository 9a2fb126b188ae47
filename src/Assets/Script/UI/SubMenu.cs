/*
 * Draws the game's main menu with Unity's immediate-mode GUI. The mode field picks one of several
 * panels: a start panel, a room list, an item shop, an SMS coin shop or a purchase confirmation.
 * setLayout computes the rectangles from the element's own rect, the screen size and the DataMgr
 * scale factors, and onGUI must then be called on each GUI pass with a skin to draw the panel for
 * the current mode. Clicks do not act directly: each panel builds a command string and raises
 * onBtnClicked so that outside code handles it. Paging, selection and some mode switches change
 * this object's fields in place.
 */
using UnityEngine;
using System.Collections;

public class SubMenu : UIElement
{
    /// <summary>
    /// Static reference to the instance, reassigned at the start of every onGUI call, so it stays
    /// null until the first draw.
    /// </summary>
    public static SubMenu i;
    /// <summary>
    /// Looks up every visible string and the player-name font, so it must be set before onGUI draws
    /// any panel.
    /// </summary>
    public Languager lan;
    /// <summary>
    /// Version text drawn in verRect on the start panel.
    /// </summary>
    public string ver;
    /// <summary>
    /// Drawn in red across the top of the screen whenever it is non-empty, whatever the mode.
    /// </summary>
    public string msg = string.Empty;
    /// <summary>
    /// Selects the panel onGUI draws: 0 start menu, 1 room list, 2 nothing, 3 shop, 5 SMS shop, 6
    /// purchase prompt; any other value draws only the message line.
    /// </summary>
    public int mode;
    /// <summary>
    /// Names for the mode values. The code compares mode with plain integers, so these must stay in
    /// step with the switch in onGUI.
    /// </summary>
    public enum exMode { smMain = 0, smRooms = 1, smShop = 3, smSMS = 5, smYD = 6 }
    /// <summary>
    /// Zero-based page shared by the room list, the shop and the SMS shop. The first entry on a
    /// page is pageSize * pageIndex, e.g. page 2 with pageSize 5 starts at index 10.
    /// </summary>
    public int pageIndex;
    /// <summary>
    /// Entries per page. The row arrays are sized from it in the constructor, so changing it later
    /// does not resize them.
    /// </summary>
    public int pageSize = 5;
    public int oldIndex;
    /// <summary>
    /// Index of the chosen entry in rooms, items or slots, depending on the panel; it is set to -1
    /// when an SMS offer is picked in the shop.
    /// </summary>
    public int selected;
    /// <summary>
    /// Index into smsitems of the chosen SMS offer, or -1 for none. The shop sets this and selected
    /// to opposite states so the purchase prompt shows only one of them.
    /// </summary>
    public int iSmsSelected = -1;
    public int rmNum;
    public int plyNum;
    public bool registed;
    public string plyName = string.Empty;
    public int money;
    public int gold;
    public int kills;
    public Texture flag;
    public MapDesc[] maps;
    /// <summary>
    /// Owned items read by myItems, which lists at most myiRect.Length of them.
    /// </summary>
    public ArrayList slots;

    /// <summary>
    /// Entries read as Room by roomsList and roomInfo, filled from outside.
    /// </summary>
    public ArrayList rooms = new ArrayList();
    /// <summary>
    /// Shop entries read as Item; each item.money is compared with money when the list is drawn.
    /// </summary>
    public ArrayList items = new ArrayList();
    /// <summary>
    /// SMS coin offers read as SmsItem, used by both the SMS shop and the second column of the
    /// shop.
    /// </summary>
    public ArrayList smsitems = new ArrayList();
    public ArrayList istores = new ArrayList();
    /// <summary>
    /// Raised with a command string naming the action, such as a panel's Back command, "uisound"
    /// for paging, or a single space for a plain click.
    /// </summary>
    public event OnBtnClicked onBtnClicked;

    /// <summary>
    /// Text colour for the start button, faded a little on each subMenu call.
    /// </summary>
    protected Color quickGameCol = Color.white;
    protected Rect backRect;
    protected Rect msgRect;

    protected Rect MenuRect;
    protected Rect subMenuRect;
    protected Rect CustomServiceRect;
    protected Rect btn1Rect;
    protected Rect btn2Rect;
    protected Rect btn3Rect;
    protected Rect btn4Rect;
    protected Rect btn5Rect;
    protected Rect btn6Rect;
    protected Rect btn7Rect;
    protected Rect btn8Rect;
    protected Rect btn9Rect;
    protected Rect btn10Rect;
    protected Rect btn11Rect;
    protected Rect btn12Rect;
    protected Rect btnRightRect;
    protected Rect btnLearnRect;


    protected Rect serverRect;
    protected Rect svr1Rect;
    protected Rect svr2Rect;
    protected Rect svr3Rect;

    protected Rect playerRect;
    protected Rect ply1Rect;
    protected Rect ply2Rect;
    protected Rect ply3Rect;
    protected Rect ply4Rect;
    protected Rect ply5Rect;
    protected Rect ply6Rect;
    
    protected GUIStyle plyNameStye = new GUIStyle();
    protected GUIStyle qqtLogoStyle = new GUIStyle();
    protected GUIStyle btbackStyle = new GUIStyle();
    public GUIStyle hplable = new GUIStyle();
    public GUIContent imgtextbt = new GUIContent();
    protected Rect topRect;
    protected Rect flagRect;
    protected Rect roomsRect;
    /// <summary>
    /// Room list rows: index 0 holds Previous, 1..pageSize hold the entries, and pageSize+1 holds
    /// Next.
    /// </summary>
    protected Rect[] rmsRect;
    protected Rect roomInfoRect;
    protected Rect roomMapRect;
    protected Rect rmi1Rect;
    protected Rect rmi2Rect;
    protected Rect rmi3Rect;
    protected Rect rmi4Rect;
    protected Rect rmi5Rect;
    protected Rect rmi6Rect;
    protected Rect myItemsRect;
    protected Rect myi4Rect;

    /// <summary>
    /// Three rows for owned items, so myItems never lists more than three slots.
    /// </summary>
    protected Rect[] myiRect = new Rect[3];
    protected Rect myIInfoRect;
    protected Rect myii1Rect;
    protected Rect myii2Rect;
    protected Rect myii3Rect;
    protected Rect shopRect;
    /// <summary>
    /// Shop rows laid out like rmsRect. The SMS shop uses index 0 for Previous and pageSize+1 for
    /// Next, while the item shop puts Previous at pageSize+1.
    /// </summary>
    protected Rect[] shopRects;
    /// <summary>
    /// Second shop column, to the right of shopRects, holding SMS coin offers; index 6 carries the
    /// item shop's Next button.
    /// </summary>
    protected Rect[] smsRects;
    protected Rect plusRect;
    protected Rect subRect;

    protected Rect itemInfoRect;
    protected Rect itemIconRect;
    protected Rect iti1Rect;
    protected Rect iti2Rect;
    protected Rect iti3Rect;
    protected Rect iti4Rect;
    protected Rect urMoneyRect;
    protected Rect iti5Rect;
    protected Rect iti6Rect;

    protected Rect qqtLogoRect;
    protected Rect followUSRect;

    protected Rect btnShopRect;
    protected Rect btnNoticeRect;
    protected Rect btnPropsRect;
    protected Rect btnTopRect;
    protected Vector2 scBarPosition = Vector2.zero;
    protected Rect scPosition;
    protected Rect scViewPosition;
    protected Rect mNoticeRect;
    protected Rect mNoticeContentRect;
    protected Rect mNoticeCloseRect;
    protected Rect verRect;

    protected Rect mSecPromptRect;
    protected Rect mSecPromptContentRect;
    protected Rect mSecPromptCloseRect;
    /// <summary>
    /// Style of the large start button, built in the constructor from the ui/startup texture.
    /// </summary>
    public GUIStyle mQEnterStyle;
	/// <summary>
	/// Field initializers run before this body, so pageSize is already 5 here and each row array
	/// gets 8 entries: Previous, five entries, Next and one more row. Textures are loaded by path
	/// with Resources.Load, and the "as Texture2D" cast leaves a null background when a resource is
	/// missing or is not a texture.
	/// </summary>
	public SubMenu()
    {
        rmsRect = new Rect[pageSize + 3];
        shopRects = new Rect[pageSize + 3];
        smsRects = new Rect[pageSize + 3];

        plyNameStye.normal.textColor = Color.white;
        plyNameStye.alignment = TextAnchor.MiddleLeft;

        // Hover and active reuse the normal texture so the logo button looks the same when pointed
        // at or pressed.
        qqtLogoStyle.normal.background = Resources.Load("ui/logo_qqt") as Texture2D;
        qqtLogoStyle.hover.background = qqtLogoStyle.normal.background;
        qqtLogoStyle.active.background = qqtLogoStyle.normal.background;

        btbackStyle.normal.background = Resources.Load("ui/bottonbk") as Texture2D;
        btbackStyle.hover.background = btbackStyle.normal.background;
        // Only the pressed state uses a different texture, which gives click feedback on shop rows
        // drawn with this style.
        btbackStyle.active.background = Resources.Load("ui/bottonbkh") as Texture2D;
        btbackStyle.normal.textColor = new Color(1,1,1, 1);
        btbackStyle.fontSize = 20;
        btbackStyle.alignment = TextAnchor.MiddleLeft;
        // Icon shown beside SMS coin offers in the shop and in the purchase prompt for an SMS
        // offer.
        moneyicon = Resources.Load("ui/ActionBar4") as Texture2D;
        mQEnterStyle = new GUIStyle();
        mQEnterStyle.alignment = TextAnchor.MiddleCenter;
        mQEnterStyle.fontSize = 24;
        mQEnterStyle.normal.textColor =Color.white;                
        mQEnterStyle.normal.background = Resources.Load("ui/startup") as Texture2D;
        mQEnterStyle.active = mQEnterStyle.normal;
    }
    /// <summary>
    /// Runs after the base class has set rect. Most rectangles are placed relative to one computed
    /// earlier in this method, so the statements must keep this order; moving one above its
    /// reference would place it from that rect's default or previous value. Sizes mix fractions of
    /// a parent with fixed amounts multiplied by DataMgr.uiSclX/uiSclY, and several offsets use
    /// Screen.width/height directly, so the layout reflects the screen size at the moment this
    /// runs.
    /// </summary>
    public override void setLayout( float x, float y, float w, float h, GUIAlign a )
    {
        base.setLayout( x, y, w, h, a );

        backRect = rector( 0, 0, rect.width * 0.9f, rect.height * 0.9f, GUIAlign.Center, this );
        msgRect = rector( 0, 2, Screen.width, 30, GUIAlign.Top, this );

        // subMenuRect is centred, 30% wide and 60% tall. It anchors the start buttons, the server
        // and player columns, the notice, the item detail area and the purchase prompt.
        subMenuRect = rector( 0, 0, rect.width * 0.3f, rect.height * 0.60f, GUIAlign.Center, this );
        btn1Rect = rector( 0, 10 * DataMgr.uiSclY, subMenuRect.width * 0.7f, subMenuRect.height * 0.17f, GUIAlign.Top, subMenuRect );
        // Each chained button copies btn1Rect's size and is placed from the one before it;
        // btn3Rect uses a 100-unit scaled gap instead of 10.
        btn2Rect = rector( 0, 10 * DataMgr.uiSclY, btn1Rect.width, btn1Rect.height, btn1Rect, GUIAlign.Top, GUIAlign.Bottom );
        btn3Rect = rector( 0, 100 * DataMgr.uiSclY, btn1Rect.width, btn1Rect.height, btn2Rect, GUIAlign.Top, GUIAlign.Bottom );
        btnLearnRect = rector(0, 10 * DataMgr.uiSclY, btn1Rect.width, btn1Rect.height,btn3Rect, GUIAlign.Top, GUIAlign.Bottom);
        // btn4Rect sits low on the left and holds Back or Quit on the start, room list and shop
        // panels; btn5Rect and the btn6..btn10 stack take their size from it.
        btn4Rect = rector(-Screen.width * 0.39f, Screen.height / 2 + Screen.height * 0.16f, subMenuRect.width * 0.5f, subMenuRect.height * 0.12f, GUIAlign.Top, subMenuRect);
        
        CustomServiceRect = rector(-Screen.width * 0.39f, -Screen.height * 0.16f, subMenuRect.width * 0.5f, subMenuRect.height * 0.12f, GUIAlign.Top, subMenuRect);
        btnRightRect = rector(Screen.width * 0.39f, Screen.height / 2 + Screen.height * 0.16f, btn4Rect.width, btn4Rect.height, GUIAlign.Top, subMenuRect);
        btnNoticeRect = rector(Screen.width * 0.1f - subMenuRect.width * 0.5f, -Screen.height * 0.18f, subMenuRect.width * 0.5f, subMenuRect.height * 0.12f, GUIAlign.Top, subMenuRect);
        btnPropsRect = rector(btnNoticeRect.width * 1, - btnNoticeRect.height, btnNoticeRect.width, btnNoticeRect.height, btnNoticeRect, GUIAlign.Top, GUIAlign.Bottom);
        btnShopRect = rector(btnNoticeRect.width * 1, -btnNoticeRect.height, btnNoticeRect.width, btnNoticeRect.height, btnPropsRect, GUIAlign.Top, GUIAlign.Bottom);
        btnTopRect = rector(btnNoticeRect.width * 1, -btnNoticeRect.height, btnNoticeRect.width, btnNoticeRect.height, btnShopRect, GUIAlign.Top, GUIAlign.Bottom);
        btn5Rect = rector(btn4Rect.width, -btn4Rect.height, btn4Rect.width, btn4Rect.height, btn4Rect, GUIAlign.Top, GUIAlign.Bottom);
        // btn6 through btn10 are each placed from the previous button with offsets of minus one
        // button width and minus one button height.
        btn6Rect = rector(-btn4Rect.width, -btn4Rect.height, btn4Rect.width, btn4Rect.height, btnRightRect, GUIAlign.Top, GUIAlign.Bottom);
        btn7Rect = rector(-btn4Rect.width, -btn4Rect.height, btn4Rect.width, btn4Rect.height, btn6Rect, GUIAlign.Top, GUIAlign.Bottom);
        btn8Rect = rector(-btn4Rect.width, -btn4Rect.height, btn4Rect.width, btn4Rect.height, btn7Rect, GUIAlign.Top, GUIAlign.Bottom);
        btn9Rect = rector(-btn4Rect.width, -btn4Rect.height, btn4Rect.width, btn4Rect.height, btn8Rect, GUIAlign.Top, GUIAlign.Bottom);
        btn10Rect = rector(-btn4Rect.width, -btn4Rect.height, btn4Rect.width, btn4Rect.height, btn9Rect, GUIAlign.Top, GUIAlign.Bottom);
        btn11Rect = rector(btn6Rect.width, -btn6Rect.height, btn6Rect.width, btn6Rect.height, btn10Rect, GUIAlign.Top, GUIAlign.Bottom);
        btn12Rect = rector(btn6Rect.width, -btn6Rect.height, btn6Rect.width, btn6Rect.height, btn11Rect, GUIAlign.Top, GUIAlign.Bottom);

        serverRect = rector( -10 * DataMgr.uiSclX, 0, subMenuRect.width, subMenuRect.height, subMenuRect, GUIAlign.Right, GUIAlign.Left );
        playerRect = rector( 10 * DataMgr.uiSclX, 0, subMenuRect.width, subMenuRect.height, subMenuRect, GUIAlign.Left, GUIAlign.Right);

        svr1Rect = rector( Screen.width * 0.1f, 10 * DataMgr.uiSclY, serverRect.width * 0.8f, serverRect.height * 0.12f, GUIAlign.Top, serverRect );
        svr2Rect = rector( Screen.width * 0.3f, 20 * DataMgr.uiSclY, svr1Rect.width, svr1Rect.height, GUIAlign.Top, subMenuRect );
        svr3Rect = rector( 0, 30 * DataMgr.uiSclY, svr1Rect.width, svr1Rect.height, svr2Rect, GUIAlign.Top, GUIAlign.Bottom );
       
        ply1Rect = rector(Screen.width * 0.15f - Screen.width / 2, 10, playerRect.width * 0.8f, playerRect.height * 0.12f, GUIAlign.Top, playerRect);
        ply2Rect = rector(0, 10 * DataMgr.uiSclY, ply1Rect.width, ply1Rect.height, ply1Rect, GUIAlign.Top, GUIAlign.Bottom);
        ply3Rect = rector(0, 10 * DataMgr.uiSclY, ply1Rect.width, ply1Rect.height, ply2Rect, GUIAlign.Top, GUIAlign.Bottom);
        ply4Rect = rector(0, 10 * DataMgr.uiSclY, ply1Rect.width, ply1Rect.height, ply3Rect, GUIAlign.Top, GUIAlign.Bottom);
        ply5Rect = rector(0, 30 * DataMgr.uiSclY, ply1Rect.width, ply1Rect.height, ply4Rect, GUIAlign.Top, GUIAlign.Bottom);
        ply6Rect = rector(0, 60 * DataMgr.uiSclY, ply1Rect.width, ply1Rect.height, ply5Rect, GUIAlign.Top, GUIAlign.Bottom);
        
        flagRect = rector(1 * DataMgr.uiSclX, 0, ply1Rect.width, ply1Rect.height, ply1Rect, GUIAlign.Left, GUIAlign.Right);

        // Copy of ply4Rect narrowed to a square of its own height, with followUSRect placed to its
        // right. Rect is a struct, so ply4Rect itself is unchanged.
        qqtLogoRect = ply4Rect;
        qqtLogoRect.width = qqtLogoRect.height;
        followUSRect = rector(2 * DataMgr.uiSclX, 0, playerRect.width, qqtLogoRect.height, qqtLogoRect, GUIAlign.Left, GUIAlign.Right);

        topRect = rector(-3 * DataMgr.uiSclX, 0, ply1Rect.width * 0.4f, ply1Rect.height, GUIAlign.Right, this);
        // Only topRect's y is replaced, lining it up with the second player row.
        topRect.y = ply2Rect.y;

        roomsRect = rector( 0, 0, rect.width * 0.3f, rect.height * 0.80f, GUIAlign.Center, this );
        roomInfoRect = rector(10 * DataMgr.uiSclX, 0, roomsRect.width, roomsRect.height, roomsRect, GUIAlign.Left, GUIAlign.Right);        
        roomMapRect = rector(-10 * DataMgr.uiSclX, 0, 256 * DataMgr.uiSclX, 256 * DataMgr.uiSclY, roomsRect, GUIAlign.Right, GUIAlign.Left);

        // Rows 1 and 6 use a 20-unit scaled gap instead of 10, which sets the paging buttons apart
        // from the five entries.
        rmsRect[0] = rector(0, 10 * DataMgr.uiSclY, roomsRect.width * 0.8f, roomsRect.height * 0.1f, GUIAlign.Top, roomsRect);
        rmsRect[1] = rector(0, 20 * DataMgr.uiSclY, rmsRect[0].width, rmsRect[0].height, rmsRect[0], GUIAlign.Top, GUIAlign.Bottom);
        rmsRect[2] = rector(0, 10 * DataMgr.uiSclY, rmsRect[0].width, rmsRect[0].height, rmsRect[1], GUIAlign.Top, GUIAlign.Bottom);
        rmsRect[3] = rector(0, 10 * DataMgr.uiSclY, rmsRect[0].width, rmsRect[0].height, rmsRect[2], GUIAlign.Top, GUIAlign.Bottom);
        rmsRect[4] = rector(0, 10 * DataMgr.uiSclY, rmsRect[0].width, rmsRect[0].height, rmsRect[3], GUIAlign.Top, GUIAlign.Bottom);
        rmsRect[5] = rector(0, 10 * DataMgr.uiSclY, rmsRect[0].width, rmsRect[0].height, rmsRect[4], GUIAlign.Top, GUIAlign.Bottom);
        rmsRect[6] = rector(0, 20 * DataMgr.uiSclY, rmsRect[0].width, rmsRect[0].height, rmsRect[5], GUIAlign.Top, GUIAlign.Bottom);
        rmsRect[7] = rector(0, 10 * DataMgr.uiSclY, rmsRect[0].width, rmsRect[0].height, rmsRect[6], GUIAlign.Top, GUIAlign.Bottom);

        rmi1Rect = rector(0, 10 * DataMgr.uiSclY, roomInfoRect.width * 0.8f, roomInfoRect.height * 0.1f, GUIAlign.Top, roomInfoRect);
        rmi2Rect = rector(0, 10 * DataMgr.uiSclY, rmi1Rect.width, rmi1Rect.height, rmi1Rect, GUIAlign.Top, GUIAlign.Bottom);
        // Spans the full width of roomInfoRect, and rows 3 to 5 are aligned by their left edges
        // rather than centred.
        rmi3Rect = rector(0, 10 * DataMgr.uiSclY, roomInfoRect.width, rmi1Rect.height, rmi2Rect, GUIAlign.LeftTop, GUIAlign.LeftBottom);
        rmi4Rect = rector(0, 10 * DataMgr.uiSclY, rmi1Rect.width, rmi1Rect.height, rmi3Rect, GUIAlign.LeftTop, GUIAlign.LeftBottom);
        rmi5Rect = rector(0, 10 * DataMgr.uiSclY, rmi1Rect.width, rmi1Rect.height, rmi4Rect, GUIAlign.LeftTop, GUIAlign.LeftBottom);
        rmi6Rect = rector(0, -10 * DataMgr.uiSclY, rmi1Rect.width, rmi1Rect.height, GUIAlign.Bottom, roomInfoRect);
               
        myItemsRect = rector(0, 0, rect.width * 0.3f, rect.height * 0.60f, GUIAlign.Center, this);
        myIInfoRect = rector(10, 0, myItemsRect.width, myItemsRect.height, myItemsRect, GUIAlign.Left, GUIAlign.Right);
        myiRect[0] = rector(0, 10 * DataMgr.uiSclY, myItemsRect.width * 0.45f, myItemsRect.height * 0.1f, GUIAlign.Top, myItemsRect);
        myiRect[1] = rector(0, 10 * DataMgr.uiSclY, myiRect[0].width, myiRect[0].height, myiRect[0], GUIAlign.Top, GUIAlign.Bottom);
        myiRect[2] = rector(0, 10 * DataMgr.uiSclY, myiRect[0].width, myiRect[0].height, myiRect[1], GUIAlign.Top, GUIAlign.Bottom);
        myi4Rect = rector(0, -10 * DataMgr.uiSclY, myiRect[0].width, myiRect[0].height, GUIAlign.Bottom, myItemsRect);
        myii1Rect = rector(0, 10 * DataMgr.uiSclY, myIInfoRect.width * 0.9f, myIInfoRect.height * 0.1f, GUIAlign.Top, myIInfoRect);
        myii2Rect = rector(0, 10 * DataMgr.uiSclY, myii1Rect.width, myii1Rect.height, myii1Rect, GUIAlign.Top, GUIAlign.Bottom);
        myii3Rect = rector(0, 10 * DataMgr.uiSclY, myii1Rect.width, myii1Rect.height * 3, myii2Rect, GUIAlign.Top, GUIAlign.Bottom);

        shopRect = rector(Screen.width * 0.15f, 0, rect.width * 0.3f, rect.height * 0.80f, GUIAlign.Left, this);
        itemInfoRect = rector(5, 0, subMenuRect.width * 1.4f, subMenuRect.height, GUIAlign.Center, subMenuRect);
        itemIconRect = rector(itemInfoRect.width * 0.5f, itemInfoRect.height * 0.2f, 128 * DataMgr.uiSclX, 128 * DataMgr.uiSclY, itemInfoRect, GUIAlign.RightTop, GUIAlign.Top);

        shopRects[0] = rector( 20, 10 * DataMgr.uiSclY, shopRect.width * 0.8f, shopRect.height * 0.1f, GUIAlign.Top, shopRect );
        // Entry rows 1..5 are 1.2 times wider and 1.4 times taller than row 0 with only a 1-unit
        // gap; rows 6 and 7 return to row 0's size.
        shopRects[1] = rector( 0, 1 * DataMgr.uiSclY, shopRects[0].width * 1.2f, shopRects[0].height * 1.4f, shopRects[0], GUIAlign.Top, GUIAlign.Bottom );
        shopRects[2] = rector( 0, 1 * DataMgr.uiSclY, shopRects[1].width, shopRects[1].height, shopRects[1], GUIAlign.Top, GUIAlign.Bottom );
        shopRects[3] = rector(0, 1 * DataMgr.uiSclY, shopRects[1].width, shopRects[1].height, shopRects[2], GUIAlign.Top, GUIAlign.Bottom);
        shopRects[4] = rector( 0, 1 * DataMgr.uiSclY, shopRects[1].width, shopRects[1].height, shopRects[3], GUIAlign.Top, GUIAlign.Bottom );
        shopRects[5] = rector( 0, 1 * DataMgr.uiSclY, shopRects[1].width, shopRects[1].height, shopRects[4], GUIAlign.Top, GUIAlign.Bottom );
        shopRects[6] = rector( 0, 20 * DataMgr.uiSclY, shopRects[0].width, shopRects[0].height, shopRects[5], GUIAlign.Top, GUIAlign.Bottom );
        shopRects[7] = rector( 0, 20 * DataMgr.uiSclY, shopRects[0].width, shopRects[0].height, shopRects[6], GUIAlign.Top, GUIAlign.Bottom );

        // Offset by shopRect.width plus 20 from the same anchor, which puts the SMS column beside
        // the item column. Its entry rows copy shopRects[1]'s size so both columns line up.
        smsRects[0] = rector(20 + shopRect.width, 10 * DataMgr.uiSclY, shopRect.width * 0.8f, shopRect.height * 0.1f, GUIAlign.Top, shopRect);
        smsRects[1] = rector(0, 1 * DataMgr.uiSclY, shopRects[1].width, shopRects[1].height, smsRects[0], GUIAlign.Top, GUIAlign.Bottom);
        smsRects[2] = rector(0, 1 * DataMgr.uiSclY, shopRects[1].width, shopRects[1].height, smsRects[1], GUIAlign.Top, GUIAlign.Bottom);
        smsRects[3] = rector(0, 1 * DataMgr.uiSclY, shopRects[1].width, shopRects[1].height, smsRects[2], GUIAlign.Top, GUIAlign.Bottom);
        smsRects[4] = rector(0, 1 * DataMgr.uiSclY, shopRects[1].width, shopRects[1].height, smsRects[3], GUIAlign.Top, GUIAlign.Bottom);
        smsRects[5] = rector(0, 1 * DataMgr.uiSclY, shopRects[1].width, shopRects[1].height, smsRects[4], GUIAlign.Top, GUIAlign.Bottom);
        smsRects[6] = rector(0, 20 * DataMgr.uiSclY, shopRects[0].width, shopRects[0].height, smsRects[5], GUIAlign.Top, GUIAlign.Bottom);
        smsRects[7] = rector(0, 20 * DataMgr.uiSclY, shopRects[0].width, shopRects[0].height, smsRects[6], GUIAlign.Top, GUIAlign.Bottom);

        // Balance label placed from smsRects[0], one row width plus a scaled gap to the side.
        urMoneyRect = rector(shopRects[0].width + 40 * DataMgr.uiSclY, 20 * DataMgr.uiSclY, shopRects[0].width, shopRects[0].height, smsRects[0], GUIAlign.Top, GUIAlign.Bottom);
        
        // The iti rows stack down inside itemInfoRect and are shared by the SMS shop and the
        // purchase prompt. iti5 is three rows tall for wrapped text, and iti6 holds the Buy
        // button.
        iti1Rect = rector( 0, 50 * DataMgr.uiSclY, itemInfoRect.width, itemInfoRect.height * 0.08f, GUIAlign.Top, itemInfoRect );
        iti2Rect = rector( 0, 10 * DataMgr.uiSclY, iti1Rect.width, iti1Rect.height, iti1Rect, GUIAlign.Top, GUIAlign.Bottom );
        iti3Rect = rector( 0, 10 * DataMgr.uiSclY, iti1Rect.width, iti1Rect.height, iti2Rect, GUIAlign.Top, GUIAlign.Bottom );
        iti4Rect = rector(0, 10 * DataMgr.uiSclY, iti1Rect.width, iti1Rect.height, iti3Rect, GUIAlign.Top, GUIAlign.Bottom);
        iti5Rect = rector(0, 10 * DataMgr.uiSclY, iti1Rect.width, iti1Rect.height *3, iti4Rect, GUIAlign.Top, GUIAlign.Bottom);
             
        iti6Rect = rector( 0, 10 * DataMgr.uiSclY, iti1Rect.width * 0.5f, iti1Rect.height * 1.5f, iti5Rect, GUIAlign.LeftTop, GUIAlign.Bottom );

        mNoticeRect = rector(-Screen.width * 0.25f, 20, subMenuRect.width * 1.5f, subMenuRect.height * 0.8f, GUIAlign.Top, subMenuRect);
        mNoticeContentRect = rector(6, 15, mNoticeRect.width * 0.97f, mNoticeRect.height * 0.85f, GUIAlign.LeftTop, mNoticeRect);
        mNoticeCloseRect = rector(-5, 5, 128 * DataMgr.uiSclX, 32 * DataMgr.uiSclY, GUIAlign.RightTop, mNoticeRect);
        mSecPromptRect = rector(0, 0, subMenuRect.width * 1.5f, subMenuRect.height,GUIAlign.Center, subMenuRect);
        // Takes its size from mNoticeRect but is anchored inside mSecPromptRect.
        mSecPromptContentRect = rector(6, 15, mNoticeRect.width, mNoticeRect.height * 0.9f, GUIAlign.LeftTop, mSecPromptRect);
        mSecPromptCloseRect = rector(-5, 5, 128 * DataMgr.uiSclX, 32 * DataMgr.uiSclY, GUIAlign.RightTop, mSecPromptRect);

        verRect = rector(Screen.width * 0.5f, 0, 300 * DataMgr.uiSclX, 60 * DataMgr.uiSclY, GUIAlign.Top, this);
    }

    /// <summary>
    /// Called once per GUI pass. It records this instance in i before the visibility check, draws
    /// the message line, then dispatches on mode. Only one panel draws per call, so a mode change
    /// made by a click shows on the next call.
    /// </summary>
    public void onGUI( GUISkin skin )
    {        
        i = this;
        if ( !visible )
            return;

        if( msg.Length > 0 )
        {
            // The skin is shared with other drawing code, so its label alignment and colour are
            // saved and put back around the red message.
            TextAnchor la = skin.label.alignment;
            Color lc = skin.label.normal.textColor;

            skin.label.alignment = TextAnchor.MiddleCenter;
            skin.label.normal.textColor = Color.red;
            GUI.Label( msgRect, msg, skin.label );

            skin.label.alignment = la;
            skin.label.normal.textColor = lc;
        }

        switch( mode )
        {
            // The start panel also calls serverInfo, whose body is empty, and playerInfo.
            case 0:
                subMenu( skin );
                serverInfo( skin );
                playerInfo( skin );
                break;
            case 1:
                roomsList( skin );
                roomInfo( skin );
                break;
            // Mode 2 draws nothing, so only the message line, if any, appears.
            case 2://Talent
                break;                
            case 3://Shop
                shop( skin );
                break;
            case 5://SMSShop
                iSmsShop(skin);
                break;
            case 6://Sec
                SecPrompt(skin);
                break; 
        }
    }

    /// <summary>
    /// The logo and the text beside it raise the same command, so either click has the same effect.
    /// </summary>
    private void platformInfo( GUISkin skin )
    {        
        if ( GUI.Button( qqtLogoRect, string.Empty,qqtLogoStyle ) )
        {
            onBtnClicked("SubMenu_QQWeiboFollow");
        }

        if ( GUI.Button( followUSRect, lan.str("WBFollowMe"), skin.label ) )
        {
            onBtnClicked("SubMenu_QQWeiboFollow");
        } 
    }
    private void noticeInfo(GUISkin skin)
    {
        // The notice body comes from MenuUI.i.getGameServer().noticemsg.
        GUI.Box(mNoticeRect, lan.str("Notice"), skin.box);

        if (GUI.Button(mNoticeCloseRect, " X ", skin.button))
        {
            // shownotice is cleared only when a handler is attached, so without one the close
            // button has no effect.
            if (onBtnClicked != null)
            {
                onBtnClicked(" ");
                MenuUI.i.getGameServer().shownotice = false;
            }
        }
        // hplable is public and shared; word wrap is switched on only for this label and off again
        // after it, while the font size and colour stay changed.
        hplable.wordWrap = true;
        hplable.fontSize = 18;
        hplable.normal.textColor = new Color(1,1,1,1);

        GUI.Label(mNoticeContentRect, MenuUI.i.getGameServer().noticemsg, hplable);
        hplable.wordWrap = false;
    }
    /// <summary>
    /// SMS shop panel (mode 5). The paging and Back buttons are handled first and their command is
    /// sent before the list is drawn, so a page change already shows in this same pass. At most one
    /// command goes out per call; if several buttons reported a click, the last assignment wins.
    /// </summary>
    private void iSmsShop(GUISkin skin)
    {
        string command = string.Empty;

        // pageIndex > 0 is checked first, and && short-circuits GUI.Button, so Previous is not
        // drawn at all on the first page.
        if (pageIndex > 0 && GUI.Button(shopRects[0], lan.str("Previous"), skin.button))
        {
            pageIndex--;
            pageIndex = Mathf.Max(0, pageIndex);
            // Moving to a page preselects its first offer; going back to page 1 with pageSize 5
            // selects index 5.
            iSmsSelected = pageSize * pageIndex;
            command = "uisound";
        }
        // Next appears only while entries remain past this page. With 12 offers, page 0 (5 < 12)
        // and page 1 (10 < 12) show it, but page 2 (15 < 12 is false) does not and lists only
        // indices 10 and 11.
        if (pageIndex * pageSize + pageSize < smsitems.Count && GUI.Button(shopRects[pageSize + 1], lan.str("Next"), skin.button))
        {
            pageIndex++;
            iSmsSelected = pageSize * pageIndex;
            command = "uisound";
        }

        /* 返回按钮 ----*/
        if (GUI.Button(btn4Rect, lan.str("Back"), skin.button))
        {
            command = "SmsShop_Back";
        }
        /* 返回按钮 ----*/

        if (command.Length > 0 && onBtnClicked != null)
        {
            onBtnClicked(command);
        }
        // With no offers the panel shows only its paging and Back buttons.
        if (smsitems.Count <= 0)
        {
            return;
        }

        Color bc = skin.button.normal.textColor;
        int index = 0;

        // i counts rows on the page, while index is the position in smsitems; the loop stops early
        // on a short last page.
        for (int i = 0; i < pageSize; i++)
        {
            index = pageSize * pageIndex + i;
            if (index >= smsitems.Count)
            {
                break;
            }

            SmsItem item = smsitems[index] as SmsItem;

            // Each entry uses this translucent green text, and the colour saved in bc is put back
            // at the end.
            skin.button.normal.textColor = new Color(0, 1, 0, 0.3f);
                /* 按钮区域 ---*/
            if (GUI.Button(shopRects[i + 1], item.id.ToString()  + lan.str("GoldCoin"), skin.button))
            {
                iSmsSelected = index;
            }
            /* 按钮区域 ---*/
        }


        // Guards against a stale selection, such as -1 or an index left from a longer list.
        if (iSmsSelected < 0 || iSmsSelected >= smsitems.Count)
        {
            return;
        }

        SmsItem info = smsitems[iSmsSelected] as SmsItem;

        /* 区域 ----*/
        GUI.Label(iti1Rect, info.id.ToString() + lan.str("GoldCoin"), skin.label);
        GUI.Label(iti2Rect, " X 1", skin.label);
        GUI.Label(iti3Rect, lan.str("CanBuyGameCoin") + info.money.ToString() + lan.str("GoldCoin"), skin.label);
        // Alignment and word wrap change only for the price label and are restored so later labels
        // drawn with the skin are unaffected.
        TextAnchor lo = skin.label.alignment;
        skin.label.alignment = TextAnchor.UpperLeft;
        skin.label.wordWrap = true;
        GUI.Label(iti4Rect,info.rmb.ToString() + lan.str("RmbUnit"), skin.label);
        skin.label.wordWrap = false;
        skin.label.alignment = lo;
        /* 区域 ----*/

        skin.button.normal.textColor = new Color(1, 1, 1, 0.5f); 
        if (GUI.Button(iti6Rect, lan.str("Buy"), skin.button))
        {
            if (onBtnClicked != null)
            {
                // Only the command name is passed; the handler must read iSmsSelected and smsitems
                // to know which offer to buy.
                onBtnClicked("Shop_MoneySmSBuy");
            }
        }

        skin.button.normal.textColor = bc;
    }
    /// <summary>
    /// Icon for SMS coin offers, loaded in the constructor.
    /// </summary>
    public Texture2D moneyicon;
    /// <summary>
    /// Item shop panel (mode 3). It handles paging and Back first, then lists items in shopRects.
    /// When MenuUI.i.isTno is 1 it also lists the SMS offers for the same page in smsRects.
    /// Choosing an entry does not buy it: it records the choice and sets mode to 6, so SecPrompt
    /// draws the confirmation on the next pass.
    /// </summary>
    private void shop( GUISkin skin )
    {
        string command = string.Empty;

        // Here Previous uses shopRects[pageSize + 1] and Next uses smsRects[6], and paging leaves
        // selected unchanged.
        if ( pageIndex > 0 && GUI.Button(shopRects[pageSize+1], lan.str("Previous"), skin.button) )
        {
            pageIndex--;
            pageIndex = Mathf.Max( 0, pageIndex );
            command = "uisound";
        }
        // Paging is bounded by items.Count alone. The SMS column uses the same pageIndex and shows
        // fewer offers, or none, once it runs out.
        if ( pageIndex * pageSize + pageSize < items.Count && GUI.Button(smsRects[6], lan.str("Next"), skin.button) )
        {
            pageIndex++;
            command = "uisound";
        }
               
        /* 返回按钮 ----*/
        if( GUI.Button( btn4Rect, lan.str("Back"), skin.button ) )
        {
            command = "Shop_Back";
        }
        /* 返回按钮 ----*/

        if ( command.Length > 0 && onBtnClicked != null )
        {
            onBtnClicked( command );
        }

        if ( items.Count <= 0 )
        {
            return;
        }

        Color bc = skin.button.normal.textColor;
        int index = 0;

        for ( int i = 0; i < pageSize; i++ )
        {
            index = pageSize * pageIndex + i;
            if ( index >= items.Count )
            {
                break;
            }
            Item item = items[index] as Item;

            // Sets skin.button's text colour by price: green when the item costs at most money,
            // red otherwise.
            if (item.money <= money)
            {
                skin.button.normal.textColor = new Color(0, 1, 0, 1);
            }
            else
            {
                skin.button.normal.textColor = new Color(1, 0, 0, 1);
            }

            // The name and icon come from DataMgr.prop by the item's template id. imgtextbt is one
            // shared GUIContent, refilled for each row just before it is drawn.
            PropData txt = DataMgr.prop(item.tmpl);
            imgtextbt.text = txt.localName;
            imgtextbt.image = txt.icon2;

            /* 按钮区域 ---*/
            if (GUI.Button(shopRects[i + 1],imgtextbt, btbackStyle))
            {
                if (onBtnClicked != null)
                {                   
                    // A single space is sent as the command, telling the handler of a click
                    // without naming an action.
                    onBtnClicked(" ");
                }

                // Choosing an item clears iSmsSelected, so SecPrompt shows only the item details.
                selected = index;
                iSmsSelected = -1;
                mode = 6;
            }
            /* 按钮区域 ---*/
        }
      
        for (int i = 0; i < pageSize; i++)
        {//--------短信购买框
            // This check sits inside the loop, so when isTno is not 1 the loop exits on its first
            // pass and no SMS offers are drawn.
            if (MenuUI.i.isTno != 1)
                break;
            index = pageSize * pageIndex + i;
            if (index >= smsitems.Count)
            {
                break;
            }

            SmsItem item = smsitems[index] as SmsItem;

            imgtextbt.text = item.money.ToString() + lan.str("GoldCoin");
            imgtextbt.image = moneyicon;
            /* 按钮区域 ---*/
            if (GUI.Button(smsRects[i + 1], imgtextbt, btbackStyle))
            {
                if (onBtnClicked != null)
                {
                    onBtnClicked(" ");           
                }
                // Mirrors the item case: the offer becomes the choice and selected is set to -1.
                iSmsSelected = index;
                selected = -1;
                mode = 6;
            }
            /* 按钮区域 ---*/
        }
        // Shows the current money value between two localized strings.
        GUI.Label(urMoneyRect, lan.str("Your Found:") + money + lan.str("GoldCoin"), skin.label); //金额显示         
        skin.button.normal.textColor = bc;
    }
    /// <summary>
    /// Purchase confirmation (mode 6). It shows details for whichever of selected and iSmsSelected
    /// is in range; since the shop sets the other to -1, normally only one block draws. Buy raises
    /// a command for outside code, and the close button returns to the shop.
    /// </summary>
    private void SecPrompt(GUISkin skin)
    {
        GUI.Box(mSecPromptRect, lan.str("Buy"), skin.box);
        if (GUI.Button(mSecPromptCloseRect, " X ", skin.button))
        {
            if (onBtnClicked != null)
            {
                onBtnClicked(" ");
                // The mode returns to 3 only when a handler is attached.
                mode = 3;
            }
        }
        if (selected >= 0 && selected < items.Count)
        {
            Item info = items[selected] as Item;
            PropData ss = DataMgr.prop(info.tmpl);
            GUI.Label(iti1Rect, ss.localName, skin.label);
            // Items with a count show "X n"; otherwise info.day is shown through
            // Utility.timeToString.
            if (info.num > 0)
            {
                GUI.Label(iti2Rect, "X " + info.num.ToString(), skin.label);
            }
            else
            {
                GUI.Label(iti2Rect, Utility.timeToString(info.day), skin.label);
            }
            GUI.Label(iti3Rect, lan.str("GoldCoin") + info.money.ToString(), skin.label);
            GUI.Label(iti4Rect, lan.str("Your Found:") + money + lan.str("GoldCoin"), skin.label);

            TextAnchor lo = skin.label.alignment;
            skin.label.alignment = TextAnchor.UpperLeft;
            skin.label.wordWrap = true;
            GUI.Label(iti5Rect, ss.localDesc, skin.label);
            skin.label.wordWrap = false;
            skin.label.alignment = lo;

            if (GUI.Button(iti6Rect, lan.str("Buy"), skin.button))
            {
                if (onBtnClicked != null)
                {
                    // Only the command name is passed; the handler reads selected and items to
                    // know what to buy.
                    onBtnClicked("Shop_MoneyBuy");
                }
            }
            GUI.DrawTexture(itemIconRect, ss.icon1);
        }
        if (iSmsSelected >= 0 && iSmsSelected < smsitems.Count)
        {
            SmsItem info = smsitems[iSmsSelected] as SmsItem;
            GUI.Label(iti1Rect, info.id.ToString() + lan.str("GoldCoin"), skin.label);
            GUI.Label(iti2Rect," X 1", skin.label);
            GUI.Label(iti3Rect, lan.str("CanBuyGameCoin") + info.money.ToString() + lan.str("GoldCoin"),skin.label);            
            GUI.Label(iti4Rect,info.rmb.ToString() + lan.str("RmbUnit"),skin.label);
            

            TextAnchor lo = skin.label.alignment;
            skin.label.alignment = TextAnchor.UpperLeft;
            skin.label.wordWrap = true;
            // The offer's text from info.msg is wrapped and top-left aligned in the three-row
            // iti5Rect.
            GUI.Label(iti5Rect, info.msg, skin.label);
            skin.label.wordWrap = false;
            skin.label.alignment = lo;

            if (GUI.Button(iti6Rect, lan.str("Buy"), skin.button))
            {
                if (onBtnClicked != null)
                {
                    onBtnClicked("Shop_MoneySmSBuy");
                }
            }
            GUI.DrawTexture(itemIconRect, moneyicon);
        }
    }
    /// <summary>
    /// Inventory panel. Back raises a command, and an empty list offers a Go Shopping button
    /// instead. Otherwise up to three slots are listed, and the chosen one shows its name, count,
    /// description, icon and an Abandon button.
    /// </summary>
    private void myItems( GUISkin skin )
    {
        if( GUI.Button( btn4Rect, lan.str("Back"), skin.button ) )
        {
            if ( onBtnClicked != null )
            {
                onBtnClicked( "MyItems_Back" );
            }
        }

        if ( slots.Count <= 0 )
        {
            if ( GUI.Button( iti5Rect, lan.str("Go Shopping"), skin.button ) )
            {
                if ( onBtnClicked != null )
                {
                    onBtnClicked( "SubMenu_Shop" );
                }
            }
            return;
        }

        // With 5 slots, only the first 3 get buttons because myiRect holds three rows; there is no
        // paging here.
        int length = Mathf.Min( myiRect.Length, slots.Count );
        for ( int i = 0; i < length; i++ )
        {
            Slot item = slots[i] as Slot;
            PropData p = DataMgr.prop( item.tmpl );

            if ( GUI.Button( myiRect[i], p.localName, skin.button ) )
            {
                selected = i;
            }      
        }

        // selected may still hold an index from another panel, so it is range-checked against
        // slots before use.
        if ( selected < 0 || selected >= slots.Count )
        {
            return;
        }

        Slot info = slots[selected] as Slot;
        PropData pd = DataMgr.prop( info.tmpl );

        GUI.Label( myii1Rect, pd.localName, skin.label );
        GUI.Label( myii2Rect, "X" + info.num, skin.label );

        if ( GUI.Button( iti5Rect, lan.str("Abandon"), skin.button ) )
        {
            if ( onBtnClicked != null )
            {
                onBtnClicked( "MyItems_Abandon" );
            }
        }

        TextAnchor lo = skin.label.alignment;
        skin.label.alignment = TextAnchor.UpperLeft;
        skin.label.wordWrap = true;
        GUI.Label( myii3Rect, pd.localDesc, skin.label );
        skin.label.wordWrap = false;
        skin.label.alignment = lo;

        GUI.DrawTexture( itemIconRect, pd.icon1 );
    }

    /// <summary>
    /// Room list panel (mode 1). Paging and Back send their command before the rows are drawn, and
    /// each row's colour reflects how full the room is. Clicking a row only sets selected, which
    /// roomInfo reads in the same pass.
    /// </summary>
    private void roomsList( GUISkin skin )
    {
        string command = string.Empty;

        if ( pageIndex > 0 && GUI.Button( rmsRect[0], lan.str("Previous"), skin.button ) )
        {
            pageIndex--;
            pageIndex = Mathf.Max( 0, pageIndex );
            // Paging preselects the first room of the new page, so roomInfo has a room to show
            // right after a page change.
            selected = pageSize * pageIndex;
            command = "uisound";
        }
        if ( pageIndex * pageSize + pageSize < rooms.Count && GUI.Button( rmsRect[pageSize + 1], lan.str("Next"), skin.button ) )
        {
            pageIndex++;
            selected = pageSize * pageIndex;
            command = "uisound";
        }

        if( GUI.Button( btn4Rect, lan.str("Back"), skin.button ) )
        {
            command = "RoomList_Back";
        }

        if ( command.Length > 0 && onBtnClicked != null )
        {
            onBtnClicked( command );
        }

        if ( rooms.Count <= 0 )
        {
            return;
        }

        Color bc = skin.button.normal.textColor;
        int index = 0;

        for ( int i = 0; i < pageSize; i++ )
        {
            index = pageSize * pageIndex + i;
            if ( index >= rooms.Count )
            {
                break;
            }
            Room room = rooms[index] as Room;

            // Full rooms are red, rooms at least half full are yellow, and others are green.
            // maxNum / 2 is integer division: with maxNum 5 a room turns yellow at 2 players, and
            // with maxNum 8 it is yellow from 4 to 7.
            if ( room.plyNum >= room.maxNum )
            {
                skin.button.normal.textColor = new Color( 1, 0, 0, 0.3f );
            }
            else if ( room.plyNum >= room.maxNum / 2 )
            {
                skin.button.normal.textColor = new Color( 1, 1, 0, 0.3f );
            }
            else
            {
                skin.button.normal.textColor = new Color( 0, 1, 0, 0.3f );
            }

            if ( GUI.Button( rmsRect[i + 1], lan.str("Room.") + room.id, skin.button ) )
            {
                selected = index;
            }
        }

        skin.button.normal.textColor = bc;
    }

    /// <summary>
    /// Shows the selected room and a Join button; nothing draws when selected is out of range,
    /// which also hides Join.
    /// </summary>
    private void roomInfo( GUISkin skin )
    {
        if ( selected < 0 || selected >= rooms.Count )
        {
            return;
        }

       

        if ( GUI.Button( btnRightRect, lan.str("Join"), skin.button ) )
        {
            // Only the command goes out; the handler reads selected and rooms to know which room
            // to join.
            if ( selected >= 0 && onBtnClicked != null )
            {
                onBtnClicked( "RoomList_Join" );
            }
        }

        Room info = rooms[selected] as Room;

        GUI.Label( rmi1Rect, lan.str("Room NO.")  + info.id, skin.label );
        GUI.Label( rmi2Rect, lan.str("Player : ") + info.plyNum + "/" + info.maxNum, skin.label );
        // A mode value of 2 is labelled Free For All, and every other value Team Death Match.
        GUI.Label( rmi3Rect, lan.str("Mode : ")  + ( info.mode == 2 ? lan.str("Free For All") : lan.str("Team Death Match") ), skin.label );
        // info.map indexes maps directly for both the name key and the preview texture, so it has
        // to be a valid index into maps.
        GUI.Label( rmi4Rect, lan.str("Map : ") +lan.str( maps[info.map].name ), skin.label );

        GUI.DrawTexture( roomMapRect, maps[info.map].icon );
    }
    private void serverInfo( GUISkin skin )
    {
        
    }
    /// <summary>
    /// Only sets the player-name font that lan.strFont picks for the name's text; nothing is drawn
    /// here.
    /// </summary>
    public void playerInfo( GUISkin skin )
    {
        plyNameStye.font = lan.strFont( plyName );
    }

    /// <summary>
    /// Start panel (mode 0). It draws the version plus the start, service and quit buttons, and an
    /// options group shown while getGameServer().showOption is true. The right-hand toggle sends
    /// the same command whether it reads Close or DisplayOptions.
    /// </summary>
    private void subMenu( GUISkin skin )
    {
        // Alpha drops by 0.005 per call from 1. Once it is at or below 0.4 the colour resets to
        // opaque red, so each fade takes about 120 calls, since (1 - 0.4) / 0.005 = 120.
        if ( quickGameCol.a <= 0.4f )
        {
            // Both branches of the conditional give Color.red.
            quickGameCol = quickGameCol.r > 0 ? Color.red : Color.red;
        }
        else
        {
            quickGameCol.a -= 0.005f;
        }

        Color tc = skin.button.normal.textColor;
        // The faded colour is put on skin.button only around the start button draw and restored
        // right after it.
        skin.button.normal.textColor = quickGameCol;

        string command = string.Empty;
        GUI.Label(verRect, ver, skin.label);
        if ( GUI.Button( btnLearnRect, lan.str("BeginPlay"), mQEnterStyle ) )
        {
            command = "SubMenu_QuickGame";
        }
        skin.button.normal.textColor = tc;

        if( GUI.Button( CustomServiceRect, lan.str("CustomService"), skin.button ) )
        {
            command = "Btn_About";
        }

        if( GUI.Button( btn4Rect, lan.str("Quit"), skin.button ) )
        {
            command = "Btn_EXIT";
        }

        if (MenuUI.i.getGameServer().showOption)
        {
            

            if( GUI.Button( btnRightRect, lan.str("Close"), skin.button ) )
            {
                command = "SubMenu_DisplayOptions";
            }

            if ( GUI.Button( btn6Rect,lan.str("Option"), skin.button ) )
            {
                command = "Btn_Setting";
            }

            if ( GUI.Button( btn7Rect, lan.str("Help"), skin.button ) )
            {
                command = "Btn_Help";
            }

            if( GUI.Button( btn8Rect, lan.str("About"), skin.button ) )
            {
                command = "Btn_About";
            }
            // More appears only when isTno is 1 or 3.
            if (MenuUI.i.isTno == 1 || MenuUI.i.isTno == 3)
            {
                if (GUI.Button(btn9Rect, lan.str("More"), skin.button))
                {
                    command = "Btn_More";
                }
            }
        }
        else
        {
            if ( GUI.Button( btnRightRect,lan.str("DisplayOptions"), skin.button ) )
            {
                command = "SubMenu_DisplayOptions";                
            } 
        }

        // Later buttons in this method overwrite command, so if two clicks register in one call,
        // only the last is sent.
        if ( command.Length > 0 && onBtnClicked != null )
        {
            onBtnClicked( command );
        }
    }
    /// <summary>
    /// Signature of onBtnClicked handlers; the string is the command name, e.g. "Shop_Back" or
    /// "uisound".
    /// </summary>
    public delegate void OnBtnClicked( string btnName );
}
