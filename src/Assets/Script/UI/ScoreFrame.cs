/*
 * Scoreboard that keeps one ScoreItem per player id, sorted by ScoreItemSorter, and draws pageSize
 * rows starting at mShowIndex. Touch handlers called from onGUI step mShowIndex by one row per
 * half-pixel of vertical drag. Releasing soon after touching down and away from the start point
 * arms auto-scroll, which update() advances by one row every 0.06 seconds for up to autoMoveSize
 * rows. Each row shows rank, team logo, name, kills/deaths and a localized label with an icon from
 * mCtyTex picked from the player's meshID. lan must be set before addScoreItem.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// flagStartOffset.x is the measured name width; y is the offset that centres the flag against the
/// name text.
/// </summary>
public class ScoreItem
{
	public int id;
	public string name;
	public Texture flag;
	public Vector2 flagStartOffset;
    public int kills = 0;
    public int death = 0;
    public int teamid = 0;
    public GUIStyle style = new GUIStyle();
}

public class ScoreItemSorter : IComparer<ScoreItem>
{
    /// <summary>
    /// More kills sort first; on equal kills fewer deaths sort first, so (5 kills, 2 deaths) comes
    /// before (5 kills, 4 deaths).
    /// </summary>
    public int Compare(ScoreItem a, ScoreItem b)
    {
        int k = b.kills.CompareTo(a.kills);
        
        if(k == 0)
            return a.death.CompareTo(b.death);
        
        return k;
    }
}


public class ScoreFrame : UIElement {

    public delegate void OnBtnClicked(string btnName);
    public event OnBtnClicked onBtnClicked;

    public Languager lan = null;
    protected List<ScoreItem> mSortedItems = null;
    /// <summary>
    /// Index into mSortedItems of the first drawn row.
    /// </summary>
    protected int mShowIndex = 0;
    protected int mAutoMoveCounter = 0;
    protected bool mMoveStarted = false;
    protected bool mAutoMoveStarted = false;
    protected float mMoveStartedY = 0;
    protected float mAutoMoveTimer = 0.0f;
    protected float mAutoMoveStartedY = 0;
    /// <summary>
    /// -1 means no finger is being tracked.
    /// </summary>
    protected int mLastPressedFinger = -1;
    protected int mAutoMoveDirection = 1;
    /// <summary>
    /// Seconds between touch-down and release within which a flick arms auto-scroll.
    /// </summary>
    protected float mAutoMoveOpenTime = 0.6f;


	protected Rect mSimpleListRect;
	protected Rect mListRect;
    
	protected Rect mCloseRect;
	private GUIStyle style = new GUIStyle();
	
    public int pageSize = 9;
    public int autoMoveSize = 4;
	public string text = string.Empty;


    protected int mode = 1;
    /// <summary>
    /// Indexed by teamid - 1.
    /// </summary>
    protected Texture2D[] mTeamlogos = new Texture2D[2];
	
	public Texture2D[] mCtyTex = new Texture2D[6];
	public ScoreFrame() {

        mSortedItems = new List<ScoreItem>();
        mShowIndex = 0;
        mMoveStarted = false;
        mLastPressedFinger = -1;
        // Replaced by setLayout; rect may not be set up yet here.
        mListRect = rect;
        mTeamlogos[0] = Resources.Load("ui/teamlogo1") as Texture2D;
        mTeamlogos[1] = Resources.Load("ui/teamlogo2") as Texture2D;
        style.fontSize = 18;
        style.normal.textColor = Color.black;
		mCtyTex[0] = (Resources.Load("ui/gm") as Texture2D);
		mCtyTex[1] = (Resources.Load("ui/us") as Texture2D);
		mCtyTex[2] = (Resources.Load("ui/ru") as Texture2D);
		mCtyTex[3] = (Resources.Load("ui/cn") as Texture2D);
		mCtyTex[4] = (Resources.Load("ui/gb") as Texture2D);
		mCtyTex[5] = (Resources.Load("ui/fr") as Texture2D);
    }


	////////////////////////////////////////////////
	public void addScoreItem(int id, string name, int kills, int death, int teamid, string ctry) {
		// A known id adds the given kills and deaths as increments, while name, flag and team are
		// kept from the first call. The list is re-sorted after every call.
		ScoreItem item = null;
		foreach(ScoreItem it in mSortedItems) {
			if(it.id == id) {
				item = it;
				break;
			}
		}
		
		if(item == null) {
			item = new ScoreItem();
			item.id = id;
			item.name = name;
			item.flag = lan.ctryFlag(ctry);
            item.teamid = teamid;
            item.kills = kills;
            item.death = death;
			item.style.font = lan.strFont(name);
			item.style.normal.textColor = new Color(1, 1, 1, 0.4f);
			item.style.alignment = TextAnchor.MiddleLeft;
			item.flagStartOffset = item.style.CalcSize(new GUIContent(name));
			// lan.ctryFlag must return a texture here. With a 24-pixel name height and a 16-pixel
			// flag the offset is 4.
			item.flagStartOffset.y = (item.flagStartOffset.y - item.flag.height) * 0.5f;
			mSortedItems.Add(item);
		}
        else
        {
			item.kills += kills;
			item.death += death;
		}
        mSortedItems.Sort(new ScoreItemSorter());
	}
	
	/// <summary>
	/// Returns the kills of the first item whose name matches, or 0 if none does.
	/// </summary>
	public int getkillnum(string name) {
		int ki = 0;
		foreach(ScoreItem it in mSortedItems) 
		{
			if(it.name.Equals(name))
			{	
				ki = it.kills;
				break;
			}
		}
			return ki;
		
	}
	
	public void removeScoreItem(int id) {
		foreach(ScoreItem it in mSortedItems) {
			if(it.id == id) {
				// The break matters: continuing a foreach over a list just modified would throw.
				mSortedItems.Remove(it) ;
				break;
			}
		}
	}
   
    public override void setLayout(float x, float y, float w, float h, GUIAlign a)
    {
        setLayout(a, new Rect(x, y, w, h));

        mListRect = rector(0f, 0f, rect.width * 0.8f, rect.height, GUIAlign.Top, this);
		mCloseRect = rector(-5,5,128*DataMgr.uiSclX,32*DataMgr.uiSclY, GUIAlign.RightTop, this);
        mSimpleListRect = rector(rect.width* -0.48f, rect.height* -0.25f, rect.width* 0.4f, 128*DataMgr.uiSclY, GUIAlign.Left, this);
    }

    public void onGUI(GUISkin skin)
    {
		if(!visible) {			
			return;
		}
		
		
		// GUI events only trigger these handlers; the handlers themselves read Input.touches.
		if(Event.current.type == EventType.MouseDown) 
	    { 
	        onScrollStart (Event.current.button); 
	    } 
        else if (Event.current.type == EventType.MouseUp)
        {
            onScrollEnd(Event.current.button); 
        }
		else if (Event.current.type == EventType.Layout)
		{
			onScrolling(0); 
		}
	

		// The box background is swapped for this one draw and restored, since the skin is shared.
		Texture2D nor = Resources.Load("ui/box") as Texture2D;
		Texture2D orig = skin.box.normal.background;
		skin.box.normal.background = nor;
        GUI.Box(rect, text, skin.box);
		skin.box.normal.background = orig;
		
		if(GUI.Button(mCloseRect, "X", skin.button)) {
			if(onBtnClicked != null)
				onBtnClicked("ScoreFrame_Closed");
		}

        if (Event.current.type != EventType.repaint)
            return;

			drawScoreItems(skin);
	}

    /// <summary>
    /// Auto-scroll stops and resets after autoMoveSize steps. It does not step while mShowIndex is
    /// at 0 or at the last full page.
    /// </summary>
    public void update()
    {
		
        if (!visible)
        {            
            return;
        }
        if (mMoveStarted)
        {
            return;
        }
        if (!mAutoMoveStarted)
        {
            return;
        }
        if (mAutoMoveCounter >= autoMoveSize)
        {
            mAutoMoveTimer = 0;
            mAutoMoveCounter = 0;
            mAutoMoveStarted = false;
            return;
        }
        // With 20 items and pageSize 9, steps happen only while mShowIndex is between 1 and 10.
        if (mShowIndex <= 0 || mShowIndex >= mSortedItems.Count - pageSize)
        {
            return;
        }
        if (mAutoMoveTimer >= 0.06f)
        {
            mAutoMoveTimer = 0;
            mAutoMoveCounter += 1;
            mShowIndex += mAutoMoveDirection;
        }
        else
        {
            mAutoMoveTimer += Time.deltaTime;
        }
    }

	private void drawSimpleList(GUISkin skin) {
		Rect tr = mSimpleListRect;
		// Rows are a third of the rect high, and the first row slot is left empty.
		tr.height = mSimpleListRect.height * 0.33f;
		tr.y += mSimpleListRect.height * 0.33f;//down one item
		
		Rect di = tr;
		for(int i = 0; i < 3; ++i) {
			if(i >= mSortedItems.Count) {
				return;
			}
			ScoreItem item = mSortedItems[i];

			tr.width = 30*DataMgr.uiSclX;
			GUI.Label(tr, item.kills.ToString(), style);
			tr.x += tr.width;

			tr.width = 100*DataMgr.uiSclX;
			GUI.Label(tr, item.name, style);
			
			tr.x = mSimpleListRect.x;
			tr.y += tr.height;
		}			
	}

	/// <summary>
	/// Each row is a tenth of the list height, and the first tenth is skipped, so pageSize 9 fills
	/// the rest.
	/// </summary>
	private void drawScoreItems(GUISkin skin) {

		Color c = Color.white;
		c.a = 0.6f;
		skin.label.normal.textColor = c;
		
		Rect tr = mListRect;
		tr.height = mListRect.height * 0.1f;
		tr.y += mListRect.height * 0.1f;//down one item
		
		Rect di = tr;
		mShowIndex = mShowIndex <= 0? 0 : mShowIndex;
		// i stays 0, so this draws rows mShowIndex to mShowIndex + pageSize - 1 and stops early at
		// the end of the list.
		for(int i = 0, j = mShowIndex; j < mShowIndex + pageSize + i; ++j) {
			if(j >= mSortedItems.Count) {
				return;
			}
			ScoreItem item = mSortedItems[j];

            Color color=  GUI.contentColor;
            // The local player's row is drawn red; the previous colour is restored at the end of
            // the row.
            if (item.id == GameServer.i.myPlyData.id)
                GUI.contentColor = Color.red;
            tr.width = 40*DataMgr.uiSclX;
			GUI.Label(tr, (j + 1).ToString(), skin.label);
			tr.x += tr.width;
           

            tr.width = 40 * DataMgr.uiSclX;
            Rect r4 = tr;
            // teamid must be 1 or 2 to pick a logo.
            r4.width = DataMgr.uiSclX * (mTeamlogos[item.teamid-1] as Texture).width;
            r4.height = DataMgr.uiSclY * (mTeamlogos[item.teamid - 1] as Texture).height;
            r4.y += (tr.height - r4.height)*0.5f;
            GUI.DrawTexture(r4, mTeamlogos[item.teamid - 1] as Texture);
            tr.x += tr.width;
            
			tr.width = 210*DataMgr.uiSclX;
			item.style.Draw(tr, item.name, false, false, false, false);
            Rect r = rector(GUIAlign.Right, new Rect(tr.width / 2, 0, 160 * DataMgr.uiSclX, mListRect.height * 0.1f), tr);
            GUI.Label(r, item.kills + "/" + item.death, skin.label);

            // meshID 1203 gives (1203-1000)/100 = 2, selecting mCtyTex[2]; the result must fall in
            // 0..5.
            int indexx = (GameMaster.Instance.GetPlayer(item.id).meshID-1000) / 100;
                Rect r1 = rector(GUIAlign.Right, new Rect(0* DataMgr.uiSclX, 0, 160 * DataMgr.uiSclX, 40 * DataMgr.uiSclY), rect);

            r1.y = tr.y;
            string jnq = lan.str("propname" + GameMaster.Instance.GetPlayer(item.id).meshID.ToString());
            GUI.Label(r1, new GUIContent(jnq, mCtyTex[indexx]), skin.label);

         


            tr.x = mListRect.x;
			tr.y += tr.height;

            GUI.contentColor = color;
		}
	
	}
	
	/// <summary>
	/// Tracks only the first touch that begins inside the list while no finger is tracked.
	/// mAutoMoveTimer temporarily holds the touch-down timestamp for the flick test.
	/// </summary>
	private void onScrollStart(int btn) {
		foreach(Touch t in Input.touches) { 
			if(mLastPressedFinger == -1 && t.phase == TouchPhase.Began && this.contains(t.position, mListRect)) { 
				mMoveStarted = true; 
				mLastPressedFinger = t.fingerId; 
				mMoveStartedY = t.position.y; 
                mAutoMoveStartedY = mMoveStartedY;
                mAutoMoveStarted = false;
                mAutoMoveTimer = Time.realtimeSinceStartup;
                mAutoMoveCounter = 0;
				break; 
			} 
		}
	}
	
	private void onScrolling(int btn) {
	
		if(!mMoveStarted) {
            return;
        }
		
		// With no touches left the drag ends, and the flick test compares the mouse position with
		// the touch-down y.
		if(Input.touchCount <= 0) {
		    mMoveStarted = false;
            mLastPressedFinger = -1;
            mMoveStartedY = 0;
            if (Input.mousePosition.y != mAutoMoveStartedY && Time.realtimeSinceStartup - mAutoMoveTimer < mAutoMoveOpenTime)
            {
                mAutoMoveStarted = true;
                mAutoMoveDirection = Input.mousePosition.y > mAutoMoveStartedY ? 1 : -1;
            }
            mAutoMoveTimer = 0;
			return;
        }
		
        foreach (Touch t in Input.touches)
        {
            if (t.fingerId == mLastPressedFinger && t.phase == TouchPhase.Moved)
            {
                if (this.contains(t.position, mListRect))
                {
                    // Each move of at least half a pixel steps one row and resets the baseline, so
                    // a poll moves at most one row.
                    if (t.position.y - mMoveStartedY >= 0.5f)
                    {
                        mShowIndex++;
                        mMoveStartedY = t.position.y;
                        mAutoMoveDirection = 1;
                     }
                    else if (t.position.y - mMoveStartedY <= -0.5f)
                    {
                        mShowIndex--;
                        mMoveStartedY = t.position.y;
                        mAutoMoveDirection = -1;
                       }

                    // With 20 items and pageSize 9, the index is capped at 11. With fewer items
                    // than pageSize the cap goes negative, and drawScoreItems then treats it as 0.
                    if (mShowIndex >= mSortedItems.Count - pageSize)
                    {
                        mShowIndex = mSortedItems.Count - pageSize;
                    }
                    else if (mShowIndex <= 0)
                    {
                        mShowIndex = 0;
                    }
                }
                else
                {
                    // A tracked finger leaving the list ends the drag as if it had been released.
                    mMoveStarted = false;
                    mLastPressedFinger = -1;
                    mMoveStartedY = 0;
                    if (t.position.y != mAutoMoveStartedY && Time.realtimeSinceStartup - mAutoMoveTimer < mAutoMoveOpenTime)
                    {
                        mAutoMoveStarted = true;
                        mAutoMoveDirection = t.position.y > mAutoMoveStartedY ? 1 : -1;
                    }
                    mAutoMoveTimer = 0;
                }
                break;
            }
        }
	}

    private void onScrollEnd(int btn)
    {
        foreach (Touch t in Input.touches)
        {
            // Only the tracked finger, still inside the list, ends the drag here.
            if (t.fingerId == mLastPressedFinger && this.contains(t.position, mListRect))
            {
                mMoveStarted = false;
                mLastPressedFinger = -1;
                mMoveStartedY = 0;
                if (t.position.y != mAutoMoveStartedY && Time.realtimeSinceStartup - mAutoMoveTimer < mAutoMoveOpenTime)
                {
                    mAutoMoveStarted = true;
                    mAutoMoveDirection = t.position.y > mAutoMoveStartedY ? 1 : -1;
                }
                mAutoMoveTimer = 0;
                break;
            }
        }
    }
}
