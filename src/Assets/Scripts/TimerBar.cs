/*
 * A UIElement that, while visible, counts frame time up to the length set by setLength and fires
 * onTimeEnd once on reaching it. It draws uiTex faint at full width under a full-alpha copy cut to
 * the remaining rate, and its owner must call update and draw.
 */
using UnityEngine;
using System;

public class TimerBar : UIElement
{
	public Texture2D uiTex;
	public event Action<TimerBar> onTimeEnd;

	protected float mLength = 0f;
	protected float mTimer = 0f;

	public void setLength(float len)
	{
		mLength = len;
		mTimer = 0f;
	}

	public void update()
	{
		if (!visible || mTimer >= mLength)
			return;
		mTimer += Time.deltaTime;
		if (mTimer >= mLength && onTimeEnd != null)
			onTimeEnd(this);
	}

	//the part still to run: 1 when it starts, 0 when the time is up
	public float GetRate()
	{
		// A length of 0 or less returns 0 here before the division is reached.
		return mTimer >= mLength ? 0f : 1f - mTimer / mLength;
	}

	public void draw()
	{
		if (!visible || !uiTex)
			return;
		Color c = GUI.color;
		GUI.color = new Color(c.r, c.g, c.b, c.a * 0.3f);
		GUI.DrawTexture(rect, uiTex);
		GUI.color = c;
		GUI.DrawTexture(new Rect(rect.x, rect.y, rect.width * GetRate(), rect.height), uiTex);
	}
}
