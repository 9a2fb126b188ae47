/*
 * Hosts a ComponentSystem panel inside a UIElement, passes its messages and buy requests outward
 * through events, and feeds server results back into it. setLayout must run before ongui, because
 * it creates the ComponentSystem and subscribes ShowMessage and the two handlers to it. Each ongui
 * call draws a fading message while its countdown lasts, draws the panel when mode is 0, and
 * raises OnResearchEvent when Back is pressed. The result callbacks turn the message string into a
 * component id and a selection digit before handing them to the panel.
 */
using UnityEngine;
using System;


public class Reserach : UIElement{
	public string sMsg=string.Empty;
	public Color msgColor=Color.red;
	
	public float mWidth_btn = 120.0f;
	public float mHeight_btn = 30.0f;
	
	public Rect mBtnRect;
	public Rect backRect;
	
	public Rect rMsg;

	public ComponentSystem mCmpSystem;
	public int mode;
	public bool bShowMsg;
	public float deltaTime;
	public GUIStyle msgStyle;
	
	#region 传参

	public event Action<String> OnResearchEvent;
	public event Action<int, int> onItemEquiped;
	public event Action<string, int> OnResearchBuyEvent;

	#endregion
	
	public override void setLayout(float x, float y, float w, float h, GUIAlign a){
		base.setLayout(x, y, w, h, a);

		mBtnRect = rector(GUIAlign.Center, new Rect(0, 0, mWidth_btn, mHeight_btn), this.rect);

		rMsg = rector(GUIAlign.Top, new Rect(0, DataMgr.y(30.0f), DataMgr.x(100.0f), DataMgr.y(30.0f)), this.rect);
		 
		// A new ComponentSystem is built on every setLayout call and laid out over the whole
		// screen, with the handlers subscribed to that new instance.
		mCmpSystem = new ComponentSystem();
		mCmpSystem.setLayout(0, 0, Screen.width, Screen.height, GUIAlign.Center);
		
		mCmpSystem.onCmpSystemShowMsgEvent += ShowMessage;
		mCmpSystem.onCmpSystemEvent += OnCmpSysEventHandler;
		mCmpSystem.onCmyBuyEvent += OnCmpSysBuyEventHandler;
		
		msgStyle = new GUIStyle();
		msgStyle.fontSize = 30;
		msgStyle.alignment = TextAnchor.UpperCenter;
	}

	public void ongui(GUISkin skin)
	{
		// deltaTime is the message countdown. ShowMessage sets it to 5, and ongui subtracts the
		// frame time at its end, so the message hides about five seconds after it is shown.
		if(deltaTime < 0){
			bShowMsg = false;
		}

		if(bShowMsg){
			// Alpha falls by 0.1 per second, so over the five-second countdown it drops from 1 to
			// about 0.5 before the message is hidden.
			msgColor .a -=  Time.deltaTime * 0.1f;
			msgStyle.normal.textColor = msgColor;
			GUI.Label(rMsg, sMsg, msgStyle);
		}




		switch(mode){
			//升级界面
			case 0:
				mCmpSystem.ongui(skin);
				break;
			//购买界面
			case 1:
				break;
		}
		if (GUI.Button(backRect, DataMgr.lan.str("Back"), skin.button)) {

			// If the tank whose components are shown is not the player's own template mesh, Back
			// asks to return to the shop; otherwise it sends the plain back message.
			if(GameServer.i.curComponentTankID != GameServer.i.myPlyData.tmpl.meshID){
				OnResearchEvent(("ReturnTOSHop"));
			}else{
				OnResearchEvent(("Reserach_Back"));
			}
		}
		
 
		deltaTime-= Time.deltaTime;
	}

	// 组件升级需要刷新界面
	public void RefreshComponentSystem(){
		Debug.Log("Function RefreshComponentSystem() Be Called!");
		mCmpSystem.refreshItems();
	}
	// 商店购买成功后需要刷新界面
	public void ComponentSystemBuySuccess(string msg){
		Debug.Log("=================== ComponentSystemBuySuccess  ===================");
		Debug.Log(msg);
		// The message is parsed as a 16-bit number: the digits above the last give the component
		// id and the last digit gives the selection, so "123" gives component 12, selection 3.
		// Non-numeric text or a value outside the Int16 range makes Convert throw.
		int compentID = Convert.ToInt16(msg) / 10;
		int selected = Convert.ToInt16(msg) % 10;

		mCmpSystem.BuyComponentSuccess(compentID, selected);
	}
	// 商店购买失败后一些事件处理
	public void ComponentSystemBuyError(string msg){
		Debug.Log("=================== ComponentSystemBuyError  ===================");
		
		mCmpSystem.BuyComponentError(msg);
	}
	// 升级成功
	public void ComponentSystemUseSuccess(string msg){
		Debug.Log("=================== ComponentSystemUseSuccess  ===================");
		Debug.Log(msg);
		// The same split as the buy callback: "45" gives component 4, selection 5.
		int compentID = Convert.ToInt16(msg) / 10;
		int selected = Convert.ToInt16(msg) % 10;
		
		mCmpSystem.UseComponentSuccessful(compentID, selected);
		
	}
	// 升级失败
	public void ComponentSystemUseError(string msg){
		Debug.Log("=================== ComponentSystemUseError  ===================");
		
		Debug.Log(msg);
		mCmpSystem.UseComponentError(msg);
	}

	#region 显示界面提示信息
	public void ShowMessage(string msg)
	{
		sMsg = msg;
		bShowMsg = true;
		deltaTime = 5.0f;
		msgColor.a = 1;
	}
	#endregion
	
	public void OnCmpSysEventHandler(string msg)
	{
		// Only these four messages are relayed unchanged through OnResearchEvent; any other string
		// is dropped.
		if("CmpSysBuySeniorTank" == msg)
		{
			OnResearchEvent(("CmpSysBuySeniorTank"));
		}
		else if("CmpSysChongZhi" == msg) {
			OnResearchEvent(("CmpSysChongZhi"));
		}
		else if("CmySysToUseEvent" == msg) {
			OnResearchEvent(("CmySysToUseEvent"));
		}
		else if("CmySysBuyEvent" == msg) {
			OnResearchEvent(("CmySysBuyEvent"));
		}
	}
	
	public void OnCmpSysBuyEventHandler(string msg, int selected)
	{
		Debug.Log(msg+"\t\t"+selected);
		// Buy requests pass straight through to listeners along with their selection index.
		OnResearchBuyEvent(msg,selected);
	}
}
