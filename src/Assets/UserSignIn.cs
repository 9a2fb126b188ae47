/*
 * Builds and draws the daily sign-in reward panel with immediate-mode GUI. setLayout must run
 * first: it loads the textures, scales the size fields by the UI scale and computes the rects that
 * DrawPrize copies for each slot. ongui runs each GUI pass: it picks up the game server and
 * language table, draws the Back button and a two-row grid of day slots starting from yesterday,
 * and on a mouse down also tests a click on today's prize image. A successful sign-in, by button
 * or by click, calls the server's UserSignUp, sets mark and BeginTime, plays the coin sound and
 * hides the panel.
 */
using UnityEngine;
using System;

public class UserSignIn : UIElement
{
	public int curPlayerID= -1;
    public float fPrizeWidth ;
    public float fPrizeHeight ;

    public float fPosX ;
    public float fPosY ;
 
    /// <summary>
    /// Layout rects set by setLayout; DrawPrize works on copies of rBox, mPrizeRect, rMoney, rCoin
    /// and rGetBtn, shifted by column and row.
    /// </summary>
    public Rect rPrizeFrame ;
    public Rect rBox ;
    public Rect rGetBtn ;
    public Rect rMoney ;
	public Rect rCoin ;
    public Rect rWelcome ;
    public Rect rDayPrize ;
 
    public Rect rGirl ;
    public Rect mPrizeRect ;
    /// <summary>
    /// rSignUpMsg, rCurDay, rRewardInfo and rSysMsg are read only by DrawSize2 and are not set in
    /// setLayout, so they keep their default or Inspector values.
    /// </summary>
    public Rect rSignUpMsg ;
	public Rect rCurDay ;
    public Rect rRewardInfo ;

    public Rect rSysMsg ;
    public float fRewardInfoPadding;

    public Rect backRect = new Rect(0, 0, 0, 0);
    public Languager lan ;
    public GameServer gs ;
	public Texture2D texCoin;
	public Texture2D bgTex;
	public Texture2D sign14;				//14哩的图片
	public Texture2D signSucceff;			//点击之后的
	public Texture2D girl;




    public float fBoxWidth = 120;
    public float fBoxHeight = 140;
    public float fBtnWidth = 90;
    public float fBtnHeight = 30;
    public float fGirlWidth = 128;
    public float fGirlHeight = 128;
    public float fWelcomeLabelWidth = 150;
    public float fWelcomeLabelHeight = 30;
    public float fDayPrizeLabelWidth = 400;
    public float fDayPrizeLabelHeight = 30;


    public int iNumPrize = 7;
    public float fMarginTop = 50;
    public float fMarginLeft = 30;
    public float fMarginRight = 40;
    public float fMarginButtom = 35;
    public float fpaddingX = 30;
    public float fpaddingY = 20;
    /// <summary>
    /// row and oneLine set the size of the grid loops; the defaults give 2 rows of 5 day slots, 10
    /// in all.
    /// </summary>
    public int row = 2;
    public int oneLine = 5;
    /// <summary>
    /// Set to 0 together with BeginTime on each successful sign-in; it starts at -1.
    /// </summary>
    public int mark = -1;

    public float BeginTime ;

