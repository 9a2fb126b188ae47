using UnityEngine;

namespace NetData
{
	public enum TankComClass
	{
		TANK_COM_ARMOR = 1,
		TANK_COM_EYE = 2,
		TANK_COM_BODY = 3,
		TANK_COM_RADIO = 4,
		/// <summary>
		/// TANK_COM_MAX has the same value as TANK_COM_RADIO, so it is the highest valid class and
		/// not a count.
		/// </summary>
		TANK_COM_MAX = 4,
	}
}

public class TankComponent
{
	public int type = 0;	//NetData.TankComClass
	public int level = 0;
}

//what the player has of one part of his tank
public class TankComponentAura : TankComponent
{
	public int used = 0;		//level in use
	public int used_id = -1;	//part id of the level in use
}

public class ComponentButton
{
	public Rect rect;

	public void draw(Rect r, Texture2D tex)
	{
		// the rect is kept even with no texture, so contains still works for a button drawn blank.
		rect = r;
		if (tex)
			GUI.DrawTexture(r, tex);
	}

	//p is a screen point (origin bottom left), as Input gives it
	public bool contains(Vector3 p)
	{
		// Input's y grows up from the bottom and GUI's grows down from the top; e.g. on a 600 high
		// screen p.y 100 is GUI y 500.
		return rect.Contains(new Vector2(p.x, Screen.height - p.y));
	}
}

//a part in the research panel: bought ones show clear, the others blurred
public class ComponentItem : ComponentButton
{
	public int type;
	public int level;
	public int price;
	public int id;
	public int buyLevel;
	public bool bBuy;
	public Texture icon;

	public void draw(Rect r, Texture2D tex, Texture2D texBlur, ref Languager lan, GUISkin skin)
	{
		icon = bBuy ? tex : texBlur;
		draw(r, (Texture2D)icon);
		GUI.Label(r, lan.str("part" + id) + (bBuy ? string.Empty : " " + price), skin.label);
	}
}
