/*
 * Places GUI rectangles by anchors. Rector.anchor picks one of nine points of a rect, and
 * Rector.rect lines up a point of a new rect with a point of a parent, plus an offset. UIElement
 * keeps one rect, lays it out against the screen or another element, and places inner rects with
 * rector. All rects use GUI coordinates, with the origin at the top left and y pointing down.
 */
using UnityEngine;

public enum GUIAlign
{
	Left,
	Right,
	Top,
	Bottom,
	Center,
	LeftTop,
	LeftBottom,
	RightTop,
	RightBottom,
}

public class Rector
{
	//the point of r that a names
	public static Vector2 anchor(Rect r, GUIAlign a)
	{
		switch (a)
		{
		case GUIAlign.Left:			return new Vector2(r.x, r.y + r.height * 0.5f);
		case GUIAlign.Right:		return new Vector2(r.x + r.width, r.y + r.height * 0.5f);
		case GUIAlign.Top:			return new Vector2(r.x + r.width * 0.5f, r.y);
		case GUIAlign.Bottom:		return new Vector2(r.x + r.width * 0.5f, r.y + r.height);
		case GUIAlign.LeftTop:		return new Vector2(r.x, r.y);
		case GUIAlign.LeftBottom:	return new Vector2(r.x, r.y + r.height);
		case GUIAlign.RightTop:		return new Vector2(r.x + r.width, r.y);
		case GUIAlign.RightBottom:	return new Vector2(r.x + r.width, r.y + r.height);
		}
		// Center, and any value not listed above, gives the middle of the rect.
		return new Vector2(r.x + r.width * 0.5f, r.y + r.height * 0.5f);
	}

	//a w*h rect whose point 'self' stands at the point 'parent' of p, moved by x,y
	public static Rect rect(float x, float y, float w, float h, Rect p, GUIAlign self, GUIAlign parent)
	{
		// With w = 100, h = 50, a parent of (0, 0, 960, 640) and RightBottom for both points, to
		// is (960, 640) and off is (100, 50). An offset of (-20, -20) then gives (840, 570, 100,
		// 50), so negative offsets move the rect inwards from a right or bottom edge.
		Vector2 to = anchor(p, parent);
		Vector2 off = anchor(new Rect(0, 0, w, h), self);
		return new Rect(to.x - off.x + x, to.y - off.y + y, w, h);
	}

	public static Rect rect(float x, float y, float w, float h, Rect p, GUIAlign a)
	{
		return rect(x, y, w, h, p, a, a);
	}

	public static Rect rect(float x, float y, float w, float h, GUIAlign a)
	{
		// Uses the screen size at the time of the call; a rect laid out earlier keeps the old
		// numbers after a resize.
		return rect(x, y, w, h, new Rect(0, 0, Screen.width, Screen.height), a);
	}

	public static Rect rect(float w, float h, Rect p, GUIAlign a)
	{
		return rect(0, 0, w, h, p, a);
	}
}

public class UIElement
{
	public Rect rect = new Rect(0, 0, 0, 0);
	public bool visible = true;

	//p is a screen point (origin bottom left), as Input gives it
	public bool contains(Vector2 p)
	{
		return contains(p, rect);
	}

	public bool contains(Vector2 p, Rect r)
	{
		// Flips y into GUI coordinates: on a 640-high screen, an input y of 600 becomes 40.
		return r.Contains(new Vector2(p.x, Screen.height - p.y));
	}

	public virtual void setLayout(float x, float y, float w, float h, GUIAlign a)
	{
		rect = Rector.rect(x, y, w, h, a);
	}

	public virtual void setLayout(float x, float y, float w, float h, UIElement parent, GUIAlign self, GUIAlign to)
	{
		rect = Rector.rect(x, y, w, h, parent.rect, self, to);
	}

	public void setLayout(float x, float y, float w, float h, GUIAlign a, UIElement parent)
	{
		rect = Rector.rect(x, y, w, h, parent.rect, a);
	}

	public void setLayout(GUIAlign a, Rect r)
	{
		rect = Rector.rect(r.x, r.y, r.width, r.height, a);
	}

	public Rect rector(float x, float y, float w, float h, GUIAlign a)
	{
		return Rector.rect(x, y, w, h, rect, a);
	}

	public Rect rector(float x, float y, float w, float h, GUIAlign a, UIElement parent)
	{
		return Rector.rect(x, y, w, h, parent.rect, a);
	}

	public Rect rector(float x, float y, float w, float h, GUIAlign a, Rect parent)
	{
		return Rector.rect(x, y, w, h, parent, a);
	}

	public Rect rector(float x, float y, float w, float h, Rect parent, GUIAlign self, GUIAlign to)
	{
		return Rector.rect(x, y, w, h, parent, self, to);
	}

	public Rect rector(GUIAlign a, Rect r, Rect parent)
	{
		return Rector.rect(r.x, r.y, r.width, r.height, parent, a);
	}
}
