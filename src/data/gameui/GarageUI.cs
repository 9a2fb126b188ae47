/*
 * Draws the garage screen with Unity's immediate-mode GUI, using the slots, player data and
 * language strings held by gs. setLayout must run before refreshItems or onGUI: it computes every
 * rect and creates the skins, sign-in and research sub-screens that those methods use.
 * refreshItems turns gs.slots into SlotItem rows for the scroll view, the aura and skin lists, and
 * the equipped-aura slot list. onGUI picks what to draw from the mode field, and curid, pageIndex
 * and the show flags carry state between frames. User actions leave the class as string messages
 * through onBtnClicked and as (putID, takeID) pairs through onItemEquiped, where -1 means no item.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Garage : UIElement {
	#region SlotItem
	/// <summary>
	/// One row of the scroll list. It carries the icons and the Slot it shows, and the Garage
	/// builds one in refreshItems for each slot in gs.slots, plus a final buy-tank entry with id 0
	/// and a null slot.
	/// </summary>
	public class SlotItem : ScrollItem {
		public Texture2D		tex;
		public Texture2D		selectedTex;
		public Texture2D		frameTex;
		public Texture2D		delTex;
		public Slot				slot;
		/// <summary>
		/// Per-item text style for the name, count and duration lines; the constructor sets it to
		/// white, size 22.
		/// </summary>
		public GUIStyle         hplable = new GUIStyle();

		public string name = "";
		// =============================
		public SlotItem() {
			hplable.fontSize = 22;
			hplable.normal.textColor = new Color(1, 1, 1, 1);
		}
		/// <summary>
		/// Raised when a click lands in the item's bottom-right corner area; refreshItems wires it
		/// to itemDeleteClicked, which opens the item detail prompt.
		/// </summary>
		public event Action<Garage.SlotItem> onItemBtnClicked;
		// ==============================

		public override bool mouseClickedIn(Rect rect, Vector3 p) {
			if(!rect.Contains(p))
				return false;

			//delete button clicked.
			Rect delRect = Rector.rect(DataMgr.x(-10), DataMgr.y(-10), DataMgr.x(64), DataMgr.y(64),
			                           rect, GUIAlign.RightBottom);
			if(delRect.Contains(p)) {
				if(onItemBtnClicked != null)
					onItemBtnClicked(this);
				return false;
			}

			return true;
		}
		/// <summary>
		/// Both box textures are loaded on every draw call. The shared skin's box backgrounds are
		/// swapped only for this one GUI.Box call; normal is put back afterwards, and hover is set
		/// to null rather than to its earlier value.
		/// </summary>
		public override void draw(Rect rect, GUISkin skin) {
			Texture2D bgTex0 = Resources.Load("ui/box_line") as Texture2D;
			Texture2D bgTex1 = Resources.Load("ui/window on") as Texture2D;

			Texture2D bk = skin.box.normal.background;
			skin.box.normal.background = bgTex0;
			skin.box.hover.background = bgTex1;
			GUI.Box(rect, "", skin.box);

			skin.box.normal.background = bk;
			skin.box.hover.background = null;

			// Square icon area, 80 scaled units on a side, placed 5 units in from the row's left
			// edge.
			Rect icoRect = Rector.rect(5, 0, DataMgr.y(80), DataMgr.y(80), rect, GUIAlign.Left);
			
			// 检查tex 是否为null
			if (tex == null)
			{
				Debug.Log(slot.tmpl);
			}
			GUI.DrawTexture(icoRect, tex);

			// The buy-tank entry (no slot, id 0) shows only its icon; every later step reads slot
			// fields.
			if (slot == null && id == 0)
				return;

			// Texture2D converts to bool as a Unity object test. refreshItems sets selectedTex
			// only for slots marked used, so the check mark appears only on equipped items.
			if (selectedTex)
				GUI.DrawTexture(new Rect(rect.x + DataMgr.x(50), rect.y + DataMgr.x(50), DataMgr.x(32), DataMgr.y(32)),
				                selectedTex);
			
			// The name, count and duration rows are stacked: each rect is anchored to the bottom
			// of the one before it and keeps its width and height.
			Rect nameRect = Rector.rect(5, 0, rect.width - icoRect.width, DataMgr.x(36), icoRect, GUIAlign.LeftTop, GUIAlign.RightTop);
			GUI.Label(nameRect, name, hplable);

			Rect numRect = Rector.rect(0, 0, nameRect.width, nameRect.height, nameRect, GUIAlign.LeftTop, GUIAlign.LeftBottom);
			GUI.Label(numRect, Utility.numberToString(slot.num), hplable);
			
			Rect durRect = Rector.rect(0, 0, nameRect.width, nameRect.height, numRect, GUIAlign.LeftTop, GUIAlign.LeftBottom);

			// The duration row shows slot.life through Utility.timeToString, and the count row
			// above it uses Utility.numberToString.
			GUI.Label(durRect, Utility.timeToString(slot.life), hplable);
		}
	}
	#endregion
	
	#region Auxiliary
	public int curTrank;
	public int curColor;

	public Camera showCamera;
	public GameServer gs;
	public TankShow tankShow;

	/// <summary>
	/// Top-left of the first of three equipped-aura slots; drawItems, EventMonitor and
	/// drawMySlotsChangedBtn each step right from it by mSlotSize.x plus 10 scaled units.
	/// </summary>
	protected Rect 			mSlotRect;			//用于展示的
	protected Vector2		mSlotSize;			//插槽大小
	protected Vector2       mSlotSize2;
	protected Texture2D		mEmptySlotTex;		//插槽Empty 纹理
	protected Texture2D		mEquipedTex;		//已装备 纹理
	protected Texture2D		mFrameTex;			//框 纹理
	protected Texture2D		mDeleteTex;			//删除 别名出售划掉
	
	protected Texture2D     mArrowUpTex;		//Up
	protected Texture2D     mArrowDownTex;		//Down
	protected Texture2D		mSignedSucceff;		//签到成功纹理
	protected Texture2D		mBuyTankTex;		//购买坦克
	protected ScrollView	mMyItemsView;		//物品展示框
	
	/// <summary>
	/// Equipped aura slots, filled by refreshItems in gs.slots order; drawItems shows the first
	/// three.
	/// </summary>
	protected List<Slot>	mSlots;				//用于展示的插槽，
	/// <summary>
	/// The three show flags are toggled by EventMonitor and read by the popup drawers on the same
	/// frame.
	/// </summary>
	protected bool			bShowMySkinsAura;	//外观饰品展示开
	protected bool			bShowMySlotsAura;	//槽位饰品展示开
	protected bool			bShowMyDriversAura;	//头像展示开

	protected Rect			mMsgRect;			//消息区域
	protected Rect			mBackRect;			//返回按钮区域
	protected Rect			mShopRect;
	protected Rect			mArrowUpRect;		//向上按钮区域
	protected Rect			mArrowDownRect;		//向下按钮区域
	
	
	// =========================status=========================
	protected Rect			mHealthRect;		// 生命值 标签
	protected Rect			mDamageRect;		// 物理攻击力 标签
	protected Rect			mAmorRect;			// 护甲 标签
	protected Rect			mSdRect1;			// 机动性标签
	protected Rect			mSdRect2;			// 决策力标签
	protected Rect			mSdRect3;			// 单兵标签
	protected Rect			mSdRect4;			// 速射标签
	protected Rect			mSdRect5;			// 生存率标签
	protected Rect			mSdRect6;			// 导弹锁定提示标签
	
	protected Rect			mSdRectUp1;			
    protected Rect			mSdRectUp2;			
    protected Rect			mSdRectUp3;			
    protected Rect			mSdRectUp4;			
    protected Rect			mSdRectUp5;			
    protected Rect			mSdRectUp6;			
    protected Rect			mSdRectUp7;			
    protected Rect			mSdRectUp8;			
    protected Rect			mSdRectUp9;			

	protected Texture2D		mHealthTex;			//VIP标题
    protected Texture2D		mDamageTex;			//动态物理攻击
    protected Texture2D		mAmorTex;			//动态护甲
    protected Texture2D		mScoreBarTex;		//积分条
    
    protected Rect			mScoreBarUV1;
    protected Rect			mScoreBarUV2;
    
    protected Rect			mScoreBarRect;		//积分栏
    protected Rect			mScoreRect;			//积分
    
    /// <summary>
    /// Static, so it holds the rect from the latest setLayout call on any Garage instance.
    /// </summary>
    public static Rect mRankIconRect;			//头像
    
    protected Rect mRankInfoRect;				//等级信息框
    protected Rect mRankInfoRightRect;
    protected Rect mRankName1Rect;
    
    protected Rect mRankName2Rect;
    protected Rect mRankName3Rect;
    protected Rect mRankName4Rect;
    protected Texture2D		mLabelTex;
    
    protected Rect mPromBtnRect;
    protected Rect mChangeNameRect;
    protected Rect mChangePwdRect;
    protected Rect mChangeUserRect;
     
    protected Rect subMenuRect;					//底框
    
    protected Rect mSecPromptRect;				//车库右侧列表次级窗口，如材料列表 与 重生列表
    protected Rect mSecPromptContentRect;
    protected Rect mSecPromptCloseRect;
    
    protected Rect mQuickJoinGameRect;			//快速加入游戏
    
    protected Rect mUserNameRect;				//用户名
    
    protected GUIStyle mEmptyBtnStyle;			//空样式
      
    protected Rect itemTitleImgRect;
    protected Rect itemInfoRect;
    protected Rect itemIconRect;
    
    protected Rect iti1Rect;
    protected Rect iti2Rect;
    protected Rect iti3Rect;
    protected Rect iti4Rect;
    protected Rect iti5Rect;
    protected Rect iti6Rect;
    protected Rect iti7Rect;
    
    protected Rect maintaininfo1;
    protected Rect maintaininfo2;
    protected Rect maintaininfo3;
    protected Rect maintaininfo4;
    protected Rect maintaininfo5;
    protected Rect maintaininfo6;
    protected Rect maintaininfo7;
    protected Rect maintaininfo8;
    protected Rect maintaininfo9;
    protected Rect maintaininfo10;
    protected Rect maintaininfo11;
     
    protected Rect btnTaskRect;					//充值按钮
    protected Rect btnUserinfoRect;				//账户按钮
    protected Rect btnShopRect;					//商店按钮
    protected Rect btnTopRect;					//VIP用户按钮
    protected Rect btnUptreeRect;				//购买高级坦克按钮
    protected Rect btnLearnRect;				//单人练习按钮
    /// <summary>
    /// Zero-based page of mesh items shown in the scroll view; the arrow buttons change it and then
    /// rebuild the list.
    /// </summary>
    public int pageIndex = 0;					//页数
    /// <summary>
    /// Number of mesh-type slots, counted by refreshItems; Garagelist compares it with the page
    /// size to decide whether a next page exists.
    /// </summary>
    public int curtypenum;						//车库坦克数量
    private Texture2D coin;						//金币
    
    /// <summary>
    /// Chooses the onGUI view: 0 garage list, 1 item detail, 2 maintenance cost, 3 game-end result,
    /// 4 skins screen, 5 research screen.
    /// </summary>
    public int mode=0;
	public int curtanktype;	
	protected Texture2D	mprotTex1;
	protected Texture2D	mprotTex2;
	protected Texture2D	boxline2;
	private GUIContent moneycoin = new GUIContent();
	/// <summary>
	/// Template id of the item open in the detail prompt, or -1 when none is open; the close, sale
	/// and use buttons put it back to -1.
	/// </summary>
	public int curid = -1;
	/// <summary>
	/// Latch that keeps drawScoreData from raising "Rank_Promotion" again on later frames. This
	/// class never resets it; the field is public.
	/// </summary>
	public bool isSendPromotion = false;
	protected Color PlayGameCol = Color.white;     
    public GUIStyle mQEnterStyle ;
    public GUIStyle hplable = new GUIStyle();
	public GUIStyle hplable2 = new GUIStyle();

    /// <summary>
    /// Aura items offered in the popup row above the slots, rebuilt by each refreshItems call.
    /// </summary>
    protected List<SlotItem>	mMySlotsAura;		//当前插槽已装饰品列表
    protected List<SlotItem>	mMySkinsAura;
    
	/// <summary>
	/// Only builds the collections and the text styles here; everything that depends on screen size
	/// or resources waits for setLayout.
	/// </summary>
	public Garage() : base() {
		mMyItemsView = new ScrollView();
		mSlots = new List<Slot>();

		mMySlotsAura = new List<SlotItem>();
		mMySkinsAura = new List<SlotItem>();
		mQEnterStyle = new GUIStyle();
		mQEnterStyle.alignment = TextAnchor.MiddleCenter;
		mQEnterStyle.fontSize = 24;
		mQEnterStyle.normal.textColor = Color.white;
		mQEnterStyle.normal.background = Resources.Load("ui/startup") as Texture2D;
		mQEnterStyle.active = mQEnterStyle.normal;
		hplable.fontSize = 20;
		hplable.alignment = TextAnchor.MiddleLeft;
		hplable.normal.textColor = Color.green;
		hplable2.fontSize = 20;
		hplable2.alignment = TextAnchor.MiddleLeft;
		hplable2.normal.textColor = new Color(0.98f, 0.89f, 0.72f);
	}

	/// <summary>
	/// Most handlers in this class call it without a null check, often with a single space as the
	/// message before changing mode, so a subscriber must be attached before the GUI handles
	/// clicks.
	/// </summary>
	public event Action<string> onBtnClicked;

	/// <summary>
	/// Called as (idToEquip, idToRemove); either side is -1 when there is nothing to put on or take
	/// off.
	/// </summary>
	public event Action<int, int> onItemEquiped;

	/// <summary>
	/// While non-empty, onGUI draws it in red across the bottom of the screen; the maintenance
	/// prompt sets it when the player cannot pay.
	/// </summary>
	public string msg = "";
	/// <summary>
	/// base.setLayout sets rect first, and every rect below is derived from it or from Screen size
	/// in a fixed order, because many rects are anchored to rects computed earlier. The three
	/// sub-screens are created here as well, so refreshItems and onGUI depend on this call having
	/// run.
	/// </summary>
	public override void setLayout(float x, float y, float w, float h, GUIAlign a){
		base.setLayout(x, y, w, h, a);

		// Central panel, 30% of the width and 60% of the height; many later sizes are fractions or
		// multiples of it.
		subMenuRect = rector(5*DataMgr.uiSclY, 0, rect.width * 0.3f, rect.height * 0.6f, GUIAlign.Center, this);
		
        mSlotSize = new Vector2(72*DataMgr.uiSclY, 72*DataMgr.uiSclY);
        mSlotSize2 = new Vector2(72*DataMgr.uiSclY, 72*DataMgr.uiSclY);
		// First slot sits left of centre by 6.8% of the width and below it by 29% of the height.
		mSlotRect = rector(-rect.width * 0.068f, rect.height * 0.29f, mSlotSize.x, mSlotSize.y, GUIAlign.Center, this);

		mEmptySlotTex = Resources.Load("ui/BuySlot") as Texture2D;
		mEquipedTex = Resources.Load("ui/right") as Texture2D;
		mFrameTex = Resources.Load("ui/frameWhite") as Texture2D;
		mDeleteTex = Resources.Load("ui/sale") as Texture2D;
		
		mArrowUpTex = Resources.Load("ui/box_line2") as Texture2D;
		mArrowDownTex = Resources.Load("ui/rank") as Texture2D;
		mprotTex1 = Resources.Load("ui/maintain") as Texture2D;
		mprotTex2 = Resources.Load("ui/gamescore") as Texture2D;
		
		mBuyTankTex = Resources.Load("ui/BuyTank") as Texture2D;
		mSignedSucceff = Resources.Load("ui/SignSucceff") as Texture2D;
		rSignedSucceff = rector(GUIAlign.Center, new Rect(0, 0, 200*DataMgr.uiSclX, 200*DataMgr.uiSclY), rect);

		//物品列表区域
		Rect mblankRect = Rector.rect(-10, -10, Screen.width * 0.2f, 450*DataMgr.uiSclY, rect, GUIAlign.Right);
		mMyItemsView.itemSize = new Vector2(mblankRect.width, 90*DataMgr.uiSclY);
		mMyItemsView.autoMoveSize = 2;
		mMyItemsView.setListRect(mblankRect);
		mMyItemsView.onItemClicked += itemClicked;
        
        //按钮区域
        //subMenuRect.width * 0.7f 为右边功能栏区域
		//(subMenuRect.width * 0.7f)/2  为单个功能区域
		float btnW = (Screen.width/2 - subMenuRect.width * 0.7f/2f ) / 2f;
		btnTopRect = rector(0, 0, btnW, subMenuRect.height * 0.12f, GUIAlign.LeftTop, this);
		// Placed 2 units to the right of btnTopRect, with the same size.
		btnUptreeRect = rector(2, 0, btnW, subMenuRect.height * 0.12f, btnTopRect, GUIAlign.Left, GUIAlign.Right);
		

		mMsgRect = rector(0, 0, Screen.width, 30, GUIAlign.Bottom, this);
		
		// 添加左边 功能按钮区域
		mBackRect  = rector(-Screen.width*0.39f, Screen.height/2 + Screen.height*0.18f , subMenuRect.width*0.50f, btnTopRect.height, GUIAlign.Top, subMenuRect);
		// The shop rect continues the row to the right of mBackRect, 10 scaled units away.
		mShopRect = Rector.rect(10*DataMgr.uiSclX, 0, mBackRect.width, mBackRect.height, mBackRect, GUIAlign.Left, GUIAlign.Right);

		rSkinsAuraRect = Rector.rect(-65*DataMgr.uiSclX, -35*DataMgr.uiSclY, DataMgr.x(120), DataMgr.y(45), rect, GUIAlign.Bottom);
		rDevelopRect = Rector.rect(rSkinsAuraRect.width+10*DataMgr.uiSclX, 0, DataMgr.x(120), DataMgr.y(45), rSkinsAuraRect, GUIAlign.Right);


		mQuickJoinGameRect = rector(0, 0, subMenuRect.width * 0.702f , mBackRect.height * 1.15f, GUIAlign.Top, rect);
		//(Screen.width - mQuickJoinGameRect.width)*0.5f*0.252f 为列宽
		//subMenuRect.height*0.12f 为行高
		float tmpCol = (Screen.width - mQuickJoinGameRect.width)*0.5f*0.252f;
		float tmpRow = subMenuRect.height*0.12f;
		// Four buttons chained from the top-right corner, each placed relative to the previous
		// one: learn, shop, user info, then task.
		btnLearnRect = rector(GUIAlign.RightTop, new Rect(0, 0, tmpCol, tmpRow), rect);
		btnShopRect = rector(GUIAlign.Left, new Rect(-tmpCol, 0, tmpCol, tmpRow), btnLearnRect);
		btnUserinfoRect  = rector(GUIAlign.Left, new Rect(-tmpCol, 0, tmpCol, tmpRow), btnShopRect);
		btnTaskRect = rector(GUIAlign.Left, new Rect(-tmpCol, 0, tmpCol, tmpRow), btnUserinfoRect);
       
        mUserNameRect = rector(0, mBackRect.height * 1.3f, subMenuRect.width * 1.2f , mBackRect.height * 1.1f, GUIAlign.Top, this);
        
        // x给一个偏移值
		mArrowUpRect = Rector.rect((Screen.width) * 0.58f, 0, mBackRect.width * 0.66f, mBackRect.height, mBackRect, GUIAlign.Left, GUIAlign.Right);
		mArrowDownRect = Rector.rect(0, 0, mArrowUpRect.width, mArrowUpRect.height, mArrowUpRect, GUIAlign.Left, GUIAlign.Right);
		
		//属性标签 seat 
		mHealthRect = Rector.rect(100*DataMgr.uiSclX, -65*DataMgr.uiSclY, mSlotSize2.x * 3, mSlotSize2.y / 2, rect, GUIAlign.Left);
		
		mDamageRect = Rector.rect(0, 0, mHealthRect.width, mHealthRect.height, mHealthRect, GUIAlign.Top, GUIAlign.Bottom);
		mAmorRect = Rector.rect(0, 0, mHealthRect.width, mHealthRect.height, mDamageRect, GUIAlign.Top, GUIAlign.Bottom);
		mSdRect1 = Rector.rect(0, 0, mHealthRect.width, mHealthRect.height, mAmorRect, GUIAlign.Top, GUIAlign.Bottom);
		mSdRect2 = Rector.rect(0, 0, mHealthRect.width, mHealthRect.height, mSdRect1, GUIAlign.Top, GUIAlign.Bottom);
		mSdRect3 = Rector.rect(0, 0, mHealthRect.width, mHealthRect.height, mSdRect2, GUIAlign.Top, GUIAlign.Bottom);
		mSdRect4 = Rector.rect(0, 0, mHealthRect.width, mHealthRect.height, mSdRect3, GUIAlign.Top, GUIAlign.Bottom);
		mSdRect5 = Rector.rect(0, 0, mHealthRect.width, mHealthRect.height, mSdRect4, GUIAlign.Top, GUIAlign.Bottom);
		mSdRect6 = Rector.rect(0, 0, mHealthRect.width, mHealthRect.height, mSdRect5, GUIAlign.Top, GUIAlign.Bottom);
		
		//右窗口标签 seat
        mSdRectUp1 = Rector.rect(10*DataMgr.uiSclX, -65*DataMgr.uiSclY, 84*DataMgr.uiSclX, mSlotSize2.y / 2, rect, GUIAlign.Left);
        
        mSdRectUp2 = Rector.rect(0, 0, mSdRectUp1.width, mSdRectUp1.height, mSdRectUp1, GUIAlign.Top, GUIAlign.Bottom);
        
        mSdRectUp3 = Rector.rect(0, 0, mSdRectUp1.width, mSdRectUp1.height, mSdRectUp2, GUIAlign.Top, GUIAlign.Bottom);
        mSdRectUp4 = Rector.rect(0, 0, mSdRectUp1.width, mSdRectUp1.height, mSdRectUp3, GUIAlign.Top, GUIAlign.Bottom);
        mSdRectUp5 = Rector.rect(0, 0, mSdRectUp1.width, mSdRectUp1.height, mSdRectUp4, GUIAlign.Top, GUIAlign.Bottom);
        mSdRectUp6 = Rector.rect(0, 0, mSdRectUp1.width, mSdRectUp1.height, mSdRectUp5, GUIAlign.Top, GUIAlign.Bottom);
        mSdRectUp7 = Rector.rect(0, 0, mSdRectUp1.width, mSdRectUp1.height, mSdRectUp6, GUIAlign.Top, GUIAlign.Bottom);
        mSdRectUp8 = Rector.rect(0, 0, mSdRectUp1.width, mSdRectUp1.height, mSdRectUp7, GUIAlign.Top, GUIAlign.Bottom);
        mSdRectUp9 = Rector.rect(0, 0, mSdRectUp1.width, mSdRectUp1.height, mSdRectUp8, GUIAlign.Top, GUIAlign.Bottom);

		mHealthTex = Resources.Load("ui/viptitle") as Texture2D;
        mDamageTex = Resources.Load("ui/dm") as Texture2D;
        mAmorTex = Resources.Load("ui/am") as Texture2D;
        mScoreBarTex = Resources.Load("ui/ui") as Texture2D;
        // Two horizontal bands of mScoreBarTex in UV space, each an eighth of the texture's
        // height.
        mScoreBarUV1 = new Rect(0, 0.46875f, 1, 0.125f);
        mScoreBarUV2 = new Rect(0, 0.59375f, 1, 0.125f);
        coin = Resources.Load("ui/coin") as Texture2D;
        moneycoin.image = coin;

		boxline2 = Resources.Load("ui/box_line2") as Texture2D;
		
		
		//rank 给一个偏移值 seat
		mRankIconRect = Rector.rect(DataMgr.x(30), -DataMgr.y(145), DataMgr.y(120), DataMgr.y(120), rect, GUIAlign.Left);
		mRankInfoRect = Rector.rect(0, -DataMgr.y(170), mRankIconRect.width * 1.2f, mRankIconRect.height, rect, GUIAlign.Left);
		mRankInfoRightRect = Rector.rect(0, 0, mRankIconRect.width * 2f, mRankIconRect.height, mRankIconRect, GUIAlign.Left, GUIAlign.Right);
		
		// seat
		mRankName1Rect = Rector.rect(mRankIconRect.width*2.1f, 0,
                                     DataMgr.x(mRankIconRect.width*1.5f), DataMgr.y(40),
                                     mRankIconRect, GUIAlign.LeftTop, GUIAlign.LeftTop);
		mRankName2Rect = Rector.rect(mRankIconRect.width*2.1f, mRankIconRect.height * 0.33f,
                                     mRankName1Rect.width, mRankName1Rect.height, mRankIconRect, GUIAlign.LeftTop, GUIAlign.LeftTop);
		mRankName3Rect = Rector.rect(mRankIconRect.width*2.1f, mRankIconRect.height * 0.66f,
                                     mRankName1Rect.width, mRankName1Rect.height, mRankIconRect, GUIAlign.LeftTop, GUIAlign.LeftTop);
		mRankName4Rect = Rector.rect(mRankIconRect.width*2.1f, mRankIconRect.height,
                                     mRankName1Rect.width, mRankName1Rect.height, mRankIconRect, GUIAlign.LeftTop, GUIAlign.LeftTop);
		
		mScoreBarRect = Rector.rect(0,0, DataMgr.x(256), DataMgr.y(32), mRankIconRect, GUIAlign.LeftTop, GUIAlign.LeftBottom);
		mScoreRect = Rector.rect(mRankIconRect.width * 2.88f, mRankIconRect.height / 1.4f,
                                 DataMgr.x(mRankIconRect.width * 1.2f), DataMgr.y(40), mRankIconRect, GUIAlign.RightTop, GUIAlign.LeftTop);
		
		
		mLabelTex = Resources.Load("ui/label") as Texture2D;
		//player level btn rect
		mPromBtnRect = Rector.rect(mRankIconRect.width, mRankIconRect.height, DataMgr.x(mRankIconRect.width), DataMgr.y(40), mRankIconRect, GUIAlign.RightTop, GUIAlign.LeftTop);
		
        //offset change     seat
		mChangeNameRect = Rector.rect(mRankIconRect.width *1f, 2, DataMgr.x(mRankIconRect.width*2.5f), mRankIconRect.height*0.3f, mRankIconRect, GUIAlign.LeftTop, GUIAlign.LeftTop);

		mChangePwdRect = Rector.rect(mRankIconRect.width * 1f, mRankIconRect.height * 0.25f,
                                     mChangeNameRect.width, mRankIconRect.height * 0.4f, mRankIconRect, GUIAlign.LeftTop, GUIAlign.LeftTop);
		
		mChangeUserRect = Rector.rect((mRankIconRect.width)*1f , (mRankIconRect.height) * 0.74f,
                                      mChangeNameRect.width*2, mRankIconRect.height*0.3f, mRankIconRect, GUIAlign.LeftTop, GUIAlign.LeftTop);
                                      
        // Secondary prompt window, twice the central panel's width, centred on it; the content
        // area and the close button sit inside it.
        mSecPromptRect = rector(0, 0, subMenuRect.width*2, subMenuRect.height*1f, GUIAlign.Center, subMenuRect);
        mSecPromptContentRect = rector(6, 15, mSecPromptRect.width, mSecPromptRect.height*0.9f, GUIAlign.LeftTop, mSecPromptRect);
        mSecPromptCloseRect = rector(-5, 5, 128*DataMgr.uiSclX, 32*DataMgr.uiSclY, GUIAlign.RightTop, mSecPromptRect);
		
        mEmptyBtnStyle = new GUIStyle();
        mEmptyBtnStyle.normal.background = null;
        mEmptyBtnStyle.active.background = null;
        mEmptyBtnStyle.focused.background = null;
        
        // Item detail layout: iti1 to iti3 are stacked text rows beside the icon, and iti5 to iti7
        // form a bottom button row spaced 15% of the panel width apart.
        itemInfoRect = rector(5*DataMgr.uiSclX, 0, subMenuRect.width*1.8f, subMenuRect.height, GUIAlign.Center, this);
        itemIconRect = rector(0, (itemInfoRect.height*0.12f), subMenuRect.height*0.3f, subMenuRect.height*0.3f, GUIAlign.LeftTop, itemInfoRect);
        iti1Rect = rector(itemIconRect.width*1.1f, DataMgr.uiSclY*50, itemInfoRect.width, itemInfoRect.height*0.1f, GUIAlign.Top, itemInfoRect);
        iti2Rect = rector(0, 0, iti1Rect.width, iti1Rect.height, iti1Rect, GUIAlign.Top, GUIAlign.Bottom);
        iti3Rect = rector(0, 0, iti1Rect.width, iti1Rect.height, iti2Rect, GUIAlign.Top, GUIAlign.Bottom);
        iti4Rect = rector(-itemIconRect.width, 0, iti1Rect.width, iti1Rect.height*4, iti3Rect, GUIAlign.Top, GUIAlign.Bottom);
        iti5Rect = rector(0, -DataMgr.uiSclY*(10), itemInfoRect.width*0.240f, btnShopRect.height*0.8f, GUIAlign.LeftBottom, itemInfoRect);
        iti6Rect = rector((itemInfoRect.width*0.15f), 0, iti5Rect.width, iti5Rect.height, iti5Rect, GUIAlign.Left, GUIAlign.Right);
        iti7Rect = rector((itemInfoRect.width*0.15f), 0, iti5Rect.width, iti5Rect.height, iti6Rect, GUIAlign.Left, GUIAlign.Right);
        
        
        itemTitleImgRect= rector(5*DataMgr.uiSclX, itemInfoRect.height*0.12f, mSecPromptRect.width*0.985f, subMenuRect.height*0.3f, GUIAlign.LeftTop, mSecPromptRect);
        // Rows for the cost and result prompts: 1 to 3 hold captions, 4 to 6 the coin amounts
        // beside them, 9 to 11 the game-end values, and 7 and 8 the total caption and total
        // amount.
        maintaininfo1 = rector(-itemIconRect.width, DataMgr.uiSclY*15, iti1Rect.width, iti1Rect.height, iti3Rect, GUIAlign.Top, GUIAlign.Bottom);
        maintaininfo2 = rector(0, 0, iti1Rect.width, maintaininfo1.height, maintaininfo1, GUIAlign.Top, GUIAlign.Bottom);
        maintaininfo3 = rector(0, 0, iti1Rect.width, maintaininfo1.height, maintaininfo2, GUIAlign.Top, GUIAlign.Bottom);
        maintaininfo7 = rector(itemIconRect.width*3.4f, DataMgr.y(5), iti1Rect.width, maintaininfo1.height, maintaininfo3, GUIAlign.Top, GUIAlign.Bottom);
        maintaininfo4 = rector(itemIconRect.width*3.3f, DataMgr.uiSclY*15, iti1Rect.width, maintaininfo1.height, iti3Rect, GUIAlign.Top, GUIAlign.Bottom);
        maintaininfo5 = rector(0, 0, iti1Rect.width, maintaininfo1.height, maintaininfo4, GUIAlign.Top, GUIAlign.Bottom);
        maintaininfo6 = rector(0, 0, iti1Rect.width, maintaininfo1.height, maintaininfo5, GUIAlign.Top, GUIAlign.Bottom);
        maintaininfo8 = rector(0, DataMgr.y(5), iti1Rect.width, maintaininfo1.height, maintaininfo6, GUIAlign.Top, GUIAlign.Bottom);
        maintaininfo9 = rector(itemIconRect.width*0.3f, DataMgr.uiSclY*15, iti1Rect.width*0.5f, maintaininfo1.height, iti3Rect, GUIAlign.Top, GUIAlign.Bottom);
        maintaininfo10 = rector(0, 0, maintaininfo9.width, maintaininfo1.height, maintaininfo9, GUIAlign.Top, GUIAlign.Bottom);
        maintaininfo11 = rector(0, 0, maintaininfo9.width, maintaininfo1.height, maintaininfo10, GUIAlign.Top, GUIAlign.Bottom);
        
		// All three sub-screens get a full-screen layout and share mBackRect as their back button
		// area. Only the sign-in screen starts visible; the other two are drawn only in modes 4
		// and 5.
		mSkinsAuraUI = new SkinsAuraUI();
		mSkinsAuraUI.visible = false;
		mSkinsAuraUI.onBtnClicked += onGarageBtnClicked;
		mSkinsAuraUI.onItemEquiped += onSkinAuraEquiped;
		mSkinsAuraUI.backRect = mBackRect;
		mSkinsAuraUI.setLayout(0, 0, Screen.width, Screen.height, GUIAlign.Center);
        
		mUserSignIn = new UserSignIn();
		mUserSignIn.visible = true;
		mUserSignIn.onBtnClicked += onGarageBtnClicked;
		mUserSignIn.backRect = mBackRect;
		mUserSignIn.setLayout(0, 0, Screen.width, Screen.height, GUIAlign.Center);
        
		mReserach = new Reserach();
		mReserach.visible = false;
		mReserach.OnResearchEvent += OnResearchEventHandler;
		mReserach.onItemEquiped += onComponentEquiped;
		mReserach.OnResearchBuyEvent += OnCmpSysBuyTankEventHandler;
		mReserach.backRect = mBackRect;
		mReserach.setLayout(0, 0, Screen.width, Screen.height, GUIAlign.Center);
	}
	
	
	// 重置物品栏
	public void refreshItems() {
		mSlots.Clear();
		mMyItemsView.clear();
		mMySlotsAura.Clear();
		mMySkinsAura.Clear();
		mSkinsAuraUI.mMySkinsAura.Clear();
		//gs.slots 当前的物品
		bool found_mesh = false;
		bool found_skin = false;
		curtypenum = 0;
		int idnum = 0;
		// Only mesh items go into the scroll view, and only once curtypenum passes pageIndex*5
		// while fewer than pageSize have been added. Example: on page 1 the first five meshes are
		// skipped and the sixth one onward is added.
		for(int i = 0; i < gs.slots.Count; ++i) {
			Slot it = gs.slots[i] as Slot;
			PropData pd = DataMgr.prop(it.tmpl);
			
			if(pd.type.Equals("mesh"))
			{
				//获取当前车库物品中coolor种类
				curtypenum++;
				//分页显示curtypenum
			}
			
			SlotItem si = new SlotItem();
			si.tex = pd.icon1;
			si.id = it.tmpl;
			si.filter = pd.type;
			si.name = pd.localName;
			si.slot = it;
			si.selectedTex = it.used? mEquipedTex: null;
			// Templates 1000 and 2000 get no sale icon; they are also the defaults equipped at the
			// end when nothing of their type is in use.
			si.delTex = (it.tmpl == 1000 || it.tmpl == 2000) ? null : mDeleteTex;
			si.frameTex = mFrameTex;
			si.onItemBtnClicked += itemDeleteClicked;
			
			//分页限制item添加到scrollview里
			if(pd.type.Equals("mesh") && (curtypenum > pageIndex*5) && (idnum < mMyItemsView.pageSize))
			{
				idnum++;
				mMyItemsView.addScrollItem(si);
			}
			
			if(pd.type.Equals("aura")) {
				mMySlotsAura.Add(si);
			}
			
			if(pd.type.Equals("skin")) {
				// Only skin templates 2000 and 2002 go into the two skin lists; other skins are
				// left out of them.
				if (si.id == 2000 || si.id == 2002) {
					mMySkinsAura.Add(si);
                    mSkinsAuraUI.mMySkinsAura.Add(si);
                }
			}
			
			if(it.used) {
				if(pd.type.Equals("mesh")) {
					found_mesh = true;
					gs.myPlyData.tmpl.meshID = it.tmpl;
					
					
					// The 3D tank preview is updated only while the garage is visible;
					// gs.myPlyData.tmpl is updated either way.
					if(visible)
						tankShow.resetTankMesh(it.tmpl);
				}
				else if(pd.type.Equals("skin")) {
					found_skin = true;
					gs.myPlyData.tmpl.skinID = it.tmpl;
					
					
					if(visible)
						tankShow.resetTankSkin(it.tmpl);
					
					
				}
				else if(pd.type.Equals("aura")) {
					//展示槽位的值
					mSlots.Add(it);
				}
			}	
		}
		
		// The buy-tank entry is appended after the mesh items on every page. draw and itemClicked
		// recognise it by id 0 with a null slot.
		SlotItem bi = new SlotItem();
		
		bi.tex = mBuyTankTex;
		bi.slot = null;
		bi.id = 0;
		mMyItemsView.addScrollItem(bi);
		
		// itemUseTrue(1000) raises onItemEquiped(1000, -1) when no other mesh is in use, and it
		// also forces mode back to 0.
		if(!found_mesh)
			itemUseTrue(1000);
		
		if(!found_skin)
			itemUseTrue(2000);
	}
	
    /// <summary>
    /// Forwards per-frame updates to the scroll view only while the garage is shown.
    /// </summary>
    public void update() {
        if(!visible) {
            return;
        }
		
		mMyItemsView.update();
    }
	
	/// <summary>
	/// The sign-in panel is made visible again whenever the player id changes. While iSigned is 0
	/// and the panel is visible, it is the only thing drawn this frame.
	/// </summary>
	public void onGUI(GUISkin skin) {

		if(!visible) {
			return;
		}
		if (mUserSignIn.curPlayerID != gs.myPlyData.id) {
			mUserSignIn.curPlayerID = gs.myPlyData.id;
			mUserSignIn.visible = true;
		}

		if (gs.myPlyData.iSigned == 0) {
			if (mUserSignIn.visible) {
				mUserSignIn.ongui(skin);
				return;
			}
		}

		if(msg.Length > 0) {
			// The skin is shared, so the label alignment and colour are saved, changed for this
			// one label, then restored.
			TextAnchor tmp = skin.label.alignment;
			Color tc = skin.label.normal.textColor;
			skin.label.alignment = TextAnchor.MiddleCenter;
			skin.label.normal.textColor = Color.red;
			GUI.Label(mMsgRect, msg, skin.label);
			skin.label.alignment = tmp;
			skin.label.normal.textColor = tc;
		}
		// Any mode outside 0 to 5 draws nothing beyond the message line.
		switch (mode)
        {
            case 0:
				Garagelist(skin);
                break;
            case 1:
				SecPrompt(skin);
                break;
            case 2:
				SecMaintainPrompt(skin);
                break;
            case 3:
				SecGameEndPrompt(skin);
                break;
			case 4:
				mSkinsAuraUI.ongui(skin);
				break;
			case 5:
				mReserach.ongui(skin);
				break;
        }
	}

    //皮肤界面回调处理
    private void onGarageBtnClicked(string btnMsg)
    {
        if("SkinsAura_Back" == btnMsg)
        {
            onBtnClicked("SkinsAura_Back");
			//上次数据重置
			GarageCamCtrl garage = GameObject.Find("Camera").GetComponent<GarageCamCtrl>();
			garage.ResetDisAndAngleX();			
        }
    }
    
    //皮肤界面试装回调处理
    private void onSkinAuraEquiped(int a, int b)
    {
        onBtnClicked(" ");
        onItemEquiped(a, b);
    }
    
    //配件Compoment 索引值发生改变后，刷新页面
    private void onComponentEquiped(int a, int b)
    {
        onBtnClicked(" ");
    }
    
	//右侧列表显示	类型--材料与重生
	private void SecPrompt(GUISkin skin){
		Texture2D bgTex = skin.box.normal.background;
		Texture2D btex = Resources.Load("ui/listbox") as Texture2D;
		skin.box.normal.background = btex;
		GUI.Box(mSecPromptRect, "", skin.box);
		skin.box.normal.background = bgTex;
        
        if(GUI.Button(mSecPromptCloseRect, " X ", skin.button))
        {
            if(onBtnClicked != null)
			{
				this.onBtnClicked(" ");
                mode = 0;
                curid = -1;
            }
        }
		if(curid>=0){
			PropData pd = DataMgr.prop(curid);
			GUI.Label(iti1Rect, pd.localName, skin.label);
			GUI.Label(iti2Rect, pd.localDesc, skin.label);
			// The lookup can return null; the use-button branches below test for that before
			// reading it.
			SlotItem tempitem = (SlotItem)mMyItemsView.scrollItem(curid);
			// Sale is offered only for four-digit ids other than the two defaults, and only while
			// the item is not equipped. Example: 1005 unequipped shows Sale, while 1000 never
			// does.
			if(curid.ToString().Length==4&&curid!=1000&&curid!=2000&&!tempitem.selectedTex){
				if (GUI.Button(iti5Rect, gs.lan.str("Sale"), skin.button))
				{
					onBtnClicked(" ");
					mode = 0;
					itemDeleteTrue(curid);
					curid = -1;
					pageIndex = 0;
				}
			}
			if(curid!=1000&&curid!=2000){
				Debug.Log("curid: "+curid+"   "+(tempitem!=null));
				if(tempitem!=null){
					if(GUI.Button(iti7Rect, tempitem.selectedTex ? gs.lan.str("NoUse") : gs.lan.str("ToUse"), skin.button))
					{
						onBtnClicked(" ");
						mode = 0;
						if(tempitem.selectedTex){
							// Taking off an equipped item is done by equipping the default of its
							// range. Example: 1003 in use maps to 1000, and itemUseTrue(1000) then
							// finds 1003 as the used item of the same type and raises (1000,
							// 1003). Ids outside 1001–2999 keep their value and take itemUseTrue's
							// aura path.
							if(curid>2000&&curid<3000)curid = 2000;
							if(curid>1000&&curid< 2000)curid = 1000;}
						itemUseTrue(curid);
						curid = -1;
					}
				}
			}else{
				// The defaults 1000 and 2000 can only be equipped here, never taken off directly.
				if(tempitem!=null&&tempitem.selectedTex==null){
					if(GUI.Button(iti7Rect, gs.lan.str("ToUse"), skin.button))
						{
						onBtnClicked(" ");
						mode = 0;
						itemUseTrue(curid);
						curid = -1;
					}
				}
			}
			GUI.DrawTexture(itemIconRect, pd.icon1);
		}
	}
	//右侧列表显示	类型--维修费用
	private void SecMaintainPrompt(GUISkin skin){
		Texture2D bgTex = skin.box.normal.background;
		Texture2D btex = Resources.Load("ui/listbox") as Texture2D;
		skin.box.normal.background = btex;
		GUI.Box(mSecPromptRect, "", skin.box);
		skin.box.normal.background = bgTex;
        
        if(GUI.Button(mSecPromptCloseRect, " X ", skin.button))
        {
            if(onBtnClicked != null)
			{
				this.onBtnClicked(" ");
                mode = 0;
                curid = -1;
            }
        }
		
		GUI.DrawTexture(itemTitleImgRect, mprotTex1);

		//以下不能用字符串拼接，会导致游戏在执行过程中报错。
		Color tc = skin.label.normal.textColor;
		skin.label.normal.textColor = new Color(1,1,1);
		// The caption rows take the boxline2 background, which is cleared to null afterwards
		// rather than put back to its earlier value.
		skin.label.normal.background = boxline2;
		GUI.Label(maintaininfo1, gs.lan.str("maintain1"), skin.label);
		GUI.Label(maintaininfo2, gs.lan.str("maintain2"), skin.label);
		GUI.Label(maintaininfo3, gs.lan.str("maintain3"), skin.label);
		skin.label.normal.background = null;
		int m3 = 0;
		int m4 = 0;
		int m5 = 0;
		int sum = 0;
		if (gs.myPlyData.tanklevel <= 6)
		{
			m3 = 2;
			m4 = 2;
			m5 = 1;
		}
		else 
		{
			m3 = 8;
			m4 = 8;
			m5 = 4;
		}
		sum = m3 + m4 + m5;
		if (gs.myPlyData.tmpl.meshID == 1000)
		{
			m3 = 0;
			m4 = 0;
			m5 = 0;
			sum = 0;
		}
		// One GUIContent holding the coin image is reused; its text is replaced before each amount
		// label.
		moneycoin.text = m5.ToString();
		GUI.Label(maintaininfo4, moneycoin, skin.label);
		moneycoin.text = m4.ToString();
		GUI.Label(maintaininfo5, moneycoin, skin.label);
		moneycoin.text = m3.ToString();
		GUI.Label(maintaininfo6, moneycoin, skin.label);
		GUI.Label(maintaininfo7, gs.lan.str("PayScores"), skin.label);
		
		moneycoin.text = sum.ToString();
		GUI.Label(maintaininfo8, moneycoin, skin.label);
		skin.label.normal.textColor = tc;
		// With sum above 0 the charge goes to gs.moneyMaintain first. If money minus sum is then
		// negative, msg is set and the prompt stays open; otherwise mode returns to 0 and
		// "BeginPlayRace" is raised.
		if (GUI.Button(iti6Rect, gs.lan.str("OK"), skin.button))
		{
			if (sum > 0)
			{
				gs.moneyMaintain(sum);
			}
			if ((gs.myPlyData.money - sum) < 0)
			{
				msg = gs.lan.str("MONEY_NOMAINTIAN");
			}
			else
			{
				mode = 0;
				onBtnClicked("BeginPlayRace");
			}
		}
    }
    
    //右侧列表显示	类型--游戏结算
    private void SecGameEndPrompt(GUISkin skin){
		Texture2D bgTex = skin.box.normal.background;
		Texture2D btex = Resources.Load("ui/listbox") as Texture2D;
		skin.box.normal.background = btex;
		GUI.Box(mSecPromptRect, "", skin.box);
		skin.box.normal.background = bgTex;
        
        if(GUI.Button(mSecPromptCloseRect, " X ", skin.button))
        {
            if(onBtnClicked != null)
			{
				this.onBtnClicked(" ");
                mode = 0;
                curid = -1;
				gs.isGameOver = false;
				gs.allrewardMoney = 0;
            }
        }
		
		GUI.DrawTexture(itemTitleImgRect, mprotTex2);

		Color tc1 = skin.label.normal.textColor;
		skin.label.normal.textColor = new Color(1, 1, 1);
		skin.label.normal.background = boxline2;
		GUI.Label(maintaininfo1, gs.lan.str("gameEndInfo1"), skin.label);
		GUI.Label(maintaininfo2, gs.lan.str("gameEndInfo2"), skin.label);
		GUI.Label(maintaininfo3, gs.lan.str("gameEndInfo3"), skin.label);
		skin.label.normal.background = null;

		GUI.Label(maintaininfo9, gs.iGameEndKills.ToString() + gs.lan.str("liang"), skin.label);
		GUI.Label(maintaininfo10, gs.isGameOver ? gs.lan.str("No") : gs.lan.str("Yes"), skin.label);
		GUI.Label(maintaininfo11, gs.myPlyData.vip > 0 ? gs.lan.str("Yes") : gs.lan.str("No"), skin.label);
		// Integer split for VIP players. Example: allrewardMoney 90 with vip gives g4 60 and g6
		// 30, plus g5 10 when isGameOver is true, for a total of 100. A non-VIP player gets all 90
		// in g4 and 0 in g6.
		int g4 = gs.myPlyData.vip>0 ? gs.allrewardMoney * 2 / 3 : gs.allrewardMoney;
		int g5 = gs.isGameOver ? 10 : -5;
		int g6 = gs.myPlyData.vip > 0 ? gs.allrewardMoney / 3 : 0;
		int sum2 = 0;
		sum2 = g4 + g5 + g6;
		moneycoin.text = g4.ToString();
		GUI.Label(maintaininfo4, moneycoin, skin.label);
		moneycoin.text = g5.ToString();
		GUI.Label(maintaininfo5, moneycoin, skin.label);
		moneycoin.text = g6.ToString();
		GUI.Label(maintaininfo6, moneycoin, skin.label);
		GUI.Label(maintaininfo7, gs.lan.str("IncomeScores"), skin.label);

		moneycoin.text = sum2.ToString();
		GUI.Label(maintaininfo8, moneycoin, skin.label);

		skin.label.normal.textColor = tc1;
		if (GUI.Button(iti6Rect, gs.lan.str("OK"), skin.button))
		{
			mode = 0;
			gs.allrewardMoney = 0;
			gs.isGameOver = false;
		}
    }
	
	///<summary>
	///事件监测（车库界面）
    ///</summary>
	private void EventMonitor() {
		if (Event.current.type == EventType.MouseDown)
		{
			Vector3 fPos = new Vector3(Input.mousePosition.x, Screen.height - Input.mousePosition.y, Input.mousePosition.z);
			//事件--级别列表显示
			if (mRankIconRect.Contains(fPos))
			{
				//展示头像列表
				bShowMyDriversAura = !bShowMyDriversAura;
				// Example: drivers "3;7;" splits into three parts, and drawMyDriversChangeBtn
				// shows buttons for 3 and 7. One part or fewer means there is nothing to choose,
				// so the toggle is undone and "BuyDriver" is raised instead.
				String[] temp1 = gs.myPlyData.drivers.Split(';');
				Debug.Log(temp1.Length);
				if (temp1.Length <= 1)
				{
					onBtnClicked("BuyDriver");
					bShowMyDriversAura = !bShowMyDriversAura;
				}
				else onBtnClicked(" ");
			}
			
			//事件
			Rect tmpRect0 = mSlotRect;
			tmpRect0.x += mSlotSize.x + 10*DataMgr.uiSclX;
			Rect tmpRect1 = tmpRect0;
			tmpRect1.x += mSlotSize.x + 10*DataMgr.uiSclX;
			
			if (mSlotRect.Contains(fPos) || tmpRect0.Contains(fPos) || tmpRect1.Contains(fPos))
			{
				//试装槽位列表页
				bShowMySlotsAura = !bShowMySlotsAura;
				Debug.Log(mMySkinsAura.Count);
				// With no aura items owned, the popup toggle is undone and the shop is opened
				// instead.
				if (mMySlotsAura.Count == 0)
				{
					onBtnClicked("SubMenu_Shop");
					bShowMySlotsAura = !bShowMySlotsAura;
				}
				else onBtnClicked(" ");
			}
		}
	}
	
    public void hideAll() {
        
    }
	
	//车库车列表页
	private void Garagelist(GUISkin skin)
	{
		//向上翻页
		if(pageIndex>0) {
            if(GUI.Button(mArrowUpRect, "<<", skin.button)) {
                onBtnClicked(" ");
                pageIndex--;
                refreshItems();
            }
		}
		//向下翻页
		if(curtypenum > mMyItemsView.pageSize * (pageIndex + 1)) {
			if(GUI.Button(mArrowDownRect, ">>", skin.button)) {
                onBtnClicked(" ");
				pageIndex++;
				refreshItems();
			}
		}
		
		drawItems(skin);
		drawStauts(skin);
		drawScoreData(skin);

		// EventMonitor runs after the static parts are drawn, so a mouse-down flips a popup flag
		// just before the popup drawers read it on the same frame.
		EventMonitor();
		drawMySlotsChangedBtn();//槽体绘制事件
		drawMyDriversChangeBtn();//侧边按钮事件（设置头像）
		
		// Buttons that write btnMsg are raised once at the end; if several fire in one frame, the
		// last one checked wins. The other buttons call onBtnClicked at once.
		String btnMsg = "";
		
		if(gs.myPlyData.vip == 0)
		{
            // Non-VIP players get the VIP purchase button unless MenuUI.i.isTno is 8; VIP players
            // see the mHealthTex image in its place.
            if(MenuUI.i.isTno != 8 && GUI.Button(btnTopRect, gs.lan.str("BuyVipUser"), skin.button)) {
				btnMsg = "BuySeniorVip";//高级vip购买入口
			}
		} else {
			GUI.DrawTexture(btnTopRect, mHealthTex);
		}
		
		if(GUI.Button(btnUptreeRect, gs.lan.str("BuySeniorTank"), skin.button)) {
			btnMsg = "BuySeniorTank";//高级坦克购买入口
		}

		if(GUI.Button(mBackRect, gs.lan.str("Back"), skin.button)) {
			//重置了上次数据
			btnMsg = "Garage_Back";
		}
		
		//充值获取金币
        if(GUI.Button(btnTaskRect, gs.lan.str("YDMakeMoney"), skin.button)) {
            onBtnClicked("GarageChongZhiEvent");
        }
        
		if(GUI.Button(btnUserinfoRect, gs.lan.str("UserAccount"), skin.button)) {
			btnMsg = "UserAccount";//账户
		}

		if(GUI.Button(btnShopRect, gs.lan.str("Shop"), skin.button)) {
			btnMsg = "SubMenu_Shop";//商店
		}
        
		if(GUI.Button(btnLearnRect, gs.lan.str("Single Practice"), skin.button)) {
            onBtnClicked("ModeSelect_Normal");
		}
		// Enters the skins screen (mode 4) and moves the camera to the same values as
		// ResearchRotate. The research button only raises a message; mode 5 is entered through
		// ShopCheckCmp.
		if(GUI.Button(rSkinsAuraRect, gs.lan.str("SikinArua"), skin.button)){
			hideAll();
            onBtnClicked(" ");
			mode = 4;
			GarageCamCtrl garage = GameObject.Find("Camera").GetComponent<GarageCamCtrl>();
			garage.SetValiable(9.5f, 85, 30);
		}
		if(GUI.Button(rDevelopRect, gs.lan.str("Resourch"), skin.button))
		{
			hideAll();
            onBtnClicked("GarageEnterResearch");
		}
		
		if(GUI.Button(mQuickJoinGameRect, gs.lan.str("QuickGame"), mQEnterStyle))
        {
        	btnMsg = "SubMenu_Maintain";
		}
		
		if(btnMsg.Length > 0 && onBtnClicked != null) {
			onBtnClicked(btnMsg);
		}
		// The list is drawn last, on top of the controls drawn before it.
		mMyItemsView.onGUI(skin);
	}
	
    /// <summary>
    /// A sale-corner click only opens the detail prompt for the item; the sale itself happens
    /// through the Sale button there.
    /// </summary>
    private void itemDeleteClicked(SlotItem item) {
        onBtnClicked(" ");
        mode = 1;
        curid = item.id;
    }
    
    private void itemDeleteTrue(int id) {
        Debug.Log("[itemDeleteClicked] item is " + id);
        gs.abandonItems(id);
    }
    //使用或卸下物品
    private void itemUseTrue(int id) {
		mode = 0;
        PropData pd = DataMgr.prop(id);
        
        //装饰皮肤
        if(pd.type.Equals("mesh") || pd.type.Equals("skin")) {
	        int putID = id;
	        int takeID = -1;
	        for(int i = 0; i < gs.slots.Count; ++i) {
	            Slot it = gs.slots[i] as Slot;
	            PropData pd1 = DataMgr.prop(it.tmpl);
	            
	            if(pd.tmpl == pd1.tmpl) continue;
	            
	            if(pd.type == pd1.type && it.used) 
				{
	                takeID = pd1.tmpl;
	                break;
	            }
	        }
	        onItemEquiped(putID, takeID);
	    }
        //饰品试佩
        else if(pd.type.Equals("aura")) 
		{
	        // For an aura, an equipped item is taken off with (-1, id). An unequipped one is put
	        // on with (id, -1), unless three auras are already in mSlots, in which case nothing is
	        // raised.
	        SlotItem si = mMyItemsView.scrollItem(id) as SlotItem;
	        
	        if(si.selectedTex) {
	            onItemEquiped(-1, id);
	        }
	        else {
	        	if (mSlots.Count >= 3)//夜星槽位最多3个
					return;
	            onItemEquiped(id, -1);
	        }
	    }
	}

	/// <summary>
	/// The buy-tank entry opens the purchase flow. Any other item opens the detail prompt, but only
	/// while onItemEquiped has a subscriber.
	/// </summary>
	private void itemClicked(ScrollItem item) {
		SlotItem si = item as SlotItem;
		if(si.id == 0 && si.slot == null) {
			//购买坦克
			onBtnClicked("BuySeniorTank");//高级坦克购买入口
			return;
		}
        
        if(onItemEquiped == null || item == null) return;
		
        onBtnClicked(" ");
        mode = 1;
        curid = item.id;
		//试装一件物品
		//Set panel on
		//Info display
	}
	
	/// <summary>
	/// Always draws three slot frames; the first mSlots.Count of them also get the aura's icon on
	/// top.
	/// </summary>
	private void drawItems(GUISkin skin) {
		Rect rect = mSlotRect;
		for(int i = 0; i < 3; ++i) {
			GUI.DrawTexture(rect, mEmptySlotTex);
			if(i < mSlots.Count) {
				Slot it = mSlots[i];
				PropData pd = DataMgr.prop(it.tmpl);
				GUI.DrawTexture(rect, pd.icon1);
			}
			rect.x += mSlotSize.x + 10*DataMgr.uiSclX;
		}
	}
	
	private void drawMySlotsChangedBtn() {
		//自己的夜星槽位显示
		//mMySlotsAura (槽位)
		if(bShowMySlotsAura)
		{
			// The popup row starts one slot height above the middle slot and shifts left by
			// Count/2 slot steps, plus half a slot when Count is even. Example: Count 3 lines the
			// buttons up over the left, middle and right slots. rect follows the same steps to
			// place the count labels.
			Rect rect = rector(GUIAlign.LeftTop, new Rect(mSlotSize.x + 10*DataMgr.uiSclX, -mSlotSize.y, mSlotSize.x, mSlotSize.y), 
			                        mSlotRect);
			Rect tmpRect = mSlotRect;
			tmpRect.y -=mSlotSize.y;
			tmpRect.x += mSlotSize.x + 10*DataMgr.uiSclX;
			tmpRect.x  -= mMySlotsAura.Count/2*(mSlotSize.x + 10*DataMgr.uiSclX);
			rect.x -= mMySlotsAura.Count/2*(mSlotSize.x + 10*DataMgr.uiSclX);
			if(mMySlotsAura.Count%2==0){
				tmpRect.x += mSlotSize.x/2;
				rect.x += mSlotSize.x/2;
			}
			
			for(int i=0; i < mMySlotsAura.Count; ++i)
			{
				PropData pd = DataMgr.prop(mMySlotsAura[i].id);
				if (GUI.Button(tmpRect, pd.icon2))
				{
					//correct 发送消息
					onBtnClicked(" ");
					// Equipped auras are taken off. Otherwise the aura is put on if fewer than
					// three are in mSlots, or at exactly three mSlots[2] is removed first and then
					// the new one is put on, as two separate events.
					if(mMySlotsAura[i].slot.used || mMySlotsAura[i].selectedTex)//装饰配件
					{
						onItemEquiped(-1, mMySlotsAura[i].id);//卸载配件 
					}
					else 
					{
						if(mSlots.Count<3 )//夜星槽位最多3个
							onItemEquiped(mMySlotsAura[i].id, -1);
						else if(mSlots.Count == 3)//卸载最后一个再安装一个
						{
							onItemEquiped(-1, mSlots[2].tmpl);
							onItemEquiped(mMySlotsAura[i].id, -1);
						}
					}
				}
				GUI.Label(rect, mMySlotsAura[i].slot.num.ToString());
				if(mMySlotsAura[i].selectedTex)//夜星上面的红色勾
					GUI.DrawTexture(new Rect(tmpRect.x+DataMgr.x(30), tmpRect.y+DataMgr.y(30), DataMgr.x(32), DataMgr.y(32)), mMySlotsAura[i].selectedTex);
				tmpRect.x += mSlotSize.x + 10*DataMgr.uiSclX;
				rect.x += mSlotSize.x + 10*DataMgr.uiSclX;
				
			}
		}
	}
	//头像选择列表，位于mRankIconRect上方
	private void drawMyDriversChangeBtn(){
		if(bShowMyDriversAura)
		{
			String[] temp1 = gs.myPlyData.drivers.Split(';');
			Rect rect = rector(GUIAlign.RightTop, new Rect(0, -mSlotSize.y, mSlotSize.x, mSlotSize.y), mRankIconRect);
			for(int i=0; i < temp1.Length-1; ++i)
			{
				rect.x += mSlotSize.x;
				int tmpid = int.Parse(temp1[i]);
				// Icon key from the driver id. Example: id 7 gives (7-1)/3 = 2, so "level2".
				if (GUI.Button(rect, gs.lan.rankIcon("level" + (tmpid - 1) / 3))){
					onBtnClicked(" ");
					gs.UserSetDirver(tmpid);
					Debug.Log(tmpid +"  "+ gs.lan.rankIcon("level" + (tmpid-1)/3).name);
				}
			}
		}
	}
	
	/// <summary>
	/// Each of the first five values turns green with an up arrow when it is above its threshold:
	/// health 100, damage 45, armor 5, speed 4, jcl 40. The colour is reset after each label.
	/// Example: speed 5 shows "↑50", because a literal "0" is appended.
	/// </summary>
	private void drawStauts(GUISkin skin) {
		TextAnchor alignment = skin.label.alignment;
		skin.label.alignment = TextAnchor.MiddleRight;
		String arrChar = " ";
		Color tc = skin.label.normal.textColor;
		int lc = skin.label.fontSize;
		skin.label.fontSize = 18;
		
		if(gs.myPlyData.tmpl.maxHealth > 100){
			skin.label.normal.textColor = Color.green;
			arrChar = "↑";
		}
		else 
			arrChar = "";
		GUI.Label(mSdRectUp1, arrChar + gs.myPlyData.tmpl.maxHealth.ToString("f0"), skin.label);
		skin.label.normal.textColor = tc;
		if(gs.myPlyData.tmpl.damage > 45) {
			skin.label.normal.textColor = Color.green;
			arrChar = "↑";
		}
		else 
			arrChar = "";
		GUI.Label(mSdRectUp2, arrChar + gs.myPlyData.tmpl.damage.ToString("f0"), skin.label);
		skin.label.normal.textColor = tc;

		if(gs.myPlyData.tmpl.armor > 5) {
			skin.label.normal.textColor = Color.green;
			arrChar = "↑";
		}
		else 
			arrChar = "";
		GUI.Label(mSdRectUp3, arrChar + gs.myPlyData.tmpl.armor.ToString("f0"), skin.label);
		skin.label.normal.textColor = tc;
		if(gs.myPlyData.tmpl.speed > 4) {
			skin.label.normal.textColor = Color.green;
			arrChar = "↑";
		}
		else 
			arrChar = "";
		GUI.Label(mSdRectUp4, arrChar + gs.myPlyData.tmpl.speed.ToString("f0")+"0", skin.label);
		skin.label.normal.textColor = tc;
		if(gs.myPlyData.jcl > 40) {
			skin.label.normal.textColor = Color.green;
			arrChar = "↑";
		}
		else 
			arrChar = "";
		GUI.Label(mSdRectUp5, arrChar + gs.myPlyData.jcl.ToString(), skin.label);
		skin.label.normal.textColor = tc;
		GUI.Label(mSdRectUp6, gs.myPlyData.tdl.ToString(), skin.label);
		GUI.Label(mSdRectUp7, gs.myPlyData.hdtime.ToString(), skin.label);
		GUI.Label(mSdRectUp8, gs.myPlyData.viewFar.ToString("f0"), skin.label);
		GUI.Label(mSdRectUp9, gs.myPlyData.weight.ToString(), skin.label);
		// Alignment is restored before the captions, so they use the skin's own alignment with a
		// fixed cream colour; colour and font size are restored at the end.
		skin.label.alignment = alignment;
		skin.label.normal.textColor = new Color(0.98f, 0.89f, 0.72f);
		GUI.Label(mHealthRect, gs.lan.str("MHP:"), skin.label);
		GUI.Label(mDamageRect, gs.lan.str("DM:"), skin.label);
		GUI.Label(mAmorRect, gs.lan.str("AM:"), skin.label);
		GUI.Label(mSdRect1, gs.lan.str("MS:"), skin.label);
		GUI.Label(mSdRect2, gs.lan.str("JC:"), skin.label);
		GUI.Label(mSdRect3, gs.lan.str("TD:"), skin.label);
		GUI.Label(mSdRect4, gs.lan.str("SS:"), skin.label);
		GUI.Label(mSdRect5, gs.lan.str("SC:"), skin.label);
		GUI.Label(mSdRect6, gs.lan.str("DL:"), skin.label);
		
		skin.label.normal.textColor = tc;
		skin.label.fontSize = lc;
	}
    
    //在当前高度level的最大经验值上给一个标志示值
	private void drawScoreData(GUISkin skin) {

		Texture2D borderTex = Resources.Load("ui/box_line") as Texture2D;
		
		Texture2D bgTex = skin.box.normal.background;
		skin.box.normal.background = borderTex;
		GUI.Box(mRankInfoRect, "", skin.box);
		skin.box.normal.background = bgTex;
		
        TextAnchor  tx=skin.label.alignment;
        Color tc = skin.label.normal.textColor;
        skin.label.normal.textColor = new Color (0.98f, 0.89f, 0.72f);
        skin.label.alignment = TextAnchor.MiddleCenter;
		GUI.Label(mUserNameRect, gs.myPlyData.name, skin.label);
		skin.label.alignment = tx;
        
        GUI.DrawTexture(mRankInfoRightRect, mArrowDownTex);
        
        String nextLevel = "";
            nextLevel = gs.lan.str("nextLevel") + ":" + gs.myPlyData.exp + "/" + gs.myPlyData.maxExp;
		GUI.Label(mChangeNameRect, " " + gs.lan.str("level" + (gs.myPlyData.level)+"name"), skin.label);
		nextLevel = "";
		Rect buffertext = mChangeUserRect;
		// Levels 2 to 18 show +5 HP per level above 1; for example, level 4 shows +15. Level 1
		// shows no bonus.
		if (gs.myPlyData.level > 1 && gs.myPlyData.level <= 18)
		{
			nextLevel = "+" + (5 * (gs.myPlyData.level - 1)).ToString();
            GUI.Label(buffertext, nextLevel, hplable);
			buffertext.x += 35;
            GUI.Label(buffertext, gs.lan.str("HP"), hplable2);
		}
		else if (gs.myPlyData.level > 18)
		{
			GUI.Label(buffertext, "+100", hplable);
			buffertext.x += 50;
            GUI.Label(buffertext, gs.lan.str("HP"), hplable2);
			buffertext.x += 60;
			// Above 18, level/3 picks a second bonus: 19–20 give 6 (DM +50), 21–23 give 7 (MS
			// +10), 24–26 give 8 (AM +50), and higher levels show only the +100 HP. The x shifts
			// are fixed pixel amounts.
			int values = gs.myPlyData.level / 3;
			if (values == 6)
			{
				GUI.Label(buffertext, "+50", hplable);
				buffertext.x += 40;
				GUI.Label(buffertext, gs.lan.str("DM:"), hplable2);
			}
			else if (values == 7)
			{
				GUI.Label(buffertext, "+10", hplable);
				buffertext.x += 40;
				GUI.Label(buffertext, gs.lan.str("MS:"), hplable2);
			}
			else if (values == 8)
			{
				GUI.Label(buffertext, "+50", hplable);
				buffertext.x += 40;
				GUI.Label(buffertext, gs.lan.str("AM:"), hplable2);
			}
		}
		GUI.Label(mChangeUserRect, nextLevel, hplable);
		skin.label.normal.textColor = tc;
		// Rank group of three levels each; levels 1–3 map to 0 and 4–6 to 1.
		int levelrank = (gs.myPlyData.level - 1) / 3;
	
		GUI.DrawTexture(mRankIconRect, gs.lan.rankIcon("level" + levelrank));
		if (!isSendPromotion) {
			// Raised when experience reaches the cap below level 19; the latch stops it from
			// repeating on later frames.
			if (gs.myPlyData.exp >= gs.myPlyData.maxExp&&gs.myPlyData.level<19) {
			Debug.Log("Rank_Promotion");
			isSendPromotion = true;
			onBtnClicked("Rank_Promotion");//客户端-服务端通信点出，设置等级

			}
		}
	}
	#endregion

	#region Reserach System Concern
	//用于Reserach处理
	protected Rect rSkinsAuraRect;
	protected Rect rDevelopRect;
	protected Rect rSignedSucceff;
	protected SkinsAuraUI mSkinsAuraUI;
	protected UserSignIn mUserSignIn;
	protected Reserach mReserach;
	//刷新界面 坦克品牌名，当前属性攻击力/生命值/护甲、 component显示
	public void RefreshResearch()
	{
		Debug.Log("Function RefreshResearch() Be Called!");
		if(tankShow == null) return;
		tankShow.resetTankMesh(GameServer.i.curComponentTankID);
		mReserach.RefreshComponentSystem();
	}
	
	//配件科技树购买成功回调处理
	public void ResearchBuySuccess(String msg)
	{
		Debug.Log("Function ResearchBuySuccess() Be Called!");
		mReserach.ComponentSystemBuySuccess(msg);
	}
	
	//配件科技树购买失败回调处理
	public void ResearchBuyError(String msg)
	{
		Debug.Log("Function ResearchBuyError() Be Called!");
		mReserach.ComponentSystemBuyError(msg);
	}

	public void ResearchUseSuccess(String msg)
	{
		Debug.Log("Function ResearchUseSuccess() Be Called!");
		mReserach.ComponentSystemUseSuccess(msg);
	}

	public void ResearchUseError(String msg)
	{
		Debug.Log("Function ResearchUseError() Be Called!");
		mReserach.ComponentSystemUseError(msg);
	}

	//相应科技树回调中返回按钮点击
	public void OnResearchEventHandler(String msg)
	{
		if("Reserach_Back" == msg)
		{
			onBtnClicked("Reserach_Back");
			//上次数据重置
			GarageCamCtrl garage = GameObject.Find("Camera").GetComponent<GarageCamCtrl>();
			garage.ResetDisAndAngleX();
		}
		else if("ReturnTOSHop" == msg)
		{
			onBtnClicked("ReturnTOSHop");
		}
		// 购买高级坦克按钮
		if("CmpSysBuySeniorTank" == msg)
		{
			onBtnClicked("CmpSysBuySeniorTank");
		}
		else if("CmpSysChongZhi" == msg)
		{
			onBtnClicked("GarageChongZhiEvent");
		}
		else if("CmySysToUseEvent" == msg)
		{
			onBtnClicked("CmySysToUseEvent");
		}
		else if("CmySysBuyEvent" == msg)
		{
			onBtnClicked("CmySysBuyEvent");
		}
		
	}
	
	/// <summary>
	/// visible is set before refreshItems, so the rebuild also resets the preview tank's mesh and
	/// skin.
	/// </summary>
	public void GarageGoToResearch()
	{
		visible = true;
		tankShow.show();
		refreshItems();
		ResearchRotate();
	}

	/// <summary>
	/// Same camera values as the skins button uses when it enters mode 4.
	/// </summary>
	public void ResearchRotate()
	{
		GarageCamCtrl garage = GameObject.Find("Camera").GetComponent<GarageCamCtrl>();
		garage.SetValiable(9.5f, 85, 30);
	}
	
	/// <summary>
	/// Opens the garage straight into the research view (mode 5).
	/// </summary>
	public void ShopCheckCmp()
	{
		tankShow.show();
		mode = 5;
		visible = true;
	}
	
	//处理在Reserach界面点了购买按钮使用神铜后的回调
	public event Action<String, int> onGarageBuyTankForResearchEventHandler;   
	/// <summary>
	/// Forwards purchase requests from the research screen without a null check, so the event needs
	/// a subscriber.
	/// </summary>
	public void OnCmpSysBuyTankEventHandler(String msg, int selected)
	{
		onGarageBuyTankForResearchEventHandler(msg, selected);
	}
	#endregion
}
