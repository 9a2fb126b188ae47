/*
 * Draws a Top10 box with two columns, kill leaders on the left and rank leaders on the right, and
 * an OK button at the bottom that raises onBtnClicked. gs must be set before drawing.
 */
using UnityEngine;

public class Top10Frame : UIElement
{
	public GameServer gs;

	public delegate void OnBtnClicked(string btnName);
	public event OnBtnClicked onBtnClicked = null;

	public void onGUI(GUISkin skin)
	{
		if (!visible)
			return;

		GUI.Box(rect, gs.lan.str("Top10"), skin.box);
		Rect kills = rector(0, 40 * DataMgr.uiSclY, rect.width * 0.45f, 30 * DataMgr.uiSclY, GUIAlign.LeftTop);
		Rect ranks = rector(0, 40 * DataMgr.uiSclY, rect.width * 0.45f, 30 * DataMgr.uiSclY, GUIAlign.RightTop);
		drawList(kills, gs.lan.str("KillsNumber"), gs.topKills, skin);
		drawList(ranks, gs.lan.str("junxian"), gs.topRanks, skin);

		if (GUI.Button(rector(0, -10 * DataMgr.uiSclY, 200 * DataMgr.uiSclX, 48 * DataMgr.uiSclY, GUIAlign.Bottom), gs.lan.str("OK"), skin.button))
		{
			if (onBtnClicked != null)
				onBtnClicked("Top10Frame_OK");
		}
	}

	/// <summary>
	/// Each row sits one row height below the last, with a square icon as tall as the row. The list
	/// must hold Top10Item objects.
	/// </summary>
	void drawList(Rect r, string title, System.Collections.ArrayList list, GUISkin skin)
	{
		GUI.Label(r, title, skin.label);
		for (int i = 0; i < list.Count; ++i)
		{
			Top10Item item = list[i] as Top10Item;
			r.y += r.height;
			Rect icon = new Rect(r.x, r.y, r.height, r.height);
			if (item.tex)
				GUI.DrawTexture(icon, item.tex);
			GUI.Label(new Rect(r.x + r.height, r.y, r.width - r.height, r.height), (i + 1) + ". " + item.name + "  " + item.kills + "  " + item.rankName, skin.label);
		}
	}
}
