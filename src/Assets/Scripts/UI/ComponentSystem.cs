/*
 * Draws a tank-part shop screen with Unity's immediate-mode GUI, and reacts to clicks and server
 * replies for it. setLayout must run first: it loads the textures, computes every rectangle and
 * creates mTankPosRect. refreshItems then rebuilds mTankComponents from gs.mTankCmpGoods and the
 * player's mCmptAura entries. Each ongui call draws the tank icon, the coin count and one panel
 * chosen by mode: 0 is the part grid, 1 is one part's details with Buy or Use, and 2 is a purchase
 * error message. A quick mouse press and release over a grid item goes through pressitems into
 * mode 1; the Buy and Use buttons call GameServer, and its replies come back through
 * BuyComponentSuccess, BuyComponentError and UseComponentSuccessful.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Goods entry read by refreshItems, which copies its type, level, price and id into a
/// ComponentItem.
/// </summary>
public class TankGoods : TankComponent {
    public int id = -1;//零件ID
    public int price = -1;
    public string icon = string.Empty;
}
public class ComponentSystem : UIElement {
	/// <summary>
	/// Rebuilt by refreshItems; every entry is treated as a ComponentItem when it is drawn or
	/// hit-tested.
	/// </summary>
	public List<ComponentButton> mTankComponents;
    protected Texture2D Tank_Tex;									//坦克
    protected Texture2D gun_tex, engine_tex, radio_tex, underpan_tex;			//各区域真像图
    protected Texture2D Tank_Tex_b, gun_tex_b, engine_tex_b, radio_tex_b, underpan_tex_b;		//各区域模糊图

    protected Texture2D bg_tex, bg_tex_b, right_tex, coin_tex;			//右对勾，左金币，前景色, 后景色
    
    protected Texture hLine_tex, vLine_tex;                                     //物品分割线, 界面分割线

    /// <summary>
    /// BuyComponentError also sets 2, which makes ongui draw the error panel from ShowBuyMessage.
    /// </summary>
    public int mode = 0;												//0 为默认显示坦克零件状态，1 为显示购买或使用状态
    
    protected Vector2 coinSize;											//币的尺寸
    protected Vector2 moneySize;										//币的尺寸
    protected Vector2 iconSize;				//图片的尺寸
    protected Vector2 rightSize;										//右对勾的尺寸
    protected Vector2 buyBtnSize;                                       //购买按钮尺寸
    
    protected Vector2 mCmpSize;                 //坦克零件的尺寸
    
    #region 位置
    
    protected Rect mTankRect, mBuyTank;                                                             //坦克，购买坦克
    protected Rect mFirstInSecondRow, mFirstInFirstRow, mFirstInThirdRow, mFirstInForthRow;     //第一二三四行第一个零件
    protected Rect mPriceRect;
    protected Rect mMyPlyDataCoin;                                          //显示玩家货币
    protected Rect mUserInfo;                                               //显示用户坦克底盘信息
    protected Rect mShowDetailRect;  										//查看坦克零件详细信息的矩形
    protected Rect mCloseDetailRect, mBuyDetailRect, mCmpSysChongZhi;       //退出，买坦克，金币不足，转到充值界面
	protected Rect mPriseRect, mIconRect, mGoodsName, mGoodsIntroduction;
    #endregion
	protected int row = 4;
	protected int column = 3;
    protected float margin_Top = 100f;
    protected float margin_Buttom = 150f;
    protected float margin_Left = 200f;
    protected float margin_Right = 100f;
    protected float padding_Top = 50f;
    protected float padding_Buttom = 50f;
    protected float padding_Left = 50f;
    protected float padding_Right = 50f;
    
    protected Vector3 pressedPosition = Vector3.zero;
    public int curLevel = -1;
    public string SysMsg = string.Empty;
    /// <summary>
    /// Seconds since the last grid-mode mouse-down, added up in ongui; OnScreenMouseUp uses it to
    /// tell a click from a long press.
    /// </summary>
    protected float deltaTime = 0f;
    /// <summary>
    /// Set by pressitems and read by ShowGoodsInfo and ShowBuyMessage to pick the icon, name, price
    /// and aura slot.
    /// </summary>
    protected ComponentItem selected;									//被选中区域

    protected ComponentButton mTankPosRect;                             //用于显示坦克的矩形
    protected GUISkin cmpSkin;

    public static ComponentItem PostCmpItem = null;
    public GameServer gs;

    public ComponentSystem()
    {
        mTankComponents = new List<ComponentButton>();
    }
    public event Action<string>     onCmpSystemShowMsgEvent = null;         //用于显示左下角的是坦克零件
    public event Action<string>     onCmpSystemEvent = null;                //按键触发事件,用于跳转界面
    /// <summary>
    /// Raised by ongui with the tag "CmpSysBuySeniorTank" and the index that gs.getItemIndex
    /// returns for the current tank.
    /// </summary>
    public event Action<string, int> onCmyBuyEvent = null;                   //根据产品ID购买
    public override void setLayout(float x, float y, float w, float h, GUIAlign a)
    {
        base.setLayout(x, y, w, h, a);

        // Base sizes are multiplied by DataMgr.uiSclX and uiSclY; for example, the 100x100 part
        // cell becomes 150x100 at scales of 1.5 and 1.
        mCmpSize = new Vector2(100, 100);
        mCmpSize.x *= DataMgr.uiSclX;
        mCmpSize.y *= DataMgr.uiSclY;
        margin_Top *= DataMgr.uiSclY;
        margin_Buttom *= DataMgr.uiSclY;
        margin_Left *= DataMgr.uiSclX;
        margin_Right *= DataMgr.uiSclX;
        padding_Top *= DataMgr.uiSclY;
        padding_Buttom *= DataMgr.uiSclY;
        padding_Left *= DataMgr.uiSclX;
        padding_Right *= DataMgr.uiSclX;

        coinSize = new Vector2(64f, 32f);
        coinSize.x *= DataMgr.uiSclX;
        coinSize.y *= DataMgr.uiSclY;
        moneySize = new Vector2(100, 30);
        moneySize.x *= DataMgr.uiSclX;
        moneySize.y *= DataMgr.uiSclY;
        iconSize = new Vector2(120f, 120f);
        iconSize.x *= DataMgr.uiSclX;
        iconSize.y *= DataMgr.uiSclY;
        rightSize = new Vector2(32f, 32f);
        rightSize.x *= DataMgr.uiSclX;
        rightSize.y *= DataMgr.uiSclY;

        gun_tex = Resources.Load("CmpSys/gun") as Texture2D;
        engine_tex = Resources.Load("CmpSys/engine") as Texture2D;
        radio_tex = Resources.Load("CmpSys/radio") as Texture2D;
        underpan_tex = Resources.Load("CmpSys/underpan") as Texture2D;

        gun_tex_b = Resources.Load("CmpSys/gun_b") as Texture2D;
        engine_tex_b = Resources.Load("CmpSys/engine_b") as Texture2D;
        radio_tex_b = Resources.Load("CmpSys/radio_b") as Texture2D;
        underpan_tex_b = Resources.Load("CmpSys/underpan_b") as Texture2D;
        
        right_tex = Resources.Load("ui/right") as Texture2D;
        coin_tex = Resources.Load("ui/coin") as Texture2D;

        hLine_tex = Resources.Load("ui/label3") as Texture2D;
        vLine_tex = Resources.Load("ui/vline") as Texture2D;

        #region 各矩形的位置
        // The rectangles are chained: the tank cell is placed in rect, the second part row is
        // placed beside the tank, and rows one, three and four are stacked from the second row.
        // Moving one of these rectangles moves every rectangle built from it.
        mUserInfo = rector(0, 0, DataMgr.x(300), DataMgr.y(600), rect, GUIAlign.Right, GUIAlign.Right);
        mTankRect = rector(GUIAlign.Left, new Rect(margin_Right, 0, mCmpSize.x, mCmpSize.y), rect);//顶盘区域
        mBuyTank = rector(0f, 0f, mCmpSize.x, DataMgr.y(30f), mTankRect, GUIAlign.Top, GUIAlign.Bottom);        //购买坦克按钮
        mMyPlyDataCoin = rector(GUIAlign.RightBottom, new Rect(-DataMgr.x(50f), -DataMgr.y(50f), DataMgr.x(100f), DataMgr.y(30f)), rect);	//显示玩家豆豆
        // Shifted up by half of (cell height + bottom padding), so that the four rows sit around
        // the tank cell vertically.
        mFirstInSecondRow = rector(GUIAlign.Right, new Rect(margin_Left, -(mCmpSize.y + padding_Buttom) * 0.5f, mCmpSize.x, mCmpSize.y), mTankRect);//第二行第一个零件区域
        mFirstInFirstRow = rector(GUIAlign.LeftTop, new Rect(0, -(padding_Top + mCmpSize.y), mCmpSize.x, mCmpSize.y), mFirstInSecondRow);
        mFirstInThirdRow = rector(GUIAlign.LeftBottom, new Rect(0, padding_Buttom + mCmpSize.y, mCmpSize.x, mCmpSize.y), mFirstInSecondRow);
        mFirstInForthRow = rector(GUIAlign.LeftBottom, new Rect(0, padding_Buttom + mCmpSize.y, mCmpSize.x, mCmpSize.y), mFirstInThirdRow);

        // The detail panel is 60% of the element, scaled again; for example, a width of 1000 at
        // scale 1 gives a 600-wide panel.
        float detail_WScl = rect.width * 0.6f * DataMgr.uiSclX;
        float detail_HScle = rect.height * 0.6f * DataMgr.uiSclY;
        mShowDetailRect = rector(GUIAlign.Center, new Rect(0, 0, detail_WScl, detail_HScle), rect);
        mCloseDetailRect = rector(GUIAlign.RightTop, new Rect(-5f * DataMgr.uiSclX, 5f * DataMgr.uiSclY, 128f * DataMgr.uiSclX, 32f * DataMgr.uiSclY), mShowDetailRect);
        mBuyDetailRect = rector(GUIAlign.RightBottom, new Rect(-5f * DataMgr.uiSclX, -5f * DataMgr.uiSclY, mShowDetailRect.width * 0.2f, mShowDetailRect.height * 0.1f), mShowDetailRect);
        mCmpSysChongZhi = rector(GUIAlign.LeftBottom, new Rect(5f * DataMgr.uiSclX, -5f * DataMgr.uiSclY, mShowDetailRect.width * 0.2f, mShowDetailRect.height * 0.1f), mShowDetailRect);

        // The price label sits just above the Buy/Use button, so it moves whenever mBuyDetailRect
        // moves.
        mPriseRect = rector(0, -DataMgr.y(10f), coinSize.x, coinSize.y, mBuyDetailRect, GUIAlign.Bottom, GUIAlign.Top);
        mIconRect = rector(DataMgr.x(50), mShowDetailRect.height * 0.11f, iconSize.x, iconSize.y, mShowDetailRect, GUIAlign.LeftTop, GUIAlign.LeftTop);
        mGoodsName = rector(DataMgr.x(20), 0, DataMgr.x(200), DataMgr.y(30), mIconRect, GUIAlign.Left, GUIAlign.Right);
        mGoodsIntroduction = rector(DataMgr.x(20), 0, DataMgr.x(100), DataMgr.y(30), mIconRect, GUIAlign.LeftBottom, GUIAlign.RightBottom);
        #endregion
        
        mTankPosRect = new ComponentButton();
    }

    ///UI函数
    public void ongui(GUISkin skin)
    {
        // gs can still be null when ongui first runs, so it is fetched from MenuUI here.
        if (null == gs)
        {
            gs = MenuUI.i.getGameServer();
        }
        if (null != skin)
        {
            cmpSkin = skin;
        }
        mTankPosRect.draw(mTankRect, Tank_Tex);     //绘制坦克
        // A tank ID of 1000 hides the Buy tank button.
        int tankid = GameServer.i.curComponentTankID;
		if (gs.items.Count > 0 && tankid != 1000)
        {
            
            char[] charSeparator = new char[] { ';' };
            // buytanklevel is a ';'-separated list, indexed by the tens digit of the hundreds part
            // of the tank ID. For example, tankid 1234 gives (1234/100)%10 = 2, so levels[2]
            // becomes curLevel.
            string[] levels = gs.myPlyData.buytanklevel.Split(charSeparator);
            PropData curPlyData = DataMgr.prop(tankid); ;
			int level = (tankid / 100) % 10;
			curLevel = Convert.ToInt16(levels[level]);
			
			int itemID = gs.getItemIndex(tankid);
			Item it = gs.items[itemID] as Item;
            // The Buy button is shown only while the item's num is greater than the bought level
            // for that tank.
            if (it.num > curLevel)        //可以购买
            {
                if (GUI.Button(mBuyTank, gs.lan.str("Buy"), skin.button))
                {
                    //购买一辆坦克;
                    if (null != onCmyBuyEvent)
                    {
                        onCmyBuyEvent("CmpSysBuySeniorTank", itemID);
                    }
                }
            }
        }

        GUI.Label(mMyPlyDataCoin, new GUIContent(gs.myPlyData.money.ToString(), coin_tex), skin.label);
        // Only one of the three panels is drawn per call; any mode other than 0, 1 or 2 draws none
        // of them.
        if (0 == mode)
        {
            DrawComponents(skin, this.row, this.column);
        }
        else if (1 == mode) //当mode=1时，说明按到了一个坦克零件
        {
            ShowGoodsInfo(skin);
        }
        else if (2 == mode)
        {
            ShowBuyMessage(skin);
        }

        // Mouse input is handled after the panels are drawn, so a click handled by a panel's
        // button in this call has already changed mode before the press or release is recorded.
        if (Event.current.type == EventType.MouseDown)
        {
            //当按下或者松开时，触发
            OnScreenMouseDown();
        }
        else if (Event.current.type == EventType.MouseUp)
        {
            OnScreenMouseUp();
        }
        
        deltaTime += Time.deltaTime;
    }

    /// <summary>
    /// Saves the shared GUI.skin label colour, alignment and font size, overrides them to draw the
    /// stat list inside mUserInfo, then restores them so other labels keep their look.
    /// </summary>
    public void ShowUserTankInfo()
    {
        if (null == gs)
        {
            gs = GameMaster.Instance.gameServer;
        }
        PlayerNetData data = gs.myPlyData;
        Vector2 sz = new Vector2(100, 40);

        Color lblColor = GUI.skin.label.normal.textColor;
        TextAnchor lblAlign = GUI.skin.label.alignment;
        int lblFontSize = GUI.skin.label.fontSize;

        GUI.skin.label.normal.textColor = Color.white;
        GUI.skin.label.alignment = TextAnchor.LowerLeft;
        GUI.skin.label.fontSize = 20;
        int lblHei = 30;
        // GUILayout labels inside the group stack top-down, each 30 pixels high; the height is not
        // multiplied by the UI scale.
        GUI.BeginGroup(mUserInfo);
        GUILayout.Label("jcl: " + data.jcl.ToString(), GUILayout.Height(lblHei));
        GUILayout.Label("vip: " + data.vip.ToString(), GUILayout.Height(lblHei));
        GUILayout.Label("tdl: " + data.tdl.ToString(), GUILayout.Height(lblHei));

        GUILayout.Label("armor: " + data.tmpl.armor.ToString(), GUILayout.Height(lblHei));
        GUILayout.Label("damage: " + data.tmpl.damage.ToString(), GUILayout.Height(lblHei));
        GUILayout.Label("maxHealth: " + data.tmpl.maxHealth.ToString(), GUILayout.Height(lblHei));
        GUILayout.Label("speed: " + data.tmpl.speed.ToString(), GUILayout.Height(lblHei));
        GUILayout.Label("weight: " + data.weight.ToString(), GUILayout.Height(lblHei));
        GUILayout.Label("hdtime: " + data.hdtime.ToString(), GUILayout.Height(lblHei));
        GUILayout.Label("viewFar: " + data.viewFar.ToString(), GUILayout.Height(lblHei));
        GUILayout.Label("drivers: " + data.drivers.ToString(), GUILayout.Height(lblHei));
        GUILayout.Label("tanklevel: " + data.tanklevel.ToString(), GUILayout.Height(lblHei));
        GUILayout.Label("buytanklevel: " + data.buytanklevel.ToString(), GUILayout.Height(lblHei));
        GUI.EndGroup();

        GUI.skin.label.normal.textColor = lblColor;
        GUI.skin.label.alignment = lblAlign;
        GUI.skin.label.fontSize = lblFontSize;
    }

	private void DrawComponents(GUISkin skin, int row, int column)
	{
		Languager lan = gs.lan;
        // Short horizontal divider between the tank cell and the first part column.
        Rect deltaLine = rector(0, 0, padding_Right, DataMgr.y(10), mTankRect, GUIAlign.Left, GUIAlign.Right);
        GUI.DrawTexture(deltaLine, hLine_tex);
        for (int i = 0; i < mTankComponents.Count; ++i)
		{
			ComponentItem item = mTankComponents[i] as ComponentItem;
            // The item type picks the texture pair, the row and the mCmptAura slot: type 1 uses
            // underpan textures, row one and slot 0; type 2 uses gun, row two and slot 1; type 3
            // uses engine, row three and slot 2; type 4 uses radio, row four and slot 3. Other
            // types are skipped.
            switch (item.type)
            {
    			case 1:{
				bg_tex = underpan_tex;
				bg_tex_b = underpan_tex_b;
				// The column comes from item.level. For example, with a 100-wide cell and a right
				// padding of 50, a level 2 item is offset 300 from the row's first cell, and level
				// 0 sits on it.
				Rect rect_in_secRow = rector(GUIAlign.Right, new Rect((padding_Right + mCmpSize.x) * item.level, 0, mCmpSize.x, mCmpSize.y), mFirstInFirstRow);
				Rect tempRect = rector(GUIAlign.Bottom, new Rect(0, 0, DataMgr.x(32f), DataMgr.y(32f)), rect_in_secRow);
				// Divider placed in the gap to the left of this cell, joining it to the previous
				// column.
				Rect deltaLine2 = rector(-mCmpSize.x - padding_Right, 0, padding_Right, DataMgr.y(10), rect_in_secRow, GUIAlign.Left, GUIAlign.Right);
				item.draw(rect_in_secRow, bg_tex, bg_tex_b, ref lan, skin);
                // The check mark is drawn on the cell whose level matches the slot's used value,
                // i.e. the part currently fitted.
                if (item.level == gs.myPlyData.tmpl.mCmptAura[0].used)
                    GUI.DrawTexture(tempRect, right_tex);
				GUI.DrawTexture(deltaLine2, hLine_tex);
			}break;
            case 2:{
				bg_tex = gun_tex;
				bg_tex_b = gun_tex_b;
				Rect rect_in_secRow = rector(GUIAlign.Right, new Rect((padding_Right + mCmpSize.x) * item.level, 0, mCmpSize.x, mCmpSize.y), mFirstInSecondRow);
                Rect tempRect = rector(GUIAlign.Bottom, new Rect(0, 0, DataMgr.x(32f), DataMgr.y(32f)), rect_in_secRow);
                Rect deltaLine2 = rector(-mCmpSize.x - padding_Right, 0, padding_Right, DataMgr.y(10), rect_in_secRow, GUIAlign.Left, GUIAlign.Right);
				item.draw(rect_in_secRow, bg_tex, bg_tex_b,  ref lan, skin);
                if (item.level == gs.myPlyData.tmpl.mCmptAura[1].used)
                    GUI.DrawTexture(tempRect, right_tex);
				GUI.DrawTexture(deltaLine2, hLine_tex);
			}break;
            case 3:{
				bg_tex = engine_tex;
				bg_tex_b = engine_tex_b;
				Rect rect_in_secRow = rector(GUIAlign.Right, new Rect((padding_Right + mCmpSize.x) * item.level, 0, mCmpSize.x, mCmpSize.y), mFirstInThirdRow);
				Rect tempRect = rector(GUIAlign.Bottom, new Rect(0, 0, DataMgr.x(32f), DataMgr.y(32f)), rect_in_secRow);
                Rect deltaLine2 = rector(-mCmpSize.x - padding_Right, 0, padding_Right, DataMgr.y(10), rect_in_secRow, GUIAlign.Left, GUIAlign.Right);
				item.draw(rect_in_secRow, bg_tex, bg_tex_b,  ref lan, skin);
                if (item.level == gs.myPlyData.tmpl.mCmptAura[2].used)
                    GUI.DrawTexture(tempRect, right_tex);
				GUI.DrawTexture(deltaLine2, hLine_tex);
			}break;
            case 4:{
				bg_tex = radio_tex;
				bg_tex_b = radio_tex_b;
				Rect rect_in_secRow = rector(GUIAlign.Right, new Rect((padding_Right + mCmpSize.x) * item.level, 0, mCmpSize.x, mCmpSize.y), mFirstInForthRow);
				Rect tempRect = rector(GUIAlign.Bottom, new Rect(0, 0, DataMgr.x(32), DataMgr.y(32)), rect_in_secRow);
                Rect deltaLine2 = rector(-mCmpSize.x - padding_Right, 0, padding_Right, DataMgr.y(10), rect_in_secRow, GUIAlign.Left, GUIAlign.Right);
				item.draw(rect_in_secRow, bg_tex, bg_tex_b, ref lan, skin);
                if (item.level == gs.myPlyData.tmpl.mCmptAura[3].used)
                    GUI.DrawTexture(tempRect, right_tex);
				GUI.DrawTexture(deltaLine2, hLine_tex);
			}break;
            default:
                break;

            }
		}
        
        // The vertical divider's height is three cell heights plus three top paddings plus
        // DataMgr.y(10); at scale 1 that is 300 + 150 plus that extra amount.
        Rect vLine = rector(padding_Right, 0, DataMgr.x(5), (mCmpSize.y * 3) + (padding_Top * 3) + DataMgr.y(10), mTankRect, GUIAlign.Left, GUIAlign.Right);
        GUI.DrawTexture(vLine, vLine_tex);
	}
    #region callbacks
    void OnBtnClickEventHandler(string str)
    {
    }
    #endregion callbacks
    #region 插入坦克零件
    //它们的等级由类型来决定
    public void AddItem(ComponentItem item)
	{
		// The constructor already creates the list, so this branch only runs if mTankComponents
		// was set to null afterwards.
		if(null == mTankComponents)
		{
			Debug.Log("Please Initialized first!");
			return;
		}
		mTankComponents.Add(item);
	}
    #endregion
    #region 从数据库中初始化坦克零件菜单   
    public void refreshItems()
    {
        // The list is cleared first, so calling this again replaces the grid instead of adding
        // duplicates.
        mTankComponents.Clear();
        if (gs == null)
        {
            gs = MenuUI.i.getGameServer();
        }
        // The tank picture comes from the prop data of the current component tank ID.
        Tank_Tex = DataMgr.prop(GameServer.i.curComponentTankID).icon1;
        Debug.Log("ComponentSystem Function refreshItems() Be Called!");
        foreach (TankGoods goods in gs.mTankCmpGoods)
        {
            ComponentItem item = new ComponentItem();
            item.type = goods.type;
            item.level = goods.level;
            item.price = goods.price;
            item.id = goods.id;
            // mCmptAura is indexed by type - 1, so goods types are expected to be 1 through 4.
            item.buyLevel = gs.myPlyData.tmpl.mCmptAura[item.type - 1].level;
            // A part counts as bought when the player's level in that slot has reached the part's
            // level. For example, slot level 2 marks levels 0 to 2 as bought and level 3 as not
            // bought. The flag is only recomputed on the next refresh.
            if (gs.myPlyData.tmpl.mCmptAura[item.type - 1].level >= item.level)
            {
                item.bBuy = true;
            }
            else
            {
                item.bBuy = false;
            }
            mTankComponents.Add(item);
            Debug.Log("type: " + item.type + "  level: " + item.level + " price: " + item.price + "\t" + goods.price + " id: " + goods.id);
        }
        Debug.Log("ComponentItems Refreshed :" + mTankComponents.Count);
    }
    #endregion

    #region 屏幕按下抬起事件
    ///鼠标按下抬起事件  ComponentItem类中包含一种检测触摸区域的函数
    public void OnScreenMouseDown()
	{
		// Presses are recorded only while the grid is shown, so clicks on the detail panels do not
		// start a part selection.
		if(0 != mode)
		{
			return;
		}
		Vector3 mousePos = Input.mousePosition;
		mousePos.z = 0;
		pressedPosition = mousePos;
		deltaTime = 0;
	}
	
	public void OnScreenMouseUp()
	{
		Vector3 mousePos = Input.mousePosition;
		mousePos.z = 0;
		
		// A release within half a second of the press counts as a click; a longer hold selects
		// nothing.
		if(deltaTime < 0.5f)
		{
			for(int i = 0; i < mTankComponents.Count; ++i)
			{
				ComponentItem item = mTankComponents[i] as ComponentItem;
				// Input.mousePosition is in screen coordinates. Every item containing the point is
				// passed to pressitems, so with overlapping cells the last match becomes selected.
				if(item.contains(mousePos))
				{
					pressitems(item);
				}
			}
		}
		// The press state is cleared on every release, whether or not anything was hit.
		pressedPosition = Vector3.zero;
		deltaTime = 0.0f;
	}
	#endregion
	
    public void pressitems(ComponentItem it)
	{
        //播放音效
        MenuUI.i.btnClick.Play();
        //1.检测等级是否可以购买(假如玩家有坦克)
		if(it.level > gs.myPlyData.tmpl.mCmptAura[it.type - 1].level + 1)
		{
			return;
		}
        //2.显示信息部分
        selected = it;
        // selected is updated even without a tank, but the detail panel opens only when existTank
        // is 1.
        if (1 == gs.existTank)
        {
            mode = 1;
        }
	}
    //展示单个零件信息
    public void ShowGoodsInfo(GUISkin skin)
    {
        // Also checked here because ShowGoodsInfo is public and may be called outside ongui's mode
        // switch.
        if (mode != 1)  //不处于单个零件显示页面
        {
            return;
        }
        if (null == gs)
        {
            gs = GameMaster.Instance.gameServer;
        }
        Languager lan = gs.lan;
        Texture2D old_bg = skin.box.normal.background;
        Texture2D new_bg = Resources.Load("ui/listbox") as Texture2D;
        // The box background is swapped only for this one Box call and restored right after,
        // because the skin is shared with other screens.
        skin.box.normal.background = new_bg;
        //绘制背景
		GUI.Box(mShowDetailRect, string.Empty, skin.box);
        skin.box.normal.background = old_bg;

        if (GUI.Button(mCloseDetailRect, " X ", skin.button))           //关闭按钮
        {
            MenuUI.i.btnClick.Play();
            mode = 0;
        }
        
        GUI.DrawTexture(mIconRect, selected.icon);
        GUI.Label(mGoodsName, lan.str("part" + selected.id), skin.label);
        
        //当零件未购买时显示价格
        if (selected.bBuy == false)
        {
			GUI.Label(mPriseRect, new GUIContent(selected.price.ToString(), coin_tex));
        }
        PlayerTmpl curProp = gs.myPlyData.tmpl;

        if (GUI.Button(mCmpSysChongZhi, gs.lan.str("YDMakeMoney"), skin.button))       //跳转到充值界面
        { 
            // mode is reset before the event is raised, so the shop shows the grid again when the
            // player returns from recharging.
            mode = 0;
            if (null != onCmpSystemEvent)
            {
                onCmpSystemEvent("CmpSysChongZhi");
            }
        }

        if (1 == gs.existTank)
        {
            //没有玩家可操作的坦克时，是坦克跳转界面的未知选项
            //当玩家有零件且没购买时显示购买，小于零件等级时显示购买，其他情况（买了）显示使用
            if (curProp.mCmptAura[selected.type - 1].level >= selected.level)
            {
                if (GUI.Button(mBuyDetailRect, gs.lan.str("ToUse"), skin.button))
                {
                    MenuUI.i.btnClick.Play();
                    gs.UseTankParts(curProp.meshID, selected.type, selected.level);
                    mode = 0;
                }
            }
            else if (GUI.Button(mBuyDetailRect, gs.lan.str("Buy"), skin.button))
            {
                MenuUI.i.btnClick.Play();
                gs.BuyUserTankParts(curProp.meshID, selected.type, selected.level);
                mode = 0;
            }
        }
        
    }

    /// <summary>
    /// Shows the text for the last error code stored in SysMsg. The same close and recharge buttons
    /// as in the detail panel are drawn with it.
    /// </summary>
    public void ShowBuyMessage(GUISkin skin)
    {
        Languager lan = gs.lan;
        Texture2D old_bg = skin.box.normal.background;
        Texture2D new_bg = Resources.Load("ui/listbox") as Texture2D;
        skin.box.normal.background = new_bg;
        //绘制背景
        GUI.Box(mShowDetailRect, string.Empty, skin.box);
        skin.box.normal.background = old_bg;

        if (GUI.Button(mCloseDetailRect, " X ", skin.button))           //关闭按钮
        {
            MenuUI.i.btnClick.Play();
            mode = 0;
        }

        String msg = string.Empty;
        
        // Only the two codes that BuyComponentError handles map to text; any other SysMsg value
        // shows an empty label.
        if ("PART_MONEY_LEAK" == SysMsg)
        {
            msg = gs.lan.str("MONEY_LEAK");
        }
        else if ("TANK_PARTS_UNKNOW" == SysMsg)
        {
            msg = gs.lan.str("PARTS_UNKNOW");
        }
        // The message box is a fixed 300x50 and is not scaled, centred in the detail panel.
        Rect sysMsg = rector(GUIAlign.Center, new Rect(0, 0, 300, 50), mShowDetailRect);
        TextAnchor oldtextAlign = skin.label.alignment;
        skin.label.alignment = TextAnchor.MiddleCenter;
        GUI.Label(sysMsg, msg, skin.label);
        skin.label.alignment = oldtextAlign;
        PlayerTmpl curProp = gs.myPlyData.tmpl;

        if (GUI.Button(mCmpSysChongZhi, gs.lan.str("YDMakeMoney"), skin.button))       //跳转到充值界面
        {
            mode = 0;
            if (null != onCmpSystemEvent)
            {
                onCmpSystemEvent("CmpSysChongZhi");
            }
        }
        if (1 == gs.existTank)
        {
            // Both branches only play the click and return to the grid; the slot level only
            // decides whether the button reads Cancel or OK.
            if (curProp.mCmptAura[selected.type - 1].level >= selected.level)
            {
                if (GUI.Button(mBuyDetailRect, gs.lan.str("Cancel"), skin.button))
                {
                    MenuUI.i.btnClick.Play();
                    mode = 0;
                }
            }
            else if (GUI.Button(mBuyDetailRect, gs.lan.str("OK"), skin.button))
            {
                MenuUI.i.btnClick.Play();
                mode = 0;
            }	
        }
        
    }
    #region 对服务器返回消息的处理
    /// <summary>
    /// Requests the part list again for the current mesh ID, then raises onCmpSystemShowMsgEvent
    /// with the localized success text.
    /// </summary>
    public void BuyComponentSuccess(int type, int level)
    {
        if (null == gs)
        {
            gs = GameMaster.Instance.gameServer;
        }
        //刷新坦克列表，重新加载坦克零件
        gs.GetUserTankParts(gs.myPlyData.tmpl.meshID);
        //弹出成功提示
        if (null != onCmpSystemShowMsgEvent)
        {
            onCmpSystemShowMsgEvent(gs.lan.str("BUY_SUCCESSED"));
        }
    }

    public void BuyComponentError(string msg)
    {
        String str = string.Empty;
        SysMsg = msg;
        // SysMsg is always stored, but only the two known codes switch to mode 2; any other code
        // leaves the current panel as it is.
        switch (msg)
        {
            case "PART_MONEY_LEAK":
                //弹出窗口框，提示金币不足
                str = gs.lan.str("MONEY_LEAK");
                mode = 2;
                break;
            case "TANK_PARTS_UNKNOW":
                str = gs.lan.str("PARTS_UNKNOW");
                mode = 2;
                break;
        }
        Debug.Log("BuyComponentError+++++++++++++++++++++++++++++++=");
    }

    /// <summary>
    /// After a part is used, the part list is requested again so the fitted check mark can follow
    /// the new used value once the list comes back.
    /// </summary>
    public void UseComponentSuccessful(int type, int level)
    {
        if (null == gs)
        {
            gs = GameServer.i;
        }
        //刷新坦克列表，重新加载坦克零件
        gs.GetUserTankParts(gs.myPlyData.tmpl.meshID);
    }
    public void UseComponentError(string msg)
    {
        Debug.Log("UseComponentError+++++++++++++++++++++++++++++++=");
    }
    #endregion
    public void onItemClicked(ComponentItem item)
    { 
    }
}
