/*
 * Keeps a filtered, paged list of ScrollItem objects and lets the user drag or flick through it by
 * touch. onGUI sends press, drag and release events to the scroll handlers and draws only on
 * Repaint; update() runs the items and plays the short flick motion. mRawItems holds every added
 * item, and mScrollItems holds the ones that pass the current filter. Drawing, hit-testing and
 * scrolling all index into mScrollItems from mShowIndex. Item positions come from mListRect and
 * itemSize, so setListRect should be called after itemSize is set.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
///  ScrollView中items的基类
/// </summary>
public class ScrollItem
{
    /// <summary>
    /// Used by scrollItem and removeScrollItem to find an item; ids are not checked for uniqueness,
    /// so lookups hit the first match in insertion order.
    /// </summary>
    public int id;
    public Vector2 size;
    /// <summary>
    /// An item is listed when this equals the view's filter, or whenever the view's filter is
    /// empty.
    /// </summary>
    public string filter = string.Empty;

	public ScrollItem () {}
    public virtual void draw(Rect rect, GUISkin skin) {}
    public virtual void update() {}

    /// <summary>
    /// 鼠标点击区域,如果p包含在rect中,返回true
    /// </summary>
    /// <param name="rect"></param>
    /// <param name="p"></param>
    /// <returns></returns>
    public virtual bool mouseClickedIn(Rect rect, Vector3 p) {
        // p must already be in GUI coordinates (y grows downward), as pressScrollItem prepares it.
        return rect.Contains(p);
    }
}

/// <summary>
/// 用户自定义的排序算法,
/// 继承IComparer.
/// </summary>
public class ScrollItemSorter : IComparer<ScrollItem>
{
    public int Compare(ScrollItem a, ScrollItem b)
    {
        return 0;
    }
}

/// <summary>
///  滚动菜单
/// </summary>
public class ScrollView
{
    protected List<ScrollItem> mRawItems;
    /// <summary>
    /// Subset of mRawItems, in the same order, that passes mFilter; every paging bound uses its
    /// Count.
    /// </summary>
    protected List<ScrollItem> mScrollItems;
    /// <summary>
    /// Index in mScrollItems of the top visible row.
    /// </summary>
    protected int mShowIndex;
    protected int mAutoMoveCounter;
    protected int mLastPressedFinger = -1;
    protected int mAutoMoveDirection = 1;
    protected bool mMoveStarted = false;
    protected bool mAutoMoveStarted = false;
    protected float mMoveStartedY = 0f;
    /// <summary>
    /// Holds a realtimeSinceStartup timestamp while a finger is down, then is reset to 0 and reused
    /// as a deltaTime accumulator for flick steps.
    /// </summary>
    protected float mAutoMoveTimer = 0.0f;
    protected float mAutoMoveStartedY = 0f;
    protected float mAutoMoveOpenTime = 0.6f;
    protected Vector2 mPressedPos = Vector2.zero;
    protected Rect mListRect;
    public Vector2 itemSize = new Vector2(512, 32);
    public int pageSize = 5;
    public int autoMoveSize = 2;
    protected string mFilter = string.Empty;

    /// <summary>
    /// ScrollItem被鼠标点击的事件,参数必须是ScrollItem
    /// </summary>
    public event Action<ScrollItem> onItemClicked;

    // ~ctor.
    public ScrollView() {
        mRawItems = new List<ScrollItem>();
        mScrollItems = new List<ScrollItem>();
        mShowIndex = 0;
        mMoveStarted = false;
        mLastPressedFinger = -1;
    }

    /// <summary>
    /// 过滤显示所有类型名称为str的ScrollItem
    /// </summary>
    /// <param name="str"></param>
    public void setFilter(string str) {
        // Returning early also skips rebuilding the list when the same filter is set again.
        if(str == mFilter) {
            return;
        }

        mFilter = str;

        mScrollItems.Clear();

        foreach(ScrollItem item in mRawItems) {
            // mFilter now equals str, so an empty str lets every item through.
            if(item.filter == str || mFilter.Length == 0) {
                mScrollItems.Add(item);
            }
        }
    }

    public void addScrollItem(ScrollItem item) {
        mRawItems.Add(item);
        if(item.filter == mFilter || mFilter.Length == 0) {
            mScrollItems.Add(item);
        }
    }

    public ScrollItem scrollItem(int id) {
        foreach(ScrollItem i in mRawItems) {
            if(i.id == id) {
                return i;
            }
        }

        return null;
    }

    public void removeScrollItem(int id) {
        // Only the first item with this id is removed; the break after Remove is needed because
        // changing the list would make the next foreach step throw.
        foreach(ScrollItem i in mRawItems) {
            if(i.id != id) {
                continue;
            }

            if(i.filter == mFilter || mFilter.Length == 0) {
                mScrollItems.Remove(i);
            }

            mRawItems.Remove(i);
            break;
        }
    }

    public void clear() {
        mShowIndex = 0;
        mMoveStarted = false;
        mLastPressedFinger = -1;
        mRawItems.Clear();
        mScrollItems.Clear();
    }

    /// <summary>
    /// 设置列表的X,Y,W,H
    /// </summary>
    /// <param name="rect"></param>
    public void setListRect(Rect rect) {
        mListRect = rect;

        // 重新根据ListRect计算PageSize,从而根据item的size来计算display area
        pageSize = (int)(mListRect.height / itemSize.y);
        Debug.Log("[setListRect] pageSize " + pageSize);
    }

    /// <summary>
    ///   producing UI elements here, update layout in update() function
    /// </summary>
    public void onGUI(GUISkin skin) {
        if(Event.current.type == EventType.MouseDown) {
            onScrollStart(Event.current.button);
        } else if(Event.current.type == EventType.MouseDrag) {
            onScrolling(Event.current.button);
        } else if(Event.current.type == EventType.MouseUp) {
            onScrollEnd(Event.current.button);
        }

        // Drawing only on Repaint keeps item draws out of the layout and input passes of the same
        // frame.
        if(Event.current.type == EventType.Repaint) {
            drawScrollItems(skin);
        }
    }

    public void update() {
        // Every raw item is updated, including ones hidden by the filter.
        foreach(ScrollItem item in mRawItems) {
            item.update();
        }

        // A finger that is still dragging blocks the flick.
        if(mMoveStarted) {
            return;
        }

        if(!mAutoMoveStarted) {
            return;
        }

        // Ends the flick after autoMoveSize steps; with the default 2, a flick moves the list at
        // most two rows.
        if(mAutoMoveCounter >= autoMoveSize) {
            mAutoMoveTimer = 0;
            mAutoMoveCounter = 0;
            mAutoMoveStarted = false;
            return;
        }

        // Stops early at either end: index 0 when moving toward the start, or Count - pageSize
        // when moving toward the end.
        if((mShowIndex <= 0 && mAutoMoveDirection < 0) || (mShowIndex >= mScrollItems.Count - pageSize && mAutoMoveDirection > 0)) {
            mAutoMoveStarted = false;
            return;
        }

        // Steps one row each time at least 0.06 s has built up, so two steps take about 0.12 s.
        if(mAutoMoveTimer >= 0.06f) {
            mAutoMoveTimer = 0;
            mAutoMoveCounter++;
            mShowIndex += mAutoMoveDirection;
        } else {
            mAutoMoveTimer += Time.deltaTime;
        }
    }

    /// <summary>
    /// 绘制ScrollView列表
    /// </summary>
    /// <param name="skin"></param>
    private void drawScrollItems(GUISkin skin) {
        // The layout must match pressScrollItem, so that the rows hit-tested are the rows drawn.
        Rect rect = mListRect;
        rect.width = itemSize.x;
        rect.height = itemSize.y;
        // A drag over a list shorter than pageSize can leave mShowIndex negative; clamping here
        // starts drawing at row 0.
        mShowIndex = Mathf.Max(0, mShowIndex);

        for(int i = mShowIndex; i < mShowIndex + pageSize; i++) {
            if(i >= mScrollItems.Count) {
                return;
            }

            ScrollItem item = mScrollItems[i];
            item.draw(rect, skin);
            rect.x = mListRect.x;
            rect.y += itemSize.y;
        }
    }

    /// <summary>
    /// 通过鼠标按下的位置,调用onItemClicked事件,参数为对应的ScrollItem
    /// </summary>
    /// <param name="p"></param>
    private void pressScrollItem(Vector2 p) {
        // Without subscribers there is nothing to report, so the hit test is skipped.
        if(onItemClicked == null) {
            return;
        }

        // Touch positions have y measured from the bottom of the screen, while GUI rects measure
        // it from the top.
        p.y = Screen.height - p.y;
        Rect rect = mListRect;
        rect.width = itemSize.x;
        rect.height = itemSize.y;
        mShowIndex = Mathf.Max(0, mShowIndex);

        for(int i = mShowIndex; i < mShowIndex + pageSize; i++) {
            if(i >= mScrollItems.Count) {
                return;
            }

            ScrollItem item = mScrollItems[i];
            // Every row whose test passes raises the event; there is no break after a hit.
            if(item.mouseClickedIn(rect, p)) {
            	onItemClicked(item);
            }
            rect.x = mListRect.x;
            rect.y += itemSize.y;
        }
    }

    /// <summary>
    /// do some input caculation here, only update the mouse input.
    /// </summary>
    private void onScrollStart(int btn) {
        mPressedPos = Vector2.zero;

        foreach(Touch touch in Input.touches) {
            // Only the first new touch inside the list starts a drag, and only when no finger is
            // already being tracked.
            if(mLastPressedFinger == -1 && touch.phase == TouchPhase.Began && mListRect.Contains(new Vector2(touch.position.x, Screen.height - touch.position.y))) {
                mMoveStarted = true;
                mLastPressedFinger = touch.fingerId;
                mMoveStartedY = touch.position.y;
                mAutoMoveStartedY = mMoveStartedY;
                mAutoMoveStarted = false;
                // Press time, later compared against the tap limit (0.2 s) and the flick window
                // (mAutoMoveOpenTime).
                mAutoMoveTimer = Time.realtimeSinceStartup;
                mAutoMoveCounter = 0;
                mPressedPos.x = Input.mousePosition.x;
                mPressedPos.y = Input.mousePosition.y;
                break;
            }
        }
    }

    private void onScrolling(int btn) {
        if(!mMoveStarted) {
            return;
        }

        // With no touches left the drag ends as if released, and a flick starts if the pointer
        // moved and the press lasted under mAutoMoveOpenTime.
        if(Input.touchCount <= 0) {
            mMoveStarted = false;
            mLastPressedFinger = -1;
            mMoveStartedY = 0;

            if(Input.mousePosition.y != mAutoMoveStartedY && Time.realtimeSinceStartup - mAutoMoveTimer < mAutoMoveOpenTime) {
                mAutoMoveStarted = true;
                mAutoMoveDirection = (Input.mousePosition.y > mAutoMoveStartedY ? 1 : -1);
            }

            mAutoMoveTimer = 0;
            return;
        }

        foreach(Touch touch in Input.touches) {
            if(touch.fingerId == mLastPressedFinger && touch.phase == TouchPhase.Moved) {
                if(mListRect.Contains(new Vector2(touch.position.x, Screen.height - touch.position.y))) {
                    // Touch y grows upward, so moving the finger up by half a pixel or more
                    // advances one row and shows later items. Each Moved event shifts at most one
                    // row.
                    if(touch.position.y - mMoveStartedY >= 0.5f) {   // 手往上拉.
                        mShowIndex ++;
                        mMoveStartedY = touch.position.y;
                        mAutoMoveDirection = 1;
                    } else if(touch.position.y - mMoveStartedY <= -0.5f) {   // 手往下拉.
                        mShowIndex --;
                        mMoveStartedY = touch.position.y;
                        mAutoMoveDirection = -1;
                    }

                    // When there are fewer items than pageSize, Count - pageSize is negative and
                    // the index goes below 0; drawScrollItems and pressScrollItem clamp it back to
                    // 0.
                    if(mShowIndex >= mScrollItems.Count - pageSize) {
                        mShowIndex = mScrollItems.Count - pageSize;
                    } else if(mShowIndex <= 0) {
                        mShowIndex = 0;
                    }
                } else {
                    // Dragging out of the list ends the drag in the same way a release does.
                    mMoveStarted = false;
                    mLastPressedFinger = -1;
                    mMoveStartedY = 0;

                    if(touch.position.y != mAutoMoveStartedY && Time.realtimeSinceStartup - mAutoMoveTimer < mAutoMoveOpenTime) {
                        mAutoMoveStarted = true;
                        mAutoMoveDirection = (touch.position.y > mAutoMoveStartedY ? 1 : -1);
                    }

                    mAutoMoveTimer = 0;
                }
                break;
            }
        }
    }

    private void onScrollEnd(int btn) {
        // Only meaningful while a finger is tracked, because mAutoMoveTimer then holds the press
        // timestamp.
        float releaseTime = Time.realtimeSinceStartup - mAutoMoveTimer;

        foreach(Touch touch in Input.touches) {
            if(touch.fingerId == mLastPressedFinger && mListRect.Contains(new Vector2(touch.position.x, Screen.height - touch.position.y))) {
                // A tap must stay within a squared distance of 300 and last at most 0.2 s. For
                // example, a press at (100,400) released at (110,405) gives 125, so it counts as a
                // click if it was quick.
                if((touch.position - mPressedPos).sqrMagnitude <= 300 && releaseTime <= 0.2f) {
                    pressScrollItem(touch.position);
                }

                mPressedPos = Vector2.zero;
                mMoveStarted = false;
                mLastPressedFinger = -1;
                mMoveStartedY = 0f;

                // A release can also start a flick in the direction the finger travelled since the
                // press, provided it came within mAutoMoveOpenTime.
                if(touch.position.y != mAutoMoveStartedY && releaseTime < mAutoMoveOpenTime) {
                    mAutoMoveStarted = true;
                    mAutoMoveDirection = (touch.position.y > mAutoMoveStartedY ? 1 : -1);
                }

                mAutoMoveTimer = 0;
                break;
            }
        }
    }
}
