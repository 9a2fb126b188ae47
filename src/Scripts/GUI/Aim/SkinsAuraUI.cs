/*
 * Shows the items in mMySkinsAura as a vertical column of boxed icons and names, and reports back
 * presses and item choices through events. setLayout scales sizes by the UI scale factors and must
 * run before ongui, because it creates the list and the first slot rects. ongui handles the back
 * button, records mouse down and up, draws the column, and adds the frame time to deltaTime on
 * each repaint so a press can be timed. A release within 0.5 seconds, inside a slot's box, raises
 * onItemEquiped with that item and another item marked used, or -1 if there is none.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SkinsAuraUI : UIElement
{
	public List<ScrollItem> mMySkinsAura;
	protected Vector2 mSlotSize;

	public Rect backRect;

	public Rect rSkinRect;
	public Rect rSkinNameRect;
	public Rect rBoxRect;
	public float fLabelWidth = 100.0f;
	public float fLabelHeight = 30.0f;

	public float fBoxWidth = 250.0f;
	public float fBoxHeight = 80.0f;

	public float fSkinRectX;
	public float fSkinRectY;
	public float fMarginY = 30.0f;

	public float deltaTime;
	
	#region 传参
	public Vector3 pressPosition = Vector3.zero; 
	
	public event Action<string> onBtnClicked;
	public event Action<int, int> onItemEquiped;
	#endregion
	
	
	public override void setLayout(float x, float y, float w, float h, GUIAlign a)
	{
		base.setLayout(x, y, w, h, a);

		mSlotSize = new Vector2(72.0f*DataMgr.uiSclY, 72.0f*DataMgr.uiSclY);
		fSkinRectX = 10.0f * DataMgr.uiSclX;
		fSkinRectY = Screen.height * 0.2f * DataMgr.uiSclY;

		// These fields are scaled in place, so after setLayout they hold screen-pixel sizes.
		fLabelWidth *= DataMgr.uiSclX;
		fLabelHeight *= DataMgr.uiSclY;
		fBoxWidth *= DataMgr.uiSclX;
		fBoxHeight *= DataMgr.uiSclY;
		fMarginY *= DataMgr.uiSclY;

		rSkinRect = new Rect(fSkinRectX, fSkinRectY, mSlotSize.x, mSlotSize.y);
		// The name label sits to the right of the icon, and the box starts 5 scaled units above
		// and to the left of it, so all three rects are placed from the same slot origin.
		rSkinNameRect = rector(GUIAlign.Right, new Rect(fLabelWidth, 0, fLabelWidth, fLabelHeight), rSkinRect);
		rBoxRect = rector(GUIAlign.LeftTop, new Rect(-DataMgr.x(5),-DataMgr.y(5),fBoxWidth, fBoxHeight), rSkinRect);

		mMySkinsAura = new List<ScrollItem>();
	}
	
	public void ongui(GUISkin skin)
	{
		if (GUI.Button(backRect, DataMgr.lan.str("Back"), skin.button)) {
			onBtnClicked("SkinsAura_Back");
		}
		if(Event.current.type == EventType.MouseDown){
			OnScreenMouseDown();
		}
		if(Event.current.type == EventType.MouseUp){
			OnScreenMouseUp();
		}
		DrawSkinsAura(skin);
		
		if(Event.current.type == EventType.Repaint)
			deltaTime += Time.deltaTime;
	}

	private void DrawSkinsAura(GUISkin skin)
	{
		Texture2D boxTex = Resources.Load("ui/box_line") as Texture2D;
		Texture2D boxTexSel = Resources.Load("ui/window on") as Texture2D;

		Texture2D texUsualBox = skin.box.normal.background;
		Texture2D texSelBox = skin.box.hover.background;

		// The skin's box backgrounds are swapped for the slot textures while drawing and restored
		// afterwards, so other users of the skin keep their usual look.
		skin.box.normal.background = boxTex;
		skin.box.hover.background = boxTexSel;

		Rect rButton = rSkinRect;
		Rect rLabel = rSkinNameRect;
		Rect rBox = rBoxRect;

		for(int i = 0; i < mMySkinsAura.Count; i++){
			PropData p = DataMgr.prop(mMySkinsAura[i].id);

			GUI.Box(rBox, string.Empty, skin.box);
			GUI.DrawTexture(rButton, p.icon2);
			GUI.Label(rLabel, p.localName, skin.label);

			//记录哪一个进入使用
			if (((Garage.SlotItem)mMySkinsAura[i]).selectedTex) {

				// Entries are cast to Garage.SlotItem, so each one must be of that type. A
				// selectedTex marks the item in use with a 32 by 32 icon over the slot.
				GUI.DrawTexture(new Rect(rButton.x+DataMgr.x(25),rButton.y+DataMgr.y(30),
				                         DataMgr.x(32),DataMgr.y(32)), 
				                ((Garage.SlotItem)mMySkinsAura[i]).selectedTex);
			}

			// Each slot sits one icon height plus fMarginY below the previous one; at scale 1 that
			// is 72 + 30, a 102-pixel step.
			rButton.y += mSlotSize.y + fMarginY;
			rLabel.y += mSlotSize.y + fMarginY;
			rBox.y += mSlotSize.y + fMarginY;
		}

		skin.box.normal.background = texUsualBox;
		skin.box.hover.background = texSelBox;
	}

	private void OnScreenMouseDown()
	{
		Vector3 position = Input.mousePosition;
		position.z = 0.0f;
		// Mouse y is flipped so that it matches GUI coordinates, whose origin is at the top.
		position.y = Screen.height - position.y;
		
		deltaTime = 0;
		pressPosition = position;
	}
	private void OnScreenMouseUp()
	{
		Vector3 position = Input.mousePosition;
		position.z = 0.0f;
		position.y = Screen.height - position.y;
		
		Rect rBox = rBoxRect;
		
		// Only a release within 0.5 s of the press counts as a tap; longer holds are ignored.
		if (deltaTime <= 0.5f) {
			for(int i = 0; i < mMySkinsAura.Count; i++){
				onBtnClicked(" ");
				if (rBox.Contains(position)) {
					onBtnClicked(" ");
					
					int propId = mMySkinsAura[i].id;
					
					int otherPropId = -1;
					
					//查看有其他升级被使用 解除使用状态
					for(int k = 0; k < mMySkinsAura.Count; k++){
						// If more than one other item is marked used, the last one in list order
						// is the one reported.
						if(((Garage.SlotItem)mMySkinsAura[k]).slot.used && ((Garage.SlotItem)mMySkinsAura[k]).id != propId){
							otherPropId = mMySkinsAura[k].id;
						}
					}
					onItemEquiped(mMySkinsAura[i].id, otherPropId);
				}
				
				// rBox steps down by the same amount as in DrawSkinsAura, so hit testing lines up
				// with the drawn boxes.
				rBox.y += mSlotSize.y + fMarginY;
			}
		}
	}
}
