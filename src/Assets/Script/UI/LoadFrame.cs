/*
 * Shows a loading screen made of a looping frame animation from loadTexs, a hint text below it, an
 * optional red message at the top and a back button. setLayout must run first so the rects exist.
 * update advances the animation frame from elapsed time. onGUI draws the current frame and reports
 * the back button through onBtnClicked as Load_Back.
 */
using UnityEngine;

public class LoadFrame : UIElement
{

    public Languager lan;

    public string text = "LOADING";
    public string msg = string.Empty;
    public Texture[] loadTexs = null;
    public Texture background = null;
    public GameServer gs = null;
    protected Rect gifRect;
    protected Rect mMsgRect;
    protected Rect strRect;
    protected int index;
    protected float timer;
    public delegate void OnBtnClicked(string btnName);
    public event OnBtnClicked onBtnClicked = null;
    protected Rect btnBackRect;

    public override void setLayout(float x, float y, float w, float h, GUIAlign a)
    {
        base.setLayout(x, y, w, h, a);
        this.btnBackRect = rector(0f, -40f * DataMgr.uiSclY, 220f * DataMgr.uiSclX, 48f * DataMgr.uiSclY,
        GUIAlign.Bottom, this);
        this.mMsgRect = this.rector(0, 0, Screen.width, 30, GUIAlign.Top, this);
        this.gifRect = this.rector(0, 0, 128, 16, GUIAlign.Center, this);
        this.strRect = this.rector(0f, 0f, Screen.width, 36f, this.gifRect, GUIAlign.Bottom, GUIAlign.Top);
    }

    public void update()
    {
        if (!visible)
            return;
        // The frame only advances on a call that finds timer at or above 0.033 s, and that call
        // adds no time. At 60 fps (about 0.0167 s per frame) timer reaches 0.0333 after two calls,
        // so the third call steps, giving one step every three frames.
        if (timer >= 0.033)
        {
            index++;
            if (index >= loadTexs.Length)
                index = 0;
            timer = 0.0f;
        }
        else
        {
            timer += Time.deltaTime;
        }
    }

    public void onGUI(GUISkin skin)
    {
        if (!visible)
            return;

        if (msg.Length > 0)
        {
            // The skin's label style is shared, so its alignment and colour are saved and restored
            // around the red message.
            TextAnchor old = skin.label.alignment;
            Color oldcol = skin.label.normal.textColor;
            skin.label.alignment = TextAnchor.MiddleCenter;
            skin.label.normal.textColor = Color.red;
            GUI.Label(mMsgRect, msg, skin.label);
            skin.label.alignment = old;
            skin.label.normal.textColor = oldcol;
        }

        if (Event.current.type == EventType.Repaint)//only on repaint ,you can do the GUI change
        {
            if (text.Length <= 0)
            {
                text = "LOADING";
            }

            TextAnchor oldAnchor = skin.label.alignment;
            skin.label.alignment = TextAnchor.MiddleCenter;
            GUI.Label(this.strRect, text, skin.label);
            skin.label.alignment = oldAnchor;

            GUI.DrawTexture(gifRect, loadTexs[index]);
        }

        if (GUI.Button(btnBackRect, lan.str("Back"), skin.button))
        {
            if (onBtnClicked != null)
                onBtnClicked("Load_Back");
        }
    }

    public void randomText()
    {
        // Random.Range with ints excludes the upper bound, so the keys LoadingText0 to
        // LoadingText9 are picked. A result still holding the key prefix is cleared, and the next
        // repaint then shows LOADING. The lookup goes through gs.lan, not the lan field.
        text = "LoadingText" + Random.Range(0, 10);
        text = gs.lan.str(text);
        if (text.Contains("LoadingText"))
        {
            text = string.Empty;
        }
    }
    public void setText(int index)
    {
        text = "LoadingText" + index;
        text = gs.lan.str(text);
        if (text.Contains("LoadingText"))
        {
            text = string.Empty;
        }
    }
}
