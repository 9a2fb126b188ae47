/*
 * Draws a shop screen with Unity's immediate-mode GUI and reports the user's choices as action
 * strings through onBtnClicked. The screen has three modes, chosen by `mode`: 0 is a paged item
 * list filtered by `shoptype`, 1 is a detail and purchase prompt for the item at index `selected`
 * in gs.items, and 2 is a 4x4 tank grid filtered by `curStatetype`. setLayout must run before
 * onGUI, because it loads every texture and computes every Rect that the drawing methods use.
 * Clicking a list row (itemClicked) or a grid cell sets `selected` and switches to mode 1. Closing
 * the prompt returns to mode 2 if changeState is set, otherwise to mode 0. The nested ShopBuyItem
 * draws one row of the list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Shop : UIElement {
    /// <summary>
    /// Error or status text; onGUI draws it in red across the top whenever it is non-empty.
    /// </summary>
    public string msg = string.Empty;
    /// <summary>
    /// Index into gs.items of the item shown in the prompt, resolved through gs.getItemIndex; -1
    /// means nothing is selected, and then SecPrompt draws only its frame and close button.
    /// </summary>
    public int selected = -1;
    /// <summary>
    /// Template id of the last item clicked in the list, resolved into `selected` by itemClicked.
    /// </summary>
    public int iTmpId = -1;
    public int curTrank = 0;
	public int curColor = 0;
    /// <summary>
    /// Supplies the item list, the player's data (money, level, buytanklevel) and localized
    /// strings; it must be assigned before onGUI or refreshItems runs.
    /// </summary>
    public GameServer gs;
	protected Rect mSlotRect;
	protected Texture2D mEmptySlotTex;
	protected Texture2D mEmptyWriteTex;
	protected Texture2D mEquipedTex;
	protected Texture2D mFrameTex;
	protected Texture2D mboxPngTex;
	protected Texture2D mArrowUpTex;
	protected Texture2D mArrowDownTex;
     //弹药列表
	protected ScrollView mShopItemsView;
	protected List<ShopBuyItem> mShopitems = new List<ShopBuyItem>();
     ///战车色号换图
	protected Texture2D mCnTex;
	protected Texture2D mEnTex;
	protected Texture2D mAnTex;
	protected Texture2D mFnTex;
	protected Texture2D mGnTex;
	protected Texture2D mRnTex;
	protected Texture2D mCn2Tex;
	protected Texture2D mEn2Tex;
	protected Texture2D mAn2Tex;
	protected Texture2D mFn2Tex;
	protected Texture2D mGn2Tex;
	protected Texture2D mRn2Tex;

	/// <summary>
	/// 0 = item list, 1 = purchase prompt, 2 = tank grid; onGUI dispatches on this value every
	/// frame.
	/// </summary>
	public int mode = 0;
	
	protected Rect itemInfoRect;
	protected Rect itemIconRect;
	protected Rect iti1Rect;
	protected Rect iti2Rect;
	protected Rect iti3Rect;
	protected Rect iti4Rect;
	
	protected Rect iti5Rect;//元宝
	protected Rect iti6Rect;//按钮
	protected Rect iti7Rect;//PK升级信息
	
	protected Rect subMenuRect;
	protected Rect urMoneyRect;
	protected Rect mMsgRect;
	protected Rect mBackRect;
	
	protected Rect mSecPromptRect;//次级菜单
	protected Rect mSecPromptContentRect;//次级菜单
	protected Rect mSecPromptCloseRect;//关闭按钮
	
	protected Rect mSecPromptCheckCmp;//查看配件按钮
	protected Rect mSecPromptLeftBuy;//余额不够时的挣钱提示
	protected Rect mSecPromptRMB;//游戏中兑换RMB，应对余额不够的情况
    
	/// <summary>
	/// Static, so every Shop shares it and each setLayout call overwrites it.
	/// </summary>
	public static Rect mRankIconRect;//军衔图标的显示框

	
	private Texture2D coin;
	protected Rect mPromBtnRect1;//战车商店列表1
	protected Rect mPromBtnRect2;//战车商店列表2
	protected Rect mPromBtnRect3;//战车商店列表3
	protected Rect mPromBtnRect4;//战车商店列表4
	protected Rect mPromBtnRect5;//战车商店列表5
	protected Rect mPromBtnRect6;//战车商店列表6
	protected Rect mPromBtnRect7;//战车商店列表7
	
	protected Rect mPageBtnRect1;
	protected Rect mPageBtnRect2;

	/// <summary>
	/// Six nationality buttons stacked vertically; in UpgradeTankShop button index and curStatetype
	/// differ for the first four (button 0 sets 3, buttons 1-3 set 0-2, buttons 4 and 5 set 4 and
	/// 5).
	/// </summary>
	protected Rect[] mStateBtnRect = new Rect[6];//战车国家籍贯
	/// <summary>
	/// Cells of the 4x4 tank grid in row-major order; refreshTankItems fills at most these 16 per
	/// screen.
	/// </summary>
	protected Rect[] mCarBtnRect = new Rect[16];//战车列表的16格

	
	protected Rect mCarRectLine;//间隔符
	protected Texture2D mCarLineTex;//间隔条
	protected Rect mstateBtnRect5;//战车升级-国家坐标
    
	protected Rect listRect;
	protected Rect mTitleRect;
	
	/// <summary>
	/// Price of the item in the prompt, written before the Buy button's action is sent so a handler
	/// of that action can read it.
	/// </summary>
	public int iTmpMoney = 0;//临时钱数，以供次级菜单里边购买用，点购买前先保存信息
	
	public GUIStyle hplable = new GUIStyle();
	public GUIStyle hplable2 = new GUIStyle();
	public GUIStyle hplable3 = new GUIStyle();
	private GUIContent moneycoin = new GUIContent();
	public string iTmpName = string.Empty;//临时传递名称，以供次级菜单里边购买用
    
	/// <summary>
	/// List filter used by refreshItems: 0 all ordinary items, 1 mesh, 2 aura/skin, 3 driver, 4
	/// unlimited packs, 5 cmcc.
	/// </summary>
	public int shoptype = 0;
	/// <summary>
	/// Zero-based page of the filtered list; every category change resets it to 0.
	/// </summary>
	public int pageIndex = 0;
	/// <summary>
	/// Count of all items matching the filter, not just those on the current page; the "&gt;&gt;"
	/// button is shown based on it.
	/// </summary>
	public int curtypenum = 0;
	/// <summary>
	/// Selected nationality; also the index into the ';'-separated buytanklevel string.
	/// </summary>
	public int curStatetype = 0;//战车状态
	private int tmpStateid = 1;//战车切换所使用的按钮ID
	
	/// <summary>
	/// While true, the tank grid is drawn, and closing the prompt returns to mode 2 instead of mode
	/// 0.
	/// </summary>
	public bool changeState = false;
	/// <summary>
	/// When set, the grid skips the first 16 matching tanks to show the second screen;
	/// bShowForwardBtn makes "&lt;&lt;" appear to go back.
	/// </summary>
	public bool bShowNexTank = false;
	public bool bShowNextBtn = false;
	public bool bShowForwardBtn = false;

	private Texture2D selectedTex;
	/// <summary>
	/// Set by onGUI from the current mode; the prompt's Buy button uses it to choose between the
	/// tank and the ordinary purchase rules.
	/// </summary>
	public bool bTankShop = false; 
	
	/// <summary>
	/// Style with no backgrounds, so buttons drawn with it act as invisible hit areas over textures
	/// drawn earlier, unless a background is assigned just before the call.
	/// </summary>
	private GUIStyle mEmptyBtnStyle;
	
	/// <summary>
	/// Sets up fonts for the grid labels: hplable is full white for tanks the player's level
	/// reaches, hplable2 is half-transparent for the rest.
	/// </summary>
	public Shop() {
		mShopItemsView = new ScrollView();
		
		hplable.fontSize = 20;
        hplable.normal.textColor = new Color(1f, 1f, 1f, 1f);
        hplable2.fontSize = 18;
        hplable2.normal.textColor = new Color(1f, 1f, 1f, 0.5f);
        hplable3.fontSize = 18;
        hplable3.normal.textColor = new Color(1f, 1f, 1f, 1f);
		mEmptyBtnStyle = new GUIStyle();
		mEmptyBtnStyle.normal.background = null;
		mEmptyBtnStyle.active.background = null;
		mEmptyBtnStyle.focused.background = null;
	}
    
	public event Action<string> onBtnClicked;
	public event Action<int, int> onItemEquiped;
    
	/// <summary>
	/// Order matters here: most Rects are placed relative to ones computed above them, so
	/// subMenuRect and listRect must exist before anything derived from them.
	/// </summary>
	public override void setLayout(float x, float y, float w, float h, GUIAlign a) {
		base.setLayout(x, y, w, h, a);
		
		selectedTex = Resources.Load("ui/right") as Texture2D;
		
		mEmptySlotTex = Resources.Load("ui/EmptySlot") as Texture2D;
		mEmptyWriteTex = Resources.Load("ui/box_line") as Texture2D;
		mboxPngTex = Resources.Load("ui/box") as Texture2D;
		mEquipedTex = Resources.Load("ui/right") as Texture2D;
		mFrameTex = Resources.Load("ui/frameWhite") as Texture2D;
		coin = Resources.Load("ui/coin") as Texture2D;
		mCarLineTex = Resources.Load("ui/label3") as Texture2D;
		
		moneycoin.image = coin;
		
		mCnTex = Resources.Load("ui/cn") as Texture2D;
		mEnTex = Resources.Load("ui/gb") as Texture2D;
		mAnTex = Resources.Load("ui/us") as Texture2D;
		mFnTex = Resources.Load("ui/fr") as Texture2D;
		mGnTex = Resources.Load("ui/gm") as Texture2D;
		mRnTex = Resources.Load("ui/ru") as Texture2D;
		
		mCn2Tex = Resources.Load("ui/cn2") as Texture2D;
		mEn2Tex = Resources.Load("ui/gb2") as Texture2D;
		mAn2Tex = Resources.Load("ui/us2") as Texture2D;
		mFn2Tex = Resources.Load("ui/fr2") as Texture2D;
		mGn2Tex = Resources.Load("ui/gm2") as Texture2D;
		mRn2Tex = Resources.Load("ui/ru2") as Texture2D;
		
		// Many later sizes scale from this rect, so changing it resizes the prompt, its buttons
		// and the nationality buttons.
		subMenuRect = rector(5 * DataMgr.uiSclY, 0, rect.width * 0.3f, rect.height * 0.6f, GUIAlign.Center, this);



		listRect = Rector.rect(- Screen.width * 0.063f , 18f * DataMgr.uiSclY, Screen.width * 0.67f, Screen.height * 0.7f, rect, GUIAlign.Center);
		// Each row is 0.195 of the list height, so about five rows fit in the visible area.
		mShopItemsView.itemSize = new Vector2(listRect.width, listRect.height* 0.195f);
		mShopItemsView.autoMoveSize = 2;
		mShopItemsView.setListRect(listRect);
		// Row clicks from the scroll view are routed into itemClicked, which opens the prompt.
		mShopItemsView.onItemClicked += (i) => {
			itemClicked(i);
		};
		mTitleRect = rector(0, -listRect.height * 0.11f, listRect.width * 0.2f, listRect.height * 0.1f, GUIAlign.Top, listRect);
		
		mMsgRect = rector(0, 2, Screen.width, 30f, GUIAlign.Top, this);
		
		mBackRect = rector(20 * DataMgr.uiSclX, -5 * DataMgr.uiSclY, 145 * DataMgr.uiSclX, subMenuRect.height * 0.12f, GUIAlign.LeftBottom, this);
		
		// The prompt frame is twice as wide as subMenuRect and centred on it; the close, buy,
		// price and check-parts rects are all anchored inside it.
		mSecPromptRect = rector(0, 0, subMenuRect.width* 2, subMenuRect.height* 1, GUIAlign.Center, subMenuRect);//新增的购买道具提示面版
		mSecPromptContentRect = rector(6, 15, mSecPromptRect.width, mSecPromptRect.height * 0.9f, GUIAlign.LeftTop, mSecPromptRect);
		mSecPromptCloseRect = rector(  -5,  5, 128 * DataMgr.uiSclX, 32 * DataMgr.uiSclY, GUIAlign.RightTop,  mSecPromptRect);

		mSecPromptCheckCmp = rector(GUIAlign.Bottom, new Rect(0, -10 * DataMgr.uiSclY, subMenuRect.width * 1.8f * 0.25f, subMenuRect.height * 0.1f * 0.9f), mSecPromptRect);
		mSecPromptLeftBuy = rector(GUIAlign.LeftBottom, new Rect(5, -10 * DataMgr.uiSclY, subMenuRect.width * 1.8f * 0.25f, subMenuRect.height * 0.1f * 0.9f), mSecPromptRect);
		mSecPromptRMB =  rector(0, -10 * DataMgr.uiSclY, subMenuRect.width * 1.8f * 0.25f, subMenuRect.height * 0.1f * 0.9f, mSecPromptLeftBuy, GUIAlign.Bottom, GUIAlign.Top);

		
		itemInfoRect = rector(5 * DataMgr.uiSclX, 0, subMenuRect.width * 1.8f, subMenuRect.height, GUIAlign.Center, this);
		itemIconRect = rector(0, itemInfoRect.height * 0.12f, subMenuRect.height * 0.3f, subMenuRect.height * 0.3f,GUIAlign.LeftTop, itemInfoRect);
	
		iti1Rect = rector(itemIconRect.width * 1.1f, 50 * DataMgr.uiSclY, itemInfoRect.width, itemInfoRect.height * 0.1f,GUIAlign.Top, itemInfoRect);//标题
		iti2Rect = rector(0, 0, iti1Rect.width, iti1Rect.height * 2, iti1Rect, GUIAlign.Top, GUIAlign.Bottom);//描述
        iti3Rect = rector(0, 0, iti1Rect.width, iti1Rect.height, iti2Rect, GUIAlign.Top, GUIAlign.Bottom);
		iti4Rect = rector(-itemIconRect.width, 0, iti1Rect.width, iti1Rect.height * 4, iti2Rect, GUIAlign.Top, GUIAlign.Bottom);//PK升级信息	
						iti5Rect = rector(-5, -iti1Rect.height * 1.3f, iti1Rect.width * 0.18f, iti1Rect.height, GUIAlign.RightBottom, mSecPromptRect);//价格
		iti6Rect = rector(-5, -10 * DataMgr.uiSclY, iti1Rect.width * 0.25f, iti1Rect.height * 0.9f, GUIAlign.RightBottom, mSecPromptRect);
		iti7Rect = rector(0, -10 * DataMgr.uiSclY, iti6Rect.width, iti6Rect.height, GUIAlign.LeftBottom, itemInfoRect);
		
		//军衔图标位置
		mRankIconRect = Rector.rect( 0, DataMgr.y(-100),Screen.width*0.13f, Screen.width*0.13f, rect, GUIAlign.LeftTop, GUIAlign.RightTop);//军衔图标的位置
		
		
		

		//最右侧的按钮
		mPromBtnRect1 = Rector.rect( 5 * DataMgr.uiSclX, 24 * DataMgr.uiSclY, Screen.width*0.13f, Screen.height*0.09f, listRect, GUIAlign.LeftTop, GUIAlign.RightTop);
		// Each category button sits below the previous one, with a gap of 2% of screen height.
		mPromBtnRect2 = Rector.rect(0, Screen.height*0.02f, mPromBtnRect1.width, mPromBtnRect1.height, mPromBtnRect1, GUIAlign.Top, GUIAlign.Bottom);
		mPromBtnRect3 = Rector.rect(0, Screen.height*0.02f, mPromBtnRect1.width, mPromBtnRect1.height, mPromBtnRect2, GUIAlign.Top, GUIAlign.Bottom);
		mPromBtnRect4 = Rector.rect(0, Screen.height*0.02f, mPromBtnRect1.width, mPromBtnRect1.height, mPromBtnRect3, GUIAlign.Top, GUIAlign.Bottom);
		mPromBtnRect5 = Rector.rect(0, Screen.height*0.02f, mPromBtnRect1.width, mPromBtnRect1.height, mPromBtnRect4, GUIAlign.Top, GUIAlign.Bottom);
		mPromBtnRect6 = Rector.rect(0, Screen.height*0.02f, mPromBtnRect1.width, mPromBtnRect1.height, mPromBtnRect5, GUIAlign.Top, GUIAlign.Bottom);
		mPromBtnRect7 = Rector.rect(0, Screen.height*0.02f, mPromBtnRect1.width, mPromBtnRect1.height, mPromBtnRect6, GUIAlign.Top, GUIAlign.Bottom);
		
		//用户余额显示
		urMoneyRect = Rector.rect(80 * DataMgr.uiSclX, mPromBtnRect5.height * 1.6f, mPromBtnRect1.width, mPromBtnRect1.height, mPromBtnRect5, GUIAlign.Top, GUIAlign.Bottom);
		
		// Page buttons sit to the right of the Back button, "<<" first and ">>" 10 scaled units
		// after it.
		mPageBtnRect1 = Rector.rect(Screen.width * 0.48f, -10 * DataMgr.uiSclY, mBackRect.width * 0.8f, mBackRect.height, mBackRect, GUIAlign.Left, GUIAlign.Right);
		mPageBtnRect2 = Rector.rect( 10 * DataMgr.uiSclX, 0, mPageBtnRect1.width, mPageBtnRect1.height, mPageBtnRect1, GUIAlign.Left, GUIAlign.Right);
		//战车国家、籍贯
		mStateBtnRect[0] = rector(Screen.width * 0.1f, Screen.height * 0.11f, subMenuRect.width * 0.3f, subMenuRect.height * 0.17f, GUIAlign.LeftTop, this);
		// Each nationality button sits 15 scaled units below the previous one.
		mStateBtnRect[1] = Rector.rect(0, 15 * DataMgr.uiSclY, mStateBtnRect[0].width, mStateBtnRect[0].height, mStateBtnRect[0], GUIAlign.Top, GUIAlign.Bottom);
		mStateBtnRect[2] = Rector.rect(0, 15 * DataMgr.uiSclY, mStateBtnRect[0].width, mStateBtnRect[0].height, mStateBtnRect[1], GUIAlign.Top, GUIAlign.Bottom);
		mStateBtnRect[3] = Rector.rect(0, 15 * DataMgr.uiSclY, mStateBtnRect[0].width, mStateBtnRect[0].height, mStateBtnRect[2], GUIAlign.Top, GUIAlign.Bottom);
		mStateBtnRect[4] = Rector.rect(0, 15 * DataMgr.uiSclY, mStateBtnRect[0].width, mStateBtnRect[0].height, mStateBtnRect[3], GUIAlign.Top, GUIAlign.Bottom);
		mStateBtnRect[5] = Rector.rect(0, 15 * DataMgr.uiSclY, mStateBtnRect[0].width, mStateBtnRect[0].height, mStateBtnRect[4], GUIAlign.Top, GUIAlign.Bottom);

		//战车列表4*4的位置
		mCarBtnRect[0] = rector(Screen.width * 0.27f, Screen.height * 0.11f, 120 * DataMgr.uiSclY, 120 * DataMgr.uiSclY, GUIAlign.LeftTop, this);
		mCarBtnRect[1] = Rector.rect(mCarBtnRect[0].width * 0.7f, 0, mCarBtnRect[0].width, mCarBtnRect[0].height, mCarBtnRect[0], GUIAlign.Left, GUIAlign.Right);
		mCarBtnRect[2] = Rector.rect(mCarBtnRect[0].width * 0.7f, 0, mCarBtnRect[0].width, mCarBtnRect[0].height, mCarBtnRect[1], GUIAlign.Left, GUIAlign.Right);
		mCarBtnRect[3] = Rector.rect(mCarBtnRect[0].width * 0.7f, 0, mCarBtnRect[0].width, mCarBtnRect[0].height, mCarBtnRect[2], GUIAlign.Left, GUIAlign.Right);
		
		mCarBtnRect[4] =rector(Screen.width * 0.27f, Screen.height * 0.31f, mCarBtnRect[0].width, mCarBtnRect[0].height, GUIAlign.LeftTop, this);
		mCarBtnRect[5] = Rector.rect(mCarBtnRect[0].width * 0.7f, 0, mCarBtnRect[0].width, mCarBtnRect[0].height, mCarBtnRect[4], GUIAlign.Left, GUIAlign.Right);
		mCarBtnRect[6] = Rector.rect(mCarBtnRect[0].width * 0.7f, 0, mCarBtnRect[0].width, mCarBtnRect[0].height, mCarBtnRect[5], GUIAlign.Left, GUIAlign.Right);
		mCarBtnRect[7] = Rector.rect(mCarBtnRect[0].width * 0.7f, 0, mCarBtnRect[0].width, mCarBtnRect[0].height, mCarBtnRect[6], GUIAlign.Left, GUIAlign.Right);
		
		mCarBtnRect[8] = rector(Screen.width * 0.27f, Screen.height * 0.51f, mCarBtnRect[0].width, mCarBtnRect[0].height, GUIAlign.LeftTop, this);
		mCarBtnRect[9] = Rector.rect(mCarBtnRect[0].width * 0.7f, 0, mCarBtnRect[0].width, mCarBtnRect[0].height, mCarBtnRect[8], GUIAlign.Left, GUIAlign.Right);
		mCarBtnRect[10] = Rector.rect(mCarBtnRect[0].width * 0.7f, 0, mCarBtnRect[0].width, mCarBtnRect[0].height, mCarBtnRect[9], GUIAlign.Left, GUIAlign.Right);
		mCarBtnRect[11] = Rector.rect(mCarBtnRect[0].width * 0.7f, 0, mCarBtnRect[0].width, mCarBtnRect[0].height, mCarBtnRect[10], GUIAlign.Left, GUIAlign.Right);
		
		mCarBtnRect[12] = rector(Screen.width * 0.27f, Screen.height * 0.71f, mCarBtnRect[0].width, mCarBtnRect[0].height, GUIAlign.LeftTop, this);
		mCarBtnRect[13] = Rector.rect(mCarBtnRect[0].width * 0.7f, 0, mCarBtnRect[0].width, mCarBtnRect[0].height, mCarBtnRect[12], GUIAlign.Left, GUIAlign.Right);
		mCarBtnRect[14] = Rector.rect(mCarBtnRect[0].width * 0.7f, 0, mCarBtnRect[0].width, mCarBtnRect[0].height, mCarBtnRect[13], GUIAlign.Left, GUIAlign.Right);
		mCarBtnRect[15] = Rector.rect(mCarBtnRect[0].width * 0.7f, 0, mCarBtnRect[0].width, mCarBtnRect[0].height, mCarBtnRect[14], GUIAlign.Left, GUIAlign.Right);
		
	
		
	}

	/// <summary>
	/// Advances the scroll view only while the shop is shown; call once per frame alongside onGUI.
	/// </summary>
	public void update() {
		if (!visible) {
			return;
		}
		mShopItemsView.update();
	}
	
	public void onGUI(GUISkin skin) {
		if (!visible) {
			return;
		}

		// The skin is shared, so its label alignment and colour are saved and restored after
		// drawing the message.
		if (msg.Length > 0) {
			TextAnchor ta = skin.label.alignment;
			Color color = skin.label.normal.textColor;
			skin.label.alignment = TextAnchor.MiddleCenter;
			skin.label.normal.textColor = Color.red;
			GUI.Label(mMsgRect, msg, skin.label);
			skin.label.alignment = ta;
			skin.label.normal.textColor = color;
		}
		
		
		switch(mode){
		case 0:
			MenuUI.i.bgtype = 2;//款式列表界面的背景图片是 2，《购物车》界面
			
			bTankShop = false;
			ShopList(skin);
			break;
		case 1:
			MenuUI.i.bgtype = 1;
			SecPrompt(skin);
			break;
		case 2:
			MenuUI.i.bgtype = 1;
			bTankShop = true;
			// Mode 2 forces shoptype to 1 and changeState to true on every frame it is drawn, so
			// these values persist after leaving the tank grid.
			shoptype = 1;//重置shoptype 为1，即借弹药店的袋子暂时让战车商店的一个《购物车》入口显示出来
			changeState = true;
			UpgradeTankShop(skin);
			break;

		}
	}
	

	/// <summary>
	/// Draws the balance, the category buttons, the paging buttons and Back, then the list itself
	/// last.
	/// </summary>
	private void ShopList(GUISkin skin){
		
		moneycoin.text = gs.myPlyData.money.ToString();
		GUI.Label(mPromBtnRect6, moneycoin, skin.label);
		
		string action = string.Empty;
		// Each category button resets the page to 0, rebuilds the list and sets a one-space action
		// so onBtnClicked still fires.
		if (GUI.Button(mPromBtnRect1, gs.lan.str("AllShop"), skin.button)) {
			shoptype = 0;
			pageIndex = 0;
			refreshItems();
			action = " ";			
		}
		if (GUI.Button(mPromBtnRect2, gs.lan.str("Gadgets"), skin.button)) {
			shoptype = 2;
			pageIndex = 0;
			refreshItems();
			action = " ";
		}
        // When isTno is 8, only three categories are offered, and "SpecialPackets" moves into the
        // third slot.
        if (MenuUI.i.isTno != 8) {
			if (GUI.Button(mPromBtnRect3, gs.lan.str("Drivers"), skin.button)) {
				shoptype = 3;
				pageIndex = 0;
				refreshItems();
				action = " ";
			}
			if (GUI.Button(mPromBtnRect4, gs.lan.str("SpecialPackets"), skin.button)) {
				shoptype = 4;
				pageIndex = 0;
				refreshItems();
				action = " ";
			}
			if (GUI.Button(mPromBtnRect5, gs.lan.str("ChongZhi"), skin.button)) {
				shoptype = 5;
				pageIndex = 0;
				refreshItems();
				action = " ";
			}
        } else {
			if (GUI.Button(mPromBtnRect3, gs.lan.str("SpecialPackets"), skin.button)) {
				shoptype = 4;
				pageIndex = 0;
				refreshItems();
				action = " ";
			}
        }
		// "<<" appears only after the first page.
		if (pageIndex > 0 && GUI.Button(mPageBtnRect1, "<<", skin.button)) {
			pageIndex--;
			refreshItems();
			this.onBtnClicked(" ");	
		}
		// ">>" appears only while more matches remain after this page: with curtypenum 12 and
		// pageSize 5, page 1 shows it (12 > 10) but page 2 does not (12 > 15 fails).
		if( this.curtypenum > ( this.mShopItemsView.pageSize * (this.pageIndex + 1) ) && GUI.Button(mPageBtnRect2, ">>", skin.button) ) {
			pageIndex++;
			refreshItems();
			this.onBtnClicked(" ");			
		}
		
		//返回按钮
		if (GUI.Button(mBackRect, gs.lan.str("Back"), skin.button)) {
			// The Back action string is passed to onBtnClicked at the end of the frame.
			action = "Top10Frame_OK";
		}

		//动作判断
		if (action.Length > 0 && onBtnClicked != null) {
			onBtnClicked(action);
		}
		
		mShopItemsView.onGUI(skin);
	}


	/// <summary>
	/// Draws the nationality column, the balance, the grid (while changeState is set), Back and the
	/// paging buttons; one shared action string is sent at the end.
	/// </summary>
	private void UpgradeTankShop(GUISkin skin){//战车商店的所有动作判断
		Texture2D tmpbg = skin.box.normal.background;
		skin.box.normal.background = mEmptySlotTex;
		GUI.Box(rect, string.Empty, skin.box);
		skin.box.normal.background = tmpbg;
		
		moneycoin.text = gs.myPlyData.money.ToString();
		GUI.Label(urMoneyRect, moneycoin, skin.label);
		//战车国家显示
		string action = string.Empty;
		// Every nationality button follows the same pattern: the highlighted texture when it
		// matches curStatetype, and on click it sets curStatetype and clears the paging flags so
		// the grid restarts at its first 16 tanks.
		if(curStatetype == 3){
			mEmptyBtnStyle.normal.background = mCnTex;
		}
		else{
			mEmptyBtnStyle.normal.background = mCn2Tex;
		}
		if (GUI.Button(mStateBtnRect[0], string.Empty, mEmptyBtnStyle)) {
			tmpStateid = 0;	
			action = " ";
			curStatetype = 3;
			changeState = true;		
			this.bShowForwardBtn = false;
			this.bShowNextBtn = false;
			this.bShowNexTank = false;
		}
		if (curStatetype == 0) {
			mEmptyBtnStyle.normal.background = mGnTex;
		}else{
			mEmptyBtnStyle.normal.background = mGn2Tex;
		}
		if (GUI.Button(mStateBtnRect[1], string.Empty, mEmptyBtnStyle)) {
			tmpStateid = 1;	
			curStatetype = 0;	
			action = " ";
			changeState = true;	
			this.bShowForwardBtn = false;
			this.bShowNextBtn = false;	
			this.bShowNexTank = false;
		}
		if (curStatetype == 1) {
			mEmptyBtnStyle.normal.background = mAnTex;
		}else{
			mEmptyBtnStyle.normal.background = mAn2Tex;
		}
		if (GUI.Button(mStateBtnRect[2], string.Empty, mEmptyBtnStyle)) {
			tmpStateid = 2;		
			curStatetype = 1;		
			action = " ";
			changeState = true;			
			this.bShowForwardBtn = false;
			this.bShowNextBtn = false;
			this.bShowNexTank = false;		
		}
		if (curStatetype == 2) {
			mEmptyBtnStyle.normal.background = mRnTex;
		}else{
			mEmptyBtnStyle.normal.background = mRn2Tex;
		}
		if (GUI.Button(mStateBtnRect[3], string.Empty, mEmptyBtnStyle)) {
			tmpStateid = 3;	
			curStatetype = 2;
			action = " ";
			changeState = true;			
			this.bShowForwardBtn = false;
			this.bShowNextBtn = false;
			this.bShowNexTank = false;
		}
		if (curStatetype == 4) {
			mEmptyBtnStyle.normal.background = mEnTex;
		}else{
			mEmptyBtnStyle.normal.background = mEn2Tex;
		}
		if (GUI.Button(mStateBtnRect[4], string.Empty, mEmptyBtnStyle)) {
			tmpStateid = 4;	
			curStatetype = 4;
			action = " ";
			changeState = true;			
			this.bShowForwardBtn = false;
			this.bShowNextBtn = false;
			this.bShowNexTank = false;
		}
		if (curStatetype == 5) {
			mEmptyBtnStyle.normal.background = mFnTex;
		}else{
			mEmptyBtnStyle.normal.background = mFn2Tex;
		}
		if (GUI.Button(mStateBtnRect[5], string.Empty, mEmptyBtnStyle)) {
			tmpStateid = 5;	
			curStatetype = 5;
			action = " ";
			changeState = true;			
			this.bShowForwardBtn = false;
			this.bShowNextBtn = false;
			this.bShowNexTank = false;
		}
		// Cleared so the grid cells drawn next with mEmptyBtnStyle are invisible hit areas rather
		// than showing the last flag.
		mEmptyBtnStyle.normal.background = null;

		if(changeState){
			refreshTankItems(skin);
		}
		//返回按钮
		if (GUI.Button(mBackRect, gs.lan.str("Back"), skin.button)) {
			action = "Top10Frame_OK";
			changeState = false;
			this.bShowForwardBtn = false;
			this.bShowNextBtn = false;
			this.bShowNexTank = false;
		}
		
		// ">>" is always offered here; it switches the grid to the tanks after the 16th.
		if(GUI.Button(mPageBtnRect2, ">>", skin.button)){
			this.bShowNexTank = true;
			this.bShowForwardBtn = true;
			this.bShowNextBtn = false;
			this.onBtnClicked(" ");	
		}
		if(this.bShowForwardBtn && GUI.Button(mPageBtnRect1, "<<", skin.button)){
			this.bShowNexTank = false;
			this.bShowForwardBtn = false;
			this.bShowNextBtn = true;
			this.onBtnClicked(" ");	
		}
		
		//动作判断
		if (action.Length > 0 && onBtnClicked != null) {
			onBtnClicked(action);
		}
	}

	/// <summary>
	/// Rebuilds the list for the current shoptype and pageIndex and resets `selected`, so any
	/// previous selection is lost.
	/// </summary>
	public void refreshItems() {//加载、重置“弹药店”的列表
		mShopitems.Clear();
		mShopItemsView.clear();
		this.curtypenum = 0;
		selected = -1;
		int num = 0;
		for (int i = 0; i < gs.items.Count; ++i) {
			Item it = gs.items[i] as Item;
			PropData pd = DataMgr.prop(it.tmpl);
			if (pd != null) {
				ShopBuyItem p = new ShopBuyItem();
				// The category filter on the prop's type; shoptype 0 also excludes mesh props and
				// names starting with "p", and shoptype 4 needs it.num == -1.
				if ((shoptype == 0 && !pd.type.Equals("mesh") && !pd.localName.StartsWith("p")) ||
					(shoptype == 1 && pd.type.Equals("mesh")) ||
						(shoptype == 2 && (pd.type.StartsWith("aura") || pd.type.StartsWith("skin"))) ||
						(shoptype == 3 && pd.type.Equals("driver")) ||
						(shoptype == 4 && (pd.type.Equals("pkgs") || pd.type.Equals("mesh")) && it.num == -1) ||
						(shoptype == 5 && pd.type.Equals("cmcc"))) {
                // Template range gate: normally only templates below 3200 pass; when isTno is 8,
                // templates 3000-3400 are excluded instead.
                if (( MenuUI.i.isTno != 8 && it.tmpl < 3200) || (MenuUI.i.isTno == 8 && (it.tmpl < 3000 || it.tmpl > 3400))) {
						curtypenum++;
						// Every match is counted, but only those after the first pageIndex*5 are
						// added, up to pageSize; e.g. on page 2, rows start at the 11th match.
						if(curtypenum > pageIndex*5 && num < mShopItemsView.pageSize){
							num++;
							p.tex = pd.icon1;
							// id is the index in gs.items, not the template id.
							p.id = i;
							p.filter = pd.type;
							p.name = pd.localName;
							p.msg = pd.localDesc;
							p.item = it;
							p.selectedTex = null;
							mShopitems.Add(p);
							mShopItemsView.addScrollItem(p);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Despite its name, this draws the grid directly and is called on every GUI frame while
	/// changeState is set; nothing is cached between calls.
	/// </summary>
	public void refreshTankItems(GUISkin skin ) {
		int num = 0;
		int i2 = 0;
		Texture2D tmpbg = skin.box.normal.background;
		Texture liantong = Resources.Load("ui/Overhead") as Texture;
		skin.box.normal.background = mboxPngTex;
		
		int userTankLevel = 0;
		// The player's tank level for the current nationality is taken from the ';'-separated
		// buytanklevel string; e.g. "2;0;4;1;0;0" with curStatetype 2 gives 4.
		if(gs.myPlyData.buytanklevel.Length > 0 && curStatetype < 6){
			char[] sp = {';'};
			string[] sids = gs.myPlyData.buytanklevel.Split(sp);
			userTankLevel = Convert.ToInt16(sids[curStatetype]);
		}
		for (int i = 0; i < gs.items.Count; ++i) {
			Item item = gs.items[i] as Item;
			PropData pd = DataMgr.prop(item.tmpl);
			// Only mesh props with templates 1001-1999 are tanks here; the nationality is
			// (tmpl-1000)/100, e.g. 1305 -> 3.
			if (pd != null && pd.type.Equals("mesh") && item.tmpl>1000 && item.tmpl <2000) {
					// i2 counts the tanks of this nationality seen so far; with bShowNexTank,
					// every item is skipped until i2 passes 16, so the second screen starts at the
					// 17th tank.
					if((item.tmpl - 1000) / 100 == curStatetype && item.num > -1){
						i2++;
					}
					if(bShowNexTank){
						if(i2 <= 16){
							continue;
						}
					}
					int q=(item.tmpl - 1000) / 100;
					if(q<0){
						q=0;
					}
					if (q == curStatetype && num < 16 && item.num > -1) {
						// item.num acts as the required level: a tank is buyable when
						// userTankLevel >= num-1, so with level 4, num 5 is buyable and num 6 is
						// locked.
						if(userTankLevel >= item.num-1 && item.num < 20){
							#region //可以购买
							if(pd.icon1 == null){
								Debug.Log(pd.tmpl + " \t" + pd.name);
							}
							GUI.DrawTexture(mCarBtnRect[num], pd.icon1);
							
							skin.box.hover.background = mEmptySlotTex;
							GUI.Box(mCarBtnRect[num], string.Empty, skin.box);
							skin.box.hover.background = null;
							if (GUI.Button(mCarBtnRect[num], string.Empty, mEmptyBtnStyle)) {
								selected = gs.getItemIndex(item.tmpl);
								mode = 1;
							}
							// The check mark is drawn only when the level strictly exceeds num-1,
							// i.e. for num up to userTankLevel.
							if(userTankLevel > item.num-1){
								GUI.DrawTexture(new Rect(mCarBtnRect[num].x + mCarBtnRect[num].width * 0.48f, mCarBtnRect[num].y + mCarBtnRect[num].height * 0.83f,DataMgr.x(24),DataMgr.y(24)), selectedTex);
							}
							#endregion
						}
						else if(item.level < 11 && item.num < 20){
							GUI.DrawTexture(mCarBtnRect[num], pd.icon2);
							GUI.DrawTexture(mCarBtnRect[num], liantong);
							if (GUI.Button(mCarBtnRect[num], string.Empty, mEmptyBtnStyle)) {
								selected = gs.getItemIndex(item.tmpl);
								mode = 1;
							}
						}
						else{
							GUI.DrawTexture(mCarBtnRect[num], pd.icon2);
							GUI.DrawTexture(mCarBtnRect[num], liantong);
						}
						Rect lableRect = Rector.rect(-mCarBtnRect[num].width, 0, mCarBtnRect[num].width * 0.6f, mCarBtnRect[num].height * 0.5f, mCarBtnRect[num], GUIAlign.LeftTop, GUIAlign.RightTop);
						// Full-white label when the player's level reaches item.num,
						// half-transparent otherwise.
						GUI.Label(lableRect, pd.localName, (gs.myPlyData.level >= item.num) ? hplable : hplable2);
						moneycoin.text = item.money.ToString();
						Rect lableCoinRect = Rector.rect(-mCarBtnRect[num].width * 0.8f, mCarBtnRect[num].height * 0.2f, mCarBtnRect[num].width * 0.8f, mCarBtnRect[num].height * 0.5f, mCarBtnRect[num], GUIAlign.LeftBottom, GUIAlign.RightBottom);
						GUI.Label(lableCoinRect, moneycoin, (gs.myPlyData.level >= item.num) ? hplable : hplable2);
						// Connectors are drawn only between cells in the same row: cells 0-2 get
						// one, cell 3 does not ((3+1)%4 == 0), and num < 15 excludes the last
						// cell.
						if(num < 15 && (num+1) % 4 > 0){
							GUI.DrawTexture(new Rect(mCarBtnRect[num].x + mCarBtnRect[num].width, mCarBtnRect[num].y + mCarBtnRect[num].height * 0.45f, mCarBtnRect[num].width * 0.7f, DataMgr.y(7)),mCarLineTex);
						}
						num++;
					}
				
			}
			
		}
		
		// Restores the shared skin's box background changed at the start.
		skin.box.normal.background = tmpbg;
	}
	
	/// <summary>
	/// Turns a list row click into the prompt; returns early when onItemEquiped has no subscriber,
	/// so the prompt opens only when one is attached.
	/// </summary>
	private void itemClicked(ScrollItem item) {
		if (onItemEquiped == null || item==null) {
			return;
		}
		//隐藏列表放示次级菜单SecPrompt,点是和否之后继续回到列表
		onBtnClicked(" ");
		ShopBuyItem sbtItem = item as ShopBuyItem;
		iTmpId = sbtItem.item.tmpl;
		iTmpName = sbtItem.name;
		mode = 1;

		// The row's template id is turned back into an index in gs.items, which SecPrompt reads.
		selected = gs.getItemIndex(iTmpId);

	}

	/**
	 * 点击图标切换菜单
	 */
	private void SecPrompt(GUISkin skin){//次级菜单界面
		Texture2D tmpbg = skin.box.normal.background;
        Texture2D maskTex = Resources.Load("ui/listbox") as Texture2D;
		skin.box.normal.background = maskTex;
		GUI.Box(mSecPromptRect, string.Empty, skin.box);
		skin.box.normal.background = tmpbg;
		
		// Close restores the previous screen only when onBtnClicked has a subscriber: the tank
		// grid if changeState is set, otherwise the list.
		if (GUI.Button(mSecPromptCloseRect, " X ", skin.button)) {
			if (onBtnClicked != null) {
				onBtnClicked(" ");
            if(changeState){
                mode = 2;
            }
            else{
				mode = 0;
			}
			}
		}
		
		if(selected >= 0 && selected <= gs.items.Count){
			Texture2D coin = Resources.Load("ui/coin") as Texture2D;
			Texture2D rmb = Resources.Load("ui/rmb") as Texture2D;
			
			GUIContent itp = new GUIContent();
			GUIContent tmpSb = new GUIContent();
			
			Item item = gs.items[selected] as Item;
			
			// The same buytanklevel lookup as in refreshTankItems, so buyability here agrees with
			// the grid.
			int userTankLevel = 0;
			if(gs.myPlyData.buytanklevel.Length > 0  && curStatetype < 6){
				char[] sp = {';'};
				string[] sids = gs.myPlyData.buytanklevel.Split(sp);
				userTankLevel = Convert.ToInt16(sids[curStatetype]);
			}
			
			PropData pd = DataMgr.prop(item.tmpl);
			string tmpstatus = string.Empty;
			Color colortiplab = skin.label.normal.textColor;
			skin.label.normal.textColor = new Color(0.98f, 0.89f, 0.72f);
			GUI.Label(iti1Rect, pd.localName, skin.label);
			skin.label.normal.textColor = colortiplab;
			skin.label.wordWrap = true;
			// Locked tanks (template 1000-2000, level below 11, userTankLevel+1 < num) show ydmsg
			// with #name# and #money# replaced, the price taken from mTankLevelRMB[item.level];
			// when isTno is not 1, a fixed phrase is removed from the text.
			if(item.tmpl <= 2000 && item.tmpl >= 1000 && item.level < 11 && userTankLevel+1 < item.num){
				tmpstatus = MenuUI.i.ydmsg;
				tmpstatus = tmpstatus.Replace("#name#", "游戏道具");
				tmpstatus = tmpstatus.Replace("#money#", GameServer.i.mTankLevelRMB[item.level].ToString());
				if(MenuUI.i.isTno != 1){
					tmpstatus = tmpstatus.Replace("中国移动.", string.Empty);
				}
				GUI.Label(iti4Rect, tmpstatus, skin.label);
			}
			GUI.Label(iti2Rect, pd.localDesc, skin.label);
			skin.label.wordWrap = false;
			tmpSb.text = item.money.ToString();

			//另加：查看配件按钮，如果是战车：通过战车“战斗力”显示配件的详细信息
			if(item.tmpl <= 2000 && item.tmpl >= 1000){//如果是战车
				// For tanks, stores the tank template and the selected index on GameServer.i
				// before requesting its parts, after sending the ShopCheckTankComponents action.
				if (GUI.Button(mSecPromptCheckCmp, gs.lan.str("CheckCmp"), skin.button)) {

                    onBtnClicked("ShopCheckTankComponents");
					
					Item tmpItem = gs.items[selected] as Item;
					GameServer.i.curComponentTankID = tmpItem.tmpl;
					Debug.Log(selected);
					GameServer.i.curComponentTmpl = selected;
					gs.GetUserTankParts(tmpItem.tmpl);
				}
			}
			
			//添加RMB购买道具
            if(item.tmpl > 3000){
                 tmpSb.image =  rmb;
                 tmpstatus = MenuUI.i.ydmsg;
				 tmpstatus = tmpstatus.Replace("#name#", pd.localName);
				 tmpstatus = tmpstatus.Replace("#money#", item.money.ToString());
				
				TextAnchor ta = skin.label.alignment;
				skin.label.alignment = TextAnchor.UpperLeft;
				skin.label.wordWrap = true;
				GUI.Label(iti4Rect, tmpstatus, skin.label);
				skin.label.wordWrap = false;
				skin.label.alignment = ta;
				
				// Price and name are stored every frame, before Buy is pressed, so they are
				// current when the action fires.
				iTmpMoney = item.money;//为按钮回调记录数据
                iTmpName =  DataMgr.prop(item.tmpl).localName;
				if (GUI.Button(iti6Rect, gs.lan.str("Buy"), skin.button) && onBtnClicked != null) {
						onBtnClicked("Shop_MoneySmSBuy");
			    }
			    GUI.Label(iti5Rect, tmpSb, skin.label);
			    Debug.Log(selected + "\t\t" + item.tmpl);
			}else{
				tmpSb.image =  coin;
				iTmpMoney = item.money;//为按钮回调记录数据
                iTmpName =  DataMgr.prop(item.tmpl).localName;
				
				Item buyitem = gs.items[selected] as Item;//传入当前物品（战车或武器）
				
				if (GUI.Button(iti6Rect, gs.lan.str("Buy"), skin.button) && onBtnClicked != null) {
					if(bTankShop){
						// Tank shop: the coin purchase is sent only when the level allows it and
						// the balance covers the price; e.g. level 3, num 4, money 500, price 400
						// gives Shop_MoneyBuy, while num 6 gives Shop_RMBBuy.
						if((userTankLevel + 1) >= buyitem.num && gs.myPlyData.money >= buyitem.money){
                    		onBtnClicked("Shop_MoneyBuy");
							Debug.Log("Shop_MoneyBuy\t\t\t" + userTankLevel + "\t\t" + buyitem.num);
                		}
						else{
                    		onBtnClicked("Shop_RMBBuy");
							Debug.Log("Shop_RMBBuy\t\t\t" + userTankLevel + "\t\t" + buyitem.num);
                		}
					}
					else{
						// Outside the tank shop, Buy does nothing when the balance is too low.
						if(gs.myPlyData.money >= buyitem.money){
							onBtnClicked("Shop_MoneyBuy");
							Debug.Log("Shop_MoneyBuy\t\t\t" + userTankLevel + "\t\t" + buyitem.num);
						}
					}
				}
				// Switches the list to shoptype 5 and keeps the prompt open on template 3003;
				// selected must be set after refreshItems, because refreshItems resets it to -1.
				if (GUI.Button(mSecPromptLeftBuy, gs.lan.str("YDMakeMoney"), skin.button)) {
					shoptype = 5;
					pageIndex = 0;
					mode = 1;
				    refreshItems();
				    selected = gs.getItemIndex(3003);
				}
				
			}
			
			// Locked tanks show the rmb upgrade price instead of the coin price.
			if(item.tmpl <= 2000 && item.tmpl >= 1000 && item.level < 11 && userTankLevel+1 < item.num){
				itp.image = rmb;
				itp.text = GameServer.i.mTankLevelRMB[item.level].ToString();
				GUI.Label(iti5Rect, itp, skin.label);
			}
			else{
				GUI.Label(iti5Rect, tmpSb, skin.label);
			}
			GUI.DrawTexture(itemIconRect, pd.icon1);
		}
	}

	/// <summary>
	/// One list row: the icon, name, description and price of a gs.items entry, built by
	/// refreshItems.
	/// </summary>
	public class ShopBuyItem : ScrollItem {
		public Texture2D tex;
		public Texture2D selectedTex;
		public string name = string.Empty;
		public string msg = string.Empty;
		public Item item;
		public GUIStyle hplable = new GUIStyle();
		
		public ShopBuyItem() {
			hplable.fontSize = 20;
			hplable.normal.textColor = new Color(1f, 1f, 1f, 1f);
		}
		
		public event Action<ShopBuyItem> onItemBtnClicked;
		
		/// <summary>
		/// Clicks outside the row return false; a click in the 64x64 bottom-right corner fires
		/// onItemBtnClicked (when subscribed) and also returns false; any other click in the row
		/// returns true.
		/// </summary>
		public override bool mouseClickedIn(Rect rect, Vector3 p) {
			if (!rect.Contains(p)) {
				return false;
			}
			Rect r = Rector.rect(DataMgr.x(-10), DataMgr.y(-10), DataMgr.x(64), DataMgr.y(64), rect, GUIAlign.RightBottom);
			if (r.Contains(p) && onItemBtnClicked != null) {
				onItemBtnClicked(this);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Draws the row frame with a hover texture, then restores the shared skin; it loads its
		/// textures through Resources.Load on every draw.
		/// </summary>
		public override void draw(Rect rect, GUISkin skin) {//”弹药店“列表界面-绘制每一个小矩形框等细节
			Texture2D emptyWriteTex = Resources.Load("ui/box_line") as Texture2D;
			Texture2D mouseOnTex = Resources.Load("ui/window on") as Texture2D;
			Texture2D coin = Resources.Load("ui/coin") as Texture2D;
			Texture2D rmb = Resources.Load("ui/rmb") as Texture2D;
			
			Texture2D tmpbg = skin.box.normal.background;
			
			GUIContent itp = new GUIContent();
			
			skin.box.normal.background = emptyWriteTex;
			skin.box.hover.background = mouseOnTex;//鼠标点的时候图片
			GUI.Box(rect, string.Empty, skin.box);
			skin.box.normal.background = tmpbg;
			skin.box.hover.background = null;
			
			Rect tpIConRect = Rector.rect(Screen.height * 0.13f, Screen.height * 0.13f, rect, GUIAlign.Left);
			GUI.DrawTexture(tpIConRect, tex);
			//如果为“选择的”，翻缀《已装备》的标签
			if (selectedTex != null) {
				// The overlay is drawn only when selectedTex is set; refreshItems always leaves it
				// null.
				GUI.DrawTexture(new Rect(rect.x, rect.y, DataMgr.x(78), DataMgr.y(78)), selectedTex);
			}
			
			
			Color csColor = skin.label.normal.textColor;
			skin.label.normal.textColor = new Color(0.98f, 0.89f, 0.72f);
			Rect lable1Rect = Rector.rect(5, 0, rect.width - tpIConRect.width, Screen.height * 0.07f, tpIConRect, GUIAlign.LeftTop, GUIAlign.RightTop);
			GUI.Label(lable1Rect, name, skin.label);
			skin.label.normal.textColor = csColor;
		
			Rect lable2Rect = Rector.rect(5, 0, lable1Rect.width * 0.8f, lable1Rect.height, lable1Rect, GUIAlign.LeftTop, GUIAlign.LeftBottom);
			GUI.Label(lable2Rect, msg, hplable);
			
			Rect lableIconRect = Rector.rect(DataMgr.x(-10), DataMgr.y(-10), DataMgr.x(90), DataMgr.y(78), rect, GUIAlign.RightBottom);
			
			itp.text = item.money.ToString();
			// Templates below 3000 show the coin icon, and all others show rmb.
			itp.image = (item.tmpl < 3000) ? coin : rmb;
			GUI.Label(lableIconRect, itp, skin.label);		
		}
	}
}
