/*
 * Draws a confirmation box centred in the element's rect, half its width and 40% of its height,
 * with a close button at the top right and OK and Cancel at the bottom corners. Each press raises
 * onBtnClickedEvent with that button's name.
 */
using UnityEngine;
using System;

public class AboutBox : UIElement
{
	public event Action<string> onBtnClickedEvent;

	public void ongui(GUISkin skin)
	{
		if (!visible)
			return;

		Languager lan = DataMgr.lan;
		Rect box = rector(0, 0, rect.width * 0.5f, rect.height * 0.4f, GUIAlign.Center);
		GUI.Box(box, lan.str("IsQuitGame"), skin.box);
		if (GUI.Button(Rector.rect(-5 * DataMgr.uiSclX, 5 * DataMgr.uiSclY, 64 * DataMgr.uiSclX, 32 * DataMgr.uiSclY, box, GUIAlign.RightTop), " X ", skin.button))
			click("AboutClose");
		if (GUI.Button(Rector.rect(20 * DataMgr.uiSclX, -20 * DataMgr.uiSclY, box.width * 0.35f, 48 * DataMgr.uiSclY, box, GUIAlign.LeftBottom), lan.str("OK"), skin.button))
			click("AboutOK");
		if (GUI.Button(Rector.rect(-20 * DataMgr.uiSclX, -20 * DataMgr.uiSclY, box.width * 0.35f, 48 * DataMgr.uiSclY, box, GUIAlign.RightBottom), lan.str("Cancel"), skin.button))
			click("AboutCacel");
	}

	/// <summary>
	/// Raises the event only when something has subscribed.
	/// </summary>
	void click(string name)
	{
		if (onBtnClickedEvent != null)
			onBtnClickedEvent(name);
	}
}
