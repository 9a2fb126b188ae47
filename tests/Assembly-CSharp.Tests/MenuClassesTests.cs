using UnityEngine;
using Xunit;

public class MenuClassesTests
{
	static void same(Rect want, Rect got)
	{
		Assert.Equal(want.x, got.x, 3); Assert.Equal(want.y, got.y, 3);
		Assert.Equal(want.width, got.width, 3); Assert.Equal(want.height, got.height, 3);
	}

	[Fact]
	public void LayoutPlacesFramesByAlignment()
	{
		Host.SetScreen(960, 640);
		UIElement frame = new UIElement();
		frame.setLayout(0, 0, 400, 200, GUIAlign.Center);
		same(new Rect(280, 220, 400, 200), frame.rect);
		frame.setLayout(10, -10, 100, 50, GUIAlign.LeftBottom);
		same(new Rect(10, 580, 100, 50), frame.rect);
		frame.setLayout(-10, 10, 100, 50, GUIAlign.RightTop);
		same(new Rect(850, 10, 100, 50), frame.rect);

		Rect p = new Rect(100, 100, 200, 100);
		same(new Rect(150, 100, 100, 20), frame.rector(0, 0, 100, 20, GUIAlign.Top, p));
		same(new Rect(150, 180, 100, 20), frame.rector(0, 0, 100, 20, GUIAlign.Bottom, p));
		same(new Rect(100, 140, 100, 20), frame.rector(0, 0, 100, 20, GUIAlign.Left, p));
		same(new Rect(200, 140, 100, 20), frame.rector(0, 0, 100, 20, GUIAlign.Right, p));
		// the child's top at the parent's bottom, 10 below: the rows of the frames
		same(new Rect(150, 210, 100, 20), frame.rector(0, 10, 100, 20, p, GUIAlign.Top, GUIAlign.Bottom));
		// the child's left at the parent's right: the fields beside their labels
		same(new Rect(310, 140, 100, 20), Rector.rect(10, 0, 100, 20, p, GUIAlign.Left, GUIAlign.Right));
		same(new Rect(260, 160, 40, 40), frame.rector(GUIAlign.RightBottom, new Rect(0, 0, 40, 40), p));

		UIElement child = new UIElement();
		UIElement parent = new UIElement();
		parent.rect = p;
		child.setLayout(0, 0, 50, 50, GUIAlign.LeftTop, parent);
		same(new Rect(100, 100, 50, 50), child.rect);
		// contains takes screen points, whose origin is at the bottom
		Assert.True(child.contains(new Vector2(120, 640 - 120)));
		Assert.False(child.contains(new Vector2(120, 120)));
	}

	[Fact]
	public void DataFilesReadAsTheirReadersExpect()
	{
		Host.SetPaths(System.IO.Path.GetFullPath("../../../../../src/Assets"), System.IO.Path.GetTempPath());
		TankData tanks = new TankData();
		tanks.load("TankData.xml");
		Assert.Equal("skin2000", tanks.tanks[new System.Collections.Generic.KeyValuePair<int, int>(1000, 2000)].skin);
		PropsData props = new PropsData();
		props.load("Props.xml");
		Assert.Equal("aura", props.props[3014].type);
		Assert.Equal("icon0", props.props[0].icon);

		XmlParser x = new XmlParser();
		x.readString("<r ver=\"2\"><s key=\"a\" b=\"c\"><v>one</v><v>two</v></s></r>");
		Assert.Equal("2", x.root.attrValues[0]);
		Assert.Equal(new object[] { "a", "c" }, x.root.childs[0].attrValues.ToArray());
		Assert.Equal("two", x.root.childs[0].childs[1].value);
	}
}
