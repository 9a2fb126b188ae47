/*
 * Shows health, armor and damage as three ScrollBar icons in a row, each with its own texture
 * loaded from Resources. Both setLayout overloads scale the panel size by DataMgr's UI factors,
 * then place hpBar at the panel's top left and chain armor and damage bars to its right. The
 * setters hand each bar its rates as fractions of the given maximum.
 */
using UnityEngine;

public class StatusPanel : UIElement {

    public delegate void OnBtnClicked (string btnName);

    public event OnBtnClicked onBtnClicked;

    protected ScrollBar hpBar;
    protected ScrollBar amBar; // armor
    protected ScrollBar dmBar; // damage

    public StatusPanel() {
        hpBar = new ScrollBar ();
        amBar = new ScrollBar ();
        dmBar = new ScrollBar ();

        hpBar.text = string.Empty;
        amBar.text = string.Empty;
        dmBar.text = string.Empty;

        hpBar.backTex = Resources.Load("ui/hp") as Texture2D;
        dmBar.backTex = Resources.Load("ui/dm") as Texture2D;
        amBar.backTex = Resources.Load ("ui/am") as Texture2D;
    } 

    /// <summary>
    /// Sized once from DataMgr's scale factors when the panel is built, so later changes to those
    /// factors do not resize the bars.
    /// </summary>
    protected Vector2 barSize = new Vector2( 64f * DataMgr.uiSclX, 64f * DataMgr.uiSclY);

    public void init (Languager lan) {
    }

    public override void setLayout (float x, float y, float w, float h, UIElement parent, GUIAlign al, GUIAlign alp) {
        w *= DataMgr.uiSclX;
        h *= DataMgr.uiSclY;
        base.setLayout (x, y, w, h, parent, al, alp);
        hpBar.setLayout (0, 0, barSize.x, barSize.y, GUIAlign.LeftTop, this);
        // Each following bar is anchored with its left edge to the previous bar's right edge, plus
        // a scaled 10-unit gap.
        amBar.setLayout (10f * DataMgr.uiSclX, 0, barSize.x, barSize.y, hpBar, GUIAlign.Left, GUIAlign.Right);
        dmBar.setLayout (10f * DataMgr.uiSclX, 0, barSize.x, barSize.y, amBar, GUIAlign.Left, GUIAlign.Right);
    }

    public override void setLayout (float x, float y, float w, float h, GUIAlign a) {
        w *= DataMgr.uiSclX;
        h *= DataMgr.uiSclY;
        base.setLayout (x, y, w, h, a);
        hpBar.setLayout (0, 0, barSize.x, barSize.y, GUIAlign.LeftTop, this);
        amBar.setLayout (10f * DataMgr.uiSclX, 0, barSize.x, barSize.y, hpBar, GUIAlign.Left, GUIAlign.Right);
        dmBar.setLayout (10f * DataMgr.uiSclX, 0, barSize.x, barSize.y, amBar, GUIAlign.Left, GUIAlign.Right);
    }

    public void onGUI ( GUISkin skin ) {
        if (!visible) return;
        hpBar.draw (skin.label);
        amBar.draw (skin.label);
        dmBar.draw (skin.label);
    }

    public void setHealth (float cur, float max) {
        // A zero or negative max is ignored, which keeps the division below from running on it.
        if (max <= 0f) return;
        hpBar.maxValue = max;
        // The first rate is the bar's existing curValue over the new max, the second the new
        // value's share; with curValue 50, max 100 and cur 30 this calls setRate(0.5, 0.3).
        hpBar.setRate (hpBar.curValue / max, cur / max);
    }

    public void setArmor (float cur, float max) {
        if (max <= 0f) return;
        amBar.maxValue = max;
        amBar.setRate (amBar.curValue / max, cur / max);
    }

    public void setDamage (float cur, float max) {
        if (max <= 0f) return;
        dmBar.maxValue = max;
        dmBar.setRate (dmBar.curValue / max, cur / max);
    }
}