    public override void setLayout(float x, float y, float w, float h, GUIAlign a)
    {
        base.setLayout(x, y, w, h, a);

		// Resources.Load returns null for a missing asset, and the as-cast keeps the field null in
		// that case.
		texCoin = Resources.Load("ui/coin") as Texture2D;
		bgTex = Resources.Load("ui/CoinSign") as Texture2D;
		sign14 = Resources.Load("ui/Sign14") as Texture2D;
		signSucceff = Resources.Load("ui/SignSucceff") as Texture2D;
		girl = Resources.Load("ui/girl") as Texture2D;

        // The size fields are multiplied in place, so a second call to setLayout would scale them
        // again.
        fBoxWidth *= DataMgr.uiSclX;
        fBoxHeight *= DataMgr.uiSclY;
        fBtnWidth *= DataMgr.uiSclX;
        fBtnHeight *= DataMgr.uiSclY;


        fPrizeWidth = fBtnWidth + DataMgr.x(10);
        fPrizeHeight = fBoxHeight - fBtnHeight - DataMgr.y(10);

        fGirlWidth *= DataMgr.uiSclX;
        fGirlHeight *= DataMgr.uiSclY;
        fWelcomeLabelWidth *= DataMgr.uiSclX;
        fWelcomeLabelHeight *= DataMgr.uiSclY;

        fMarginTop *= DataMgr.uiSclY;;
        fMarginButtom *= DataMgr.uiSclY;
        fMarginLeft *= DataMgr.uiSclX;
        fMarginRight *= DataMgr.uiSclX;
        fpaddingX *= DataMgr.uiSclX;
        fpaddingY *= DataMgr.uiSclY;

        fPosX = fMarginLeft;
        fPosY = fMarginTop;

        // The frame width fits oneLine boxes, the gaps between them and both side margins. With
        // the defaults at scale 1 that is 120·5 + 30·4 + 30 + 40 = 790. The height fits two boxes
        // and two buttons (a literal 2, not row), one row gap and the top and bottom margins: 280
        // + 20 + 60 + 50 + 35 = 445.
        rPrizeFrame = rector(GUIAlign.Center, new Rect(0, 0, fBoxWidth * oneLine + fpaddingX * (oneLine - 1) + fMarginLeft + fMarginRight,
                fBoxHeight * 2 + fpaddingY * (row - 1) + fMarginTop + fMarginButtom + fBtnHeight * 2), rect);
        rWelcome = rector(GUIAlign.RightTop, new Rect( -DataMgr.x(30), DataMgr.y(-50), fWelcomeLabelWidth, fWelcomeLabelHeight), rPrizeFrame);
        rDayPrize = rector(GUIAlign.Bottom, new Rect(0, 0, fDayPrizeLabelWidth, fDayPrizeLabelHeight), rPrizeFrame);
        // rBox is the first slot, placed at the frame's top-left margins; its height includes the
        // button strip below the box.
        rBox = rector(GUIAlign.LeftTop, new Rect(fPosX, fPosY, fBoxWidth,fBoxHeight + fBtnHeight), rPrizeFrame);
        rGirl = rector(GUIAlign.Top, new Rect(fBoxWidth + fpaddingX, -fGirlHeight, fGirlWidth, fGirlHeight), rBox);
        rGetBtn = rector(GUIAlign.Bottom, new Rect(0, -DataMgr.y(5), fBtnWidth, fBtnHeight), rBox);
		rCoin = rector(GUIAlign.Center, new Rect(-DataMgr.x(20), DataMgr.x(20), DataMgr.x(32), DataMgr.y(32)), rBox);
        // The prize image sits above the button inside the box. Both DrawPrize and
        // FireSignUpAction take their column positions from this rect.
        mPrizeRect = rector(GUIAlign.Top, new Rect(0, -fPrizeHeight-5 * DataMgr.uiSclY, fPrizeWidth, fPrizeHeight), rGetBtn);
        rMoney = rector(GUIAlign.Bottom, new Rect(0,0,rBox.width, rBox.height), mPrizeRect);

    }


    public void ongui(GUISkin skin)
    {
        // gs and lan are fetched before the visibility check, so they are set even while the panel
        // is hidden.
        if (gs == null)
            gs = GameServer.i;
        if (lan == null)
            lan = gs.lan;

        if (!visible)
            return;
		// The Back button raises onBtnClicked with "UserSignIn_Back" and hides the panel, but the
		// grid is still drawn in this same pass.
		if (GUI.Button(backRect, DataMgr.lan.str("Back") , skin.button))
        {
            onBtnClicked("UserSignIn_Back");
            visible = false;
        }
        DrawPrize(skin);
        // The click test runs after the grid is drawn, and only on mouse-down events, separately
        // from the grid's own buttons.
        if (Event.current.type == EventType.MouseDown)
            FireSignUpAction();  
    }



