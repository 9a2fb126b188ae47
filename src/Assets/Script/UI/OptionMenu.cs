/*
 * Draws one of three panels chosen by mode: 0 is a pause menu, 1 an options panel and 2 a notice.
 * The pause panel only reports its buttons through onBtnClicked, except that Option also switches
 * mode to 1. The options panel writes the global audio volume and LodChecker.factor directly from
 * sliders. Closing the options or notice panel hides this element and shows prevFrame when one is
 * set. setLayout must run first, since it builds the rects and loads the button background.
 */
using UnityEngine;

public class OptionMenu : UIElement
{
    public Languager lan;
    public int mode;
    public enum exMode { omBack = 1 }
    public UIElement prevFrame;
    public bool rightJoyStick;
    protected Rect btn1Rect;
    protected Rect btn2Rect;
    protected Rect btn3Rect;
    protected Rect btn4Rect;

    protected Rect opt1Rect;
    protected Rect opt2Rect;
    protected Rect lab2Rect;
    protected Rect opt3Rect;
    protected Rect lab3Rect;


    public bool showTeammateName = true;

    public delegate void OnBtnClicked(string btnName);
    public event OnBtnClicked onBtnClicked = null;

    protected Rect mCloseRect;

    public Texture2D btstyle = null;

    public override void setLayout(float x, float y, float w, float h, GUIAlign a)
    {
        base.setLayout(x, y, w, h, a);

        btn1Rect = this.rector(0, 10, this.rect.width * 0.8f, this.rect.height * 0.15f, GUIAlign.Top, this);

        btn2Rect = this.rector(0, 10, btn1Rect.width, btn1Rect.height, btn1Rect, GUIAlign.Top, GUIAlign.Bottom);

        btn3Rect = this.rector(0, 10, btn2Rect.width, btn2Rect.height, btn2Rect, GUIAlign.Top, GUIAlign.Bottom);

        btn4Rect = this.rector(0, 30, btn3Rect.width, btn3Rect.height, btn3Rect, GUIAlign.Top,
        GUIAlign.Bottom);

        // The volume slider reuses the second button's rect. The toggle, its label and the quality
        // slider are each placed from the rect before, so these lines depend on this order.
        opt1Rect = btn2Rect;
        opt2Rect = rector(0, 20, 64, 64, opt1Rect, GUIAlign.LeftTop, GUIAlign.LeftBottom);
        lab2Rect = rector(6, 0, rect.width, 64, opt2Rect, GUIAlign.Left, GUIAlign.Right);
        opt3Rect = rector(0, 20, opt1Rect.width, opt1Rect.height, opt2Rect, GUIAlign.LeftTop, GUIAlign.LeftBottom);
        lab3Rect = rector(0, 50, rect.width, 64, opt3Rect, GUIAlign.LeftBottom, GUIAlign.LeftTop);

        mCloseRect = rector(-5, 5, 128 * DataMgr.uiSclX, 32 * DataMgr.uiSclY, GUIAlign.RightTop, this);
        // This is loaded on every layout call, and onGUI swaps it in as the button background.
        btstyle = Resources.Load("ui/box") as Texture2D;
    }

    public void onGUI(GUISkin skin)
    {
        if (!visible)
            return;
        // The button background of the shared skin is replaced for all panels and restored
        // afterwards. A mode other than 0, 1 or 2 draws nothing but still does the swap.
        Texture2D oldbg = skin.button.normal.background;
        skin.button.normal.background = btstyle;

        switch (mode)
        {
            case 0:
                pausedUI(skin);
                break;
            case 1:
                optionUI(skin);
                break;
            case 2:
                noticenUI(skin);
                break;
        }
        skin.button.normal.background = oldbg;
    }

    void pausedUI(GUISkin skin)
    {
        Texture2D oldbg = skin.box.normal.background;
        // The background is nulled only while drawing this box, leaving the pause panel without a
        // box image.
        skin.box.normal.background = null;
        GUI.Box(rect, string.Empty, skin.box);
        skin.box.normal.background = oldbg;
        if (GUI.Button(btn1Rect, lan.str("Option"), skin.button))
        {
            mode = 1;
            if (onBtnClicked != null)
                onBtnClicked("OptionMenu_Option");
        }
        if (GUI.Button(btn2Rect, lan.str("Rank"), skin.button))
        {
            if (onBtnClicked != null)
                onBtnClicked("OptionMenu_ShowRank");
        }

        if (GUI.Button(btn3Rect, lan.str("Exit"), skin.button))
        {
            if (onBtnClicked != null)
                onBtnClicked("OptionMenu_ExitGame");
        }
        if (GUI.Button(btn4Rect, lan.str("Resume"), skin.button))
        {
            if (onBtnClicked != null)
                onBtnClicked("OptionMenu_Resume");
        }
    }
    void optionUI(GUISkin skin)
    {
        GUI.Box(rect, lan.str("Option"), skin.box);

        // Sliders return the value to keep, so the volume (0 to 1) and LodChecker.factor (-1 to 1)
        // are written back on every GUI event.
        AudioListener.volume = GUI.HorizontalSlider(opt1Rect, AudioListener.volume, 0f, 1f, skin.horizontalSlider, skin.horizontalSliderThumb);

        showTeammateName = GUI.Toggle(opt2Rect, showTeammateName, string.Empty, skin.toggle);
        GUI.Label(lab2Rect, lan.str("ShowTeammateName"), skin.label);

        LodChecker.factor = GUI.HorizontalSlider(opt3Rect, LodChecker.factor, -1f, 1f, skin.horizontalSlider, skin.customStyles[7]);
        GUI.Label(lab3Rect, lan.str("Graphic Quality"), skin.label);

        if (GUI.Button(mCloseRect, " X ", skin.button))
        {
            if (onBtnClicked != null)
                onBtnClicked("OptionMenu_Back");
            // The event fires before the frames switch. With a prevFrame this returns at once;
            // otherwise mode is set to 1 and the element is just hidden.
            if (prevFrame != null)
            {
                visible = false;
                prevFrame.visible = true;
                return;
            }

            mode = 1;
            visible = false;
        }

    }
    void noticenUI(GUISkin skin)
    {
        GUI.Box(rect, lan.str("Notice"), skin.box);
        GUI.Label(lab2Rect, lan.str("LoadingText6"), skin.label);
        if (GUI.Button(mCloseRect, " X ", skin.button))
        {
            // Here the frames switch before the event fires, the reverse of the options panel's
            // order.
            if (prevFrame != null)
            {
                visible = false;
                prevFrame.visible = true;
            }
            if (onBtnClicked != null)
                onBtnClicked("Notice_Back");
        }
    }
}
