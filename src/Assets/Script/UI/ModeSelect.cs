/*
 * Draws a difficulty menu of four stacked buttons (Easy, Normal, Hard and Back) with labels looked
 * up through lan. It reports the pressed one through onBtnClicked as ModeSelect_ plus the choice.
 * setLayout must run before onGUI, which draws nothing while hidden.
 */
using UnityEngine;

public class ModeSelect : UIElement
{
    public Languager lan;
    protected Rect msgRect;
    public Texture titleTex;
    protected Rect btn1Rect;
    protected Rect btn2Rect;
    protected Rect btn3Rect;
    protected Rect btn4Rect;
    public string msg = string.Empty;
    public delegate void OnBtnClicked(string btnName);
    public event OnBtnClicked onBtnClicked = null;
    public override void setLayout(float x, float y, float w, float h, GUIAlign a)
    {
        base.setLayout(x , y , w, h, a);

        btn1Rect = this.rector(0, 120f * DataMgr.uiSclY, this.rect.width * 0.8f, this.rect.height * 0.15f, GUIAlign.Top,
        this);

        // Each later button copies the size of the one above and is placed from it with a 10-unit
        // gap scaled by uiSclY, so the order of these lines matters.
        btn2Rect = this.rector(0, 10 * DataMgr.uiSclY, btn1Rect.width, btn1Rect.height, btn1Rect, GUIAlign.Top, GUIAlign.Bottom);

        btn3Rect = this.rector(0, 10 * DataMgr.uiSclY, btn2Rect.width, btn2Rect.height, btn2Rect, GUIAlign.Top,
        GUIAlign.Bottom);

        btn4Rect = this.rector(0, 10 * DataMgr.uiSclY, btn3Rect.width, btn3Rect.height, btn3Rect, GUIAlign.Top,
        GUIAlign.Bottom);

    }

    public void onGUI(GUISkin skin)
    {
        if (!visible)
            return;

        mainMenu(skin);
    }


    void mainMenu(GUISkin skin)
    {
        string bname = string.Empty;
        if (GUI.Button(btn1Rect, lan.str("Easy"), skin.button))
        {
            bname = "ModeSelect_Easy";
        }

        if (GUI.Button(btn2Rect, lan.str("Normal"), skin.button))
        {
            bname = "ModeSelect_Normal";
        }
        if (GUI.Button(btn3Rect, lan.str("Hard"), skin.button))
        {
            bname = "ModeSelect_Hard";
        }
        if (GUI.Button(btn4Rect, lan.str("Back"), skin.button))
        {
            bname = "ModeSelect_Back";
        }

        // Only a pressed button sets bname; without a subscriber the press is ignored.
        if (bname.Length > 0)
        {
            if (onBtnClicked != null)
                onBtnClicked(bname);
        }
    }

}