    /// <summary>
    /// This alternate layout draws today's prize card inside rCurDay and three streak reward cards
    /// placed left to right from rRewardInfo. curDay is today's slot: with signedDays = 3 and
    /// iSigned = 1 it is 2, so mDaySignedItems must have an entry at that index.
    /// </summary>
    private void DrawSize2(GUISkin skin)
    {
        int iSignDay = gs.myPlyData.signedDays;
        bool bDaySigned = gs.myPlyData.iSigned == 1;
        int curDay = (bDaySigned) ? iSignDay - 1 : iSignDay;
        string szMoney = gs.mDaySignedItems[curDay].iMoney.ToString();
        int itemMeshID = int.Parse(gs.mDaySignedItems[curDay].mesh);
        Debug.Log(szMoney + "\t\tmeshID: " + itemMeshID + "\t\tcurDay: " + curDay);
        // sign-up-day
        GUI.Box(rPrizeFrame, string.Empty, skin.box);

        // announcement 
        GUI.Box(rSysMsg, string.Empty, skin.box);

        // curr sign-seq

        GUI.Box(rCurDay, string.Empty, skin.box);
		GUI.Box(rSignUpMsg, string.Empty, skin.box);
		GUI.Label(rSignUpMsg, lan.str("HaveSignUp") + iSignDay + lan.str("daystring"), skin.label);
        GUI.DrawTexture(rGirl, girl);
		
		//今日签到
		Rect rGetPrizeBtn = rector(GUIAlign.Bottom, new Rect(0, -DataMgr.uiSclY * 5, rCurDay.width * 0.7f, rCurDay.height * 0.2f), rCurDay);
        Rect rCurPrizeInfo = rector(0, -DataMgr.uiSclY * 5, rCurDay.width * 0.7f,  rCurDay.width * 0.7f, rGetPrizeBtn, GUIAlign.Bottom, GUIAlign.Top);
		Rect rCurPrizeNumInfo = rector(0, 0, rGetPrizeBtn.width , DataMgr.uiSclY * 30, rGetPrizeBtn, GUIAlign.Bottom, GUIAlign.Top);

        GUI.DrawTexture(rCurPrizeInfo, bgTex);

		// The alignment of skin.label is changed to centre the coin amount and is put back at the
		// end of the method.
		GUIStyle label = skin.label;
		TextAnchor align = label.alignment;
		label.alignment = TextAnchor.MiddleCenter;
		GUI.Label(rCurPrizeNumInfo, new GUIContent(szMoney, texCoin), label);

        if (GUI.Button(rGetPrizeBtn, lan.str("GetPrize"), skin.button))
        {
            GameServer.i.UserSignUp();

            mark = 0;
            MenuUI.i.moneymusic.Play();
            BeginTime = Time.time;
            visible = false;
        }

		//连续签到奖励
        Rect rEachRewardInfo = rRewardInfo;
        for (int i = 0; i < 3; i++)
        {
            GUI.Box(rEachRewardInfo, string.Empty, skin.box);

            rGetPrizeBtn = rector(GUIAlign.Bottom, new Rect(0, 0, rCurDay.width * 0.8f, rCurDay.height * 0.2f), rEachRewardInfo);
            GUI.enabled = false;
            if(((iSignDay == 7) && (i == 0)) || ((iSignDay == 15) && (i == 1)) || ((iSignDay == 28) && (i == 2)))
            {
                GUI.enabled = true;
            }
            GUI.enabled = true;
            rCurPrizeInfo = rector(0, -DataMgr.uiSclY * 5, rGetPrizeBtn.width * 1.1f, rGetPrizeBtn.height, rGetPrizeBtn, GUIAlign.Bottom, GUIAlign.Top);
            GUI.DrawTexture(rCurPrizeInfo, bgTex);

            rCurPrizeNumInfo = rector(0, 0, rRewardInfo.width * 0.7f, rRewardInfo.width * 0.7f, rCurPrizeInfo, GUIAlign.Bottom, GUIAlign.Top);

			Texture2D tBoxGet = null;
			if(i == 0)
			{
				tBoxGet = Resources.Load("ui/vip") as Texture2D;
			}
			else if(i == 1)
			{
                tBoxGet = Resources.Load("ui/driver2") as Texture2D;
			}
			else if(i == 2)
			{
				tBoxGet = Resources.Load("ui/Tank1305") as Texture2D;
			}

			if(tBoxGet != null)
			{
				GUI.DrawTexture(rCurPrizeNumInfo, tBoxGet);
			}
		
            rEachRewardInfo.x += rEachRewardInfo.width + fRewardInfoPadding;
        }
        label.alignment = align;
    }

