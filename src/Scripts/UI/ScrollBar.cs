using UnityEngine;

/// <summary>
///   生命值进度条
/// </summary>
public class ScrollBar : UIElement
{
    public Texture2D frontTex = null;   // 前景纹理
    public Texture2D backTex = null;    // 背景纹理
    public float curValue = 1;          // 当前值
    public float maxValue = 100;        // 最大值
    public string text = string.Empty;  // 显示的文本
    protected float rate = 1;           // 进度
    protected float tarRate = 1;        // 目标进度

    // ~ ctor
    public ScrollBar()
    {
        rect = new Rect(0, 0, 1, 1);
        rate = 1;
    }

    /// <summary>
    ///  绘制进度条
    /// </summary>
    /// <param name='style'>
    /// 显示label使用的GUI样式.
    /// </param>
    public void draw(GUIStyle style)
    {
        // Eases rate toward tarRate by 0.025 per draw call and snaps once within one step, so a
        // drop from 1 to 0.5 takes 20 draws.
        if(rate > tarRate + 0.025f) {
            rate -= 0.025f;
        } else if(rate < tarRate - 0.025f) {
            rate += 0.025f;
        } else { rate = tarRate; }

        if(backTex) {
            GUI.DrawTexture(rect, backTex);
        }

        if(frontTex) {
            GUI.DrawTexture(new Rect(rect.x, rect.y, rect.width * rate, rect.height), frontTex);
        }

        // 显示信息
        TextAnchor oldAlign = style.alignment;
        Color oldColor = style.normal.textColor;
        // The caller's style is changed only for this label; alignment and colour are put back
        // after it.
        style.alignment = TextAnchor.MiddleCenter;
        style.normal.textColor = Color.white;
        // The shown number comes from the animated rate, so any value written to curValue from
        // outside is overwritten here.
        curValue = maxValue * rate;
        GUI.Label(rect, text + curValue.ToString("f0"), style);
        style.alignment = oldAlign;
        style.normal.textColor = oldColor;
    }

    /// <summary>
    /// 设置血量比例
    /// </summary>
    /// <param name="r">
    /// A <see cref="System.Single"/> 目标血量比例
    /// </param>
    public void setRate(float r)
    {
        // Clamped to 0..1 because rate scales the foreground width.
        r = (r > 1 ? 1 : r);
        r = (r < 0 ? 0 : r);
        tarRate = r;
    }

    /// <summary>
    /// 设置起始血量比例
    /// </summary>
    /// <param name="cur">
    /// A <see cref="System.Single"/> 起始血量比例
    /// </param>
    /// <param name="tar">
    /// A <see cref="System.Single"/> 目标血量
    /// </param>
    public void setRate(float cur, float tar) {
        // Unlike setRate(r), this also sets rate, so the bar starts at cur and animates toward
        // tar.
        tar = (tar > 1 ? 1 : tar);
        tar = (tar < 0 ? 0 : tar);
        tarRate = tar;

        cur = (cur > 1 ? 1 : cur);
        cur = (cur < 0 ? 0 : cur);
        rate = cur;
    }
}
