/*
 * Draws a textured, optionally labelled button and turns touch and mouse releases into a click
 * callback. onGUI sends each IMGUI event to one handler: Repaint to draw, MouseDown to
 * onPressedDown, MouseUp to onPressedUp. A press starts only from a touch that begins inside rect,
 * and the finger id it records is the shared state the release and move checks test. eventWhenDown
 * chooses whether the callback fires on that press or on a release inside rect.
 */
using UnityEngine;

public class SimpleButton : UIElement {

    public delegate void OnClickedScreenEvent ();

    public event OnClickedScreenEvent onClickedCallback;

    public Texture normalTex = null;
    public Texture hoverTex = null;
    public Texture pressedTex = null;
    public Texture disabledTex = null;
    
    public string text = string.Empty;
    public Color textColor = Color.white;

    public bool eventWhenDown = true;
    public bool disabled = false;

    protected Texture mFrontTex = null;
    /// <summary>
    /// Finger id of the touch holding the button down, or -1 when none is tracked; a new press is
    /// accepted only at -1.
    /// </summary>
    protected int mLastPressedFinger = -1;

    /// <summary>
    /// Defaults to a 1 by 1 rect at the origin until a layout sets the real one.
    /// </summary>
    public SimpleButton() :base() {
        this.rect = new Rect(0f, 0f, 1f, 1f);
    }

	public void onGUI ( GUIStyle style) {
        if (!visible) return;

        if (Event.current.type == EventType.Repaint) {
            draw(style);
        } else if (Event.current.type == EventType.MouseDown) {
            onPressedDown (Event.current.button);
        } else if (Event.current.type == EventType.MouseUp) {
            onPressedUp (Event.current.button);
        }
	}

    public void onPressedDown(int btn) {
        if (disabled) return;

        // Only the first touch that has just begun inside rect is taken, so a second finger cannot
        // restart a press already in progress.
        foreach (Touch t in Input.touches) {
            if (mLastPressedFinger == -1 && t.phase == TouchPhase.Began && contains (t.position)) {
                mFrontTex = pressedTex;
                mLastPressedFinger = t.fingerId;
                if (onClickedCallback != null && eventWhenDown) onClickedCallback ();
                return;
            }
        }
    }
    public void onPressedUp(int btn) {
        if (disabled) return;
        // With no touches this is a mouse release: it always clears the tracked finger and fires
        // only if the mouse is over the button.
        if (Input.touchCount <= 0) {
            mFrontTex = hoverTex;
            mLastPressedFinger = -1;
            if (onClickedCallback != null && !eventWhenDown && contains (Input.mousePosition)) onClickedCallback ();
            return;
        }
        foreach (Touch t in Input.touches) {
            if ( t.fingerId == mLastPressedFinger && t.phase == TouchPhase.Ended && contains (t.position)) {
                mFrontTex = hoverTex;
                mLastPressedFinger = -1;
                if (onClickedCallback != null && !eventWhenDown) onClickedCallback ();
                break;
            }
        }
    }

    private void onTouchMoved() {
        if (disabled) return;
        if (Input.touchCount <= 0) {
            mFrontTex = normalTex;
            mLastPressedFinger = -1;
        }

        // A tracked finger moving out releases the press; with no touch inside, isInctl stays
        // false and the texture falls back to normalTex, which also happens on every repaint with
        // no touches at all.
        bool isInctl = false;
        foreach (Touch t in Input.touches) {
            if (t.fingerId == mLastPressedFinger && t.phase == TouchPhase.Moved && !contains (t.position)) {
                mFrontTex = normalTex;
                mLastPressedFinger = -1; 
                break;
            } 
            isInctl |= contains(t.position);
        }
        if (!isInctl) {
            mFrontTex = normalTex;
            mLastPressedFinger = -1;
        }
    }

    public void draw (GUIStyle style) {
        // The move check runs once per Repaint, before drawing, so the texture chosen there is the
        // one drawn.
        onTouchMoved ();
        if (disabled) mFrontTex = disabledTex;
        if (mFrontTex) GUI.DrawTexture (rect, mFrontTex);

        if (text.Length > 0) {
            // The passed style is changed in place, so its alignment and text colour stay changed
            // for later users of the same style.
            style.alignment = TextAnchor.MiddleCenter;
            style.normal.textColor = textColor;
            GUI.Label (rect, text, style);
        }

    }        
}