    /// <summary>
    /// Raised with a button id string. ongui raises it without a null check, so a handler must be
    /// attached before the Back button is clicked.
    /// </summary>
    public event Action<string> onBtnClicked;

    private void FireSignUpAction()
    {
        // Input.mousePosition counts y from the bottom of the screen while GUI rects count from
        // the top, so y is flipped before the Contains test.
        Vector3 mp = Input.mousePosition;
        mp.y = Screen.height - mp.y;
        mp.z = 0;
        Rect rEachPrize = mPrizeRect;
        // Moving one column right from the first prize image (rBox.x + 10) lands on slot (0,1).
        // DrawPrize fills that slot with index curDay, which is today's prize.
        rEachPrize.x = rBox.x + 10 + fBoxWidth + fpaddingX;

        Debug.Log(rEachPrize.ToString() + "\t\t" + mp + "\t\t" + rEachPrize.Contains(mp));
        // The sign-in only happens while today is not yet signed (iSigned != 1); the steps that
        // follow are the same as those of the grid's sign button.
        if (rEachPrize.Contains(mp) && gs.myPlyData.iSigned != 1)
        {
            GameServer.i.UserSignUp();

            mark = 0;
            MenuUI.i.moneymusic.Play();
            BeginTime = Time.time;
            visible = false;
        }

    }

    private void DrawPrize(GUISkin skin)
    {
        // With no reward items nothing is drawn. Otherwise every slot reads the list, so it must
        // hold indices up to curDay + 8 (curDay - 1 + 9).
        if (gs.mDaySignedItems.Count <= 0)
            return;
        GUI.Box(rPrizeFrame, lan.str("SignedIn") + gs.myPlyData.signedDays + lan.str("daystring"), skin.box);
        // drawing the message welcome.
        Color color = GUI.skin.label.normal.textColor;
        int fontSize = GUI.skin.label.fontSize;
        TextAnchor align = GUI.skin.label.alignment;
        GUI.skin.label.fontSize = skin.label.fontSize;
        GUI.skin.label.normal.textColor = Color.green;
        GUI.skin.label.alignment = TextAnchor.MiddleCenter;
        GUI.Label(rWelcome, lan.str("Welcome"));
        GUI.skin.label.fontSize = fontSize;
        GUI.skin.label.normal.textColor = color;
        GUI.skin.label.alignment = align;

		GUI.Label(rDayPrize, lan.str("DayPrize"), skin.label);

        Rect rEachBox = rBox;
        Rect rEachPrize = mPrizeRect;
        Rect rEachMoneyLabel = rMoney;
		Rect rEachCoin = rCoin;
        Rect rEachSignBtn = rGetBtn;

        string szMoney = string.Empty;
        Texture2D itemAniTex = null;

        int iSignDay = gs.myPlyData.signedDays;
        bool bDaySigned = gs.myPlyData.iSigned == 1;
        // Once today is signed (iSigned == 1), signedDays already counts today, so one is
        // subtracted. For example, signedDays = 3 gives curDay 3 when unsigned and 2 when signed.
        int curDay = (bDaySigned) ? iSignDay - 1 : iSignDay;
        for (int eIx = 0; eIx < row; ++eIx)
        {
            // Each row restarts the column positions from the first-slot rects; the prize image is
            // inset 10 pixels from its box.
            rEachBox.x = rBox.x;
            rEachPrize.x = rBox.x + 10;
            rEachSignBtn.x = rGetBtn.x;
            rEachMoneyLabel.x = rMoney.x;
			rEachCoin.x = rCoin.x;
            for (int eJx = 0; eJx < oneLine; ++eJx )
            {
                int iSignDayBegin = curDay - 1;

                // The slots run in order starting from yesterday: index = curDay - 1 + row·oneLine
                // + column. With curDay = 3 the first row holds indices 2 to 6 and the second row
                // 7 to 11, and slot (0,1) is today.
                int index = iSignDayBegin + (eIx * oneLine) + eJx;

                string itemDesIx = lan.str("Order") + (index + 1) + lan.str("daystring");
				int meshID = 0;
                if (curDay == index)
                {
                    itemDesIx = lan.str("Today");
                }
                if ((curDay - 1) == index)
                {
                	itemDesIx = lan.str("Yesterday");
                }
                if ((curDay + 1) == index)
                {
                    itemDesIx = lan.str("Tomorrow");
                }
                // index is -1 only when curDay is 0 and this is the first slot. It then shows 0
                // coins and, because meshID stays 0, the plain background texture.
                if (index == -1)
                {
                    szMoney = "0";
                }
                else
                {
                    szMoney = gs.mDaySignedItems[index].iMoney.ToString();
                    // mesh is parsed as an integer prop id, and int.Parse throws if it is not a
                    // number. A nonzero id shows that prop's icon.
                    meshID = int.Parse(gs.mDaySignedItems[index].mesh);
                }

                if (meshID != 0)
				{
					itemAniTex = DataMgr.prop(meshID).icon1;
				}
				else
                {
					itemAniTex = bgTex;
                }

                // Later checks override the texture: index 14 shows sign14, and yesterday's slot
                // shows signSucceff with no amount.
                if (index == 14)
                {
					itemAniTex = sign14;
                }

                if ((curDay - 1) == index)
                {
                    itemAniTex = signSucceff;
                    szMoney = string.Empty;
                }

				GUI.Box(rEachBox, itemDesIx, skin.box);
				
				GUI.DrawTexture(rEachPrize, itemAniTex);
                
                // This changes the global GUI.skin box font size and is not restored.
                GUI.skin.box.fontSize = 10;

                // The amount label is left blank for index 6.
                if (index == 6)
                {
                    szMoney = string.Empty;
                }

                TextAnchor labelAlign = skin.label.alignment;
                skin.label.alignment = TextAnchor.LowerRight;
                GUI.Label(rEachMoneyLabel, szMoney, skin.label);
                skin.label.alignment = labelAlign;

                // drawing the button sign.
                if (bDaySigned)
                {
                    if (index == curDay)
                    {
                        GUI.enabled = false;
                        if (GUI.Button(rEachSignBtn, lan.str("GetPrize"), skin.button))
                        {
                            GameServer.i.UserSignUp();
                        }
                        GUI.enabled = true;
                    }
                }
                else
                {
                    if (index == curDay)
                    {
                        // A successful sign-in sends the server request, resets mark and
                        // BeginTime, plays the coin sound and hides the panel.
                        if (GUI.Button(rEachSignBtn, lan.str("GetPrize"), skin.button))
                        {
                            GameServer.i.UserSignUp();

                            mark = 0;
                            MenuUI.i.moneymusic.Play();
                            BeginTime = Time.time;
                            visible = false;
                        }
                    }
                }

                // Columns advance by one box width plus the gap; rows advance by the box height,
                // the gap and the button strip height.
                rEachBox.x += fBoxWidth + fpaddingX;
                rEachPrize.x += fBoxWidth + fpaddingX;
                rEachSignBtn.x += fBoxWidth + fpaddingX;
                rEachMoneyLabel.x += fBoxWidth + fpaddingX;
                rEachCoin.x += fBoxWidth + fpaddingX;
            }
            rEachBox.y += fBoxHeight + fpaddingY + fBtnHeight;
            rEachPrize.y += fBoxHeight + fpaddingY + fBtnHeight;
            rEachSignBtn.y += fBoxHeight + fpaddingY + fBtnHeight;
            rEachMoneyLabel.y += fBoxHeight + fpaddingY + fBtnHeight;
            rEachCoin.y += fBoxHeight + fpaddingY + fBtnHeight;
			
            //drawing girl image.
            GUI.DrawTexture(rGirl, girl);

        }
    }
}
