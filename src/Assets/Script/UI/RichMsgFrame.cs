/*
 * Keeps a fixed stack of maxLine message rows, each a horizontal run of text and image sectors
 * drawn side by side, plus an optional chat input bar above them. Every addMessage and
 * addFormatedStr overload builds a new Message, puts it in slot 0, shifts older rows down one slot
 * and drops the last one. onGUI draws the chat box on every GUI event. Only on repaint does it
 * draw the non-empty rows, 32 scaled pixels apart, and lower each row's alpha by 0.001, clearing
 * the row once alpha reaches zero. lan must be set before messages are added, since string sectors
 * are dropped when it is null.
 */
using UnityEngine;
using System;
using System.Collections;


/// <summary>
/// Who chat is sent to; drawChatBox treats id 0 as everyone and shows a localized "All" instead of
/// name.
/// </summary>
public class ChatTarget 
{
	public int id;
	public string name = string.Empty;
	public Font font;
	
}

/// <summary>
/// One piece of a message row, either a texture or a styled string; length is its horizontal
/// advance, which Message.draw uses to place the next sector.
/// </summary>
public class MsgSector
{
	public Texture tex;
	public string str = string.Empty;
	public float length = 0;
	public Color col = Color.white;
	public GUIStyle style = new GUIStyle();
	
	public MsgSector() {
		style.normal.textColor = col;
		style.alignment = TextAnchor.UpperLeft;
		
	}
	
	/// <summary>
	/// a replaces only the alpha of col, so the sector fades with its row while keeping its own
	/// RGB.
	/// </summary>
	public void draw(Rect rect, float a) {
		col.a = a;
		style.normal.textColor = col;
		if(tex != null) {
     		// Worked case: a 16-pixel-high texture moves down 3 pixels inside the 22-pixel row; a
     		// texture taller than 22 moves up.
     		rect.y += 0.5f*(22 - tex.height);//上下居中以及防止文字穿越小图片
			rect.height = tex.height;
			rect.width = tex.width;
			// GUI.color is saved and restored so the tint does not leak into later GUI drawing.
			Color c = GUI.color;
			GUI.color = col;
			GUI.DrawTexture(rect, tex);
			GUI.color = c;
		} else if(str.Length > 0 && length > 0) {

			style.normal.textColor = col;
			style.Draw(rect, str, false, false, false, false);
		}
	} 
}



public class RichMsgFrame : UIElement {
	
    /// <summary>
    /// One displayed row; color.a is the fade level that onGUI lowers and passes to every sector.
    /// </summary>
    public class Message
    {
        public MessageType type = MessageType.Normal;
        public bool empty = true;
        public Color color = Color.white;
        /// <summary>
        /// Holds MsgSector objects in left-to-right drawing order.
        /// </summary>
        public ArrayList mss = new ArrayList();
 
        public Message()
        {
        }
 
        /// <summary>
        /// color is left unchanged, so a cleared row keeps its faded alpha.
        /// </summary>
        public void clear()
        {
            type = MessageType.Normal;
            empty = true;
            mss.Clear();
        }       
		
		/// <summary>
		/// The font comes from lan for this exact string; if none is found the string is dropped.
		/// Otherwise the width is measured in that font for layout.
		/// </summary>
		public void addStrSector(string str, Color col, Languager lan) {
			if(lan == null)
				return;
			
			Font f = lan.strFont(str);
			if(f != null) {
				MsgSector ms = new MsgSector();
				ms.str = str;
				ms.col = col;
				ms.style.font = f;
				ms.length =ms.style.CalcSize(new GUIContent(str)).x;
				mss.Add(ms);
			}
		}
		
		/// <summary>
		/// The texture width is the advance, so the next sector starts right after the image.
		/// </summary>
		public void addTexSector(Texture tex) {
			if(tex == null)
				return;
			
			MsgSector ms = new MsgSector();
			ms.str = string.Empty;
			ms.tex = tex;
			ms.length = tex.width;
			mss.Add(ms);
		}
		
		/// <summary>
		/// rect is a copy, so moving x here does not affect the caller. With sector lengths 40 and
		/// 16, the third sector starts at x + 56.
		/// </summary>
		public void draw(Rect rect) {
			for(int i = 0; i < mss.Count; ++i) {
				MsgSector ms = mss[i] as MsgSector;
				ms.draw(rect, color.a);
				rect.x += ms.length;//测量下一个Sector的出现位置
			}
		}
    }

    /// <summary>
    /// Raised with "ChatBox_Send" or "ChatBox_Next" from the chat bar buttons.
    /// </summary>
    public delegate void OnBtnClicked(string btnName);
    public event OnBtnClicked onBtnClicked;
    public Languager lan = null;
    /// <summary>
    /// Slot 0 is the newest row; rows are drawn top to bottom in slot order.
    /// </summary>
    protected Message[] mMsgs = null;
    /// <summary>
    /// Only read by the constructor, so changing it afterwards does not resize mMsgs.
    /// </summary>
    public int maxLine = 5;
	public ChatTarget chatTarget = new ChatTarget();
	protected Rect inputRect;
	protected Rect chatSendRect;
	protected Rect chatSplitMSGRect;
	protected Rect chatNameRect;	
	public string chatMsg = string.Empty;
	public bool chatShow = false;
	/// <summary>
	/// One flag per preset message; each is reset right after it is picked.
	/// </summary>
	protected bool  bToggle1 = false;
	protected bool  bToggle2 = false;
	protected bool  bToggle3 = false;
	protected bool  bToggle4 = false;
	protected bool  bToggle5 = false;
	private bool bShowNormalMSG = false;

    /// <summary>
    /// Every slot gets an empty Message, so the draw and shift loops never meet null.
    /// </summary>
    public 	RichMsgFrame()
    {
		mMsgs = new Message[maxLine];
        for (int i = 0; i < mMsgs.Length; i++)
        {
            mMsgs[i] = new Message();
        }
    }



    public void update()
    {

    }
    /// <summary>
    /// Any type without its own case is drawn white.
    /// </summary>
    public Color messageColor(MessageType t)
    {
        switch (t)
        {
            case MessageType.Normal:
                return Color.white;
            case MessageType.System:
                return Color.yellow;
            case MessageType.Chat:
                return Color.green;
            default:
                return Color.white;
        }


    }
    
    /// <summary>
    /// Screen-width fractions size the chat bar. Each later rect is positioned relative to the rect
    /// passed before it.
    /// </summary>
    public override void setLayout(float x,float y,float w,float h, UIElement parent, GUIAlign al,GUIAlign alp)
    {
        base.setLayout(x, y, w, h, parent, al, alp);
		inputRect		=		rector (0,0,Screen.width*0.6f,32,GUIAlign.Center);
		chatSplitMSGRect=		rector (5,0,36*0.8f,36,inputRect,GUIAlign.Left,GUIAlign.Right);
		chatSendRect	=		rector (0*0.8f,0,Screen.width*0.18f,36,chatSplitMSGRect,GUIAlign.Left,GUIAlign.Right);
		chatNameRect	=		rector (-5,0,Screen.width*0.18f,36,inputRect,GUIAlign.Right,GUIAlign.Left);
    }

    public void onGUI(GUISkin skin)
    {
        if (!visible)
        {
            return;
        }

		// Runs on every event so the text field and buttons receive input, not just repaint.
		drawChatBox(skin);
		

        if (Event.current.type != EventType.repaint)
            return;


        for (int i = 0; i < mMsgs.Length; i++)
        {
            if (mMsgs[i].empty)
            {
                continue;
            }

            // Row i is offset 32*i*uiSclY; row 2 at uiSclY 1.5 sits 96 pixels below the top.
            mMsgs[i].draw(new Rect(rect.x , rect.y + 32*i*DataMgr.uiSclY, rect.width, rect.height));
			
            //淡出
            mMsgs[i].color.a -= 0.001f;
            if (mMsgs[i].color.a <= 0f)
            {
                mMsgs[i].clear();
            }
        }
    }
	
	private void drawChatBox(GUISkin skin){

		// The button font and text colour are changed below and restored at the end, because the
		// skin is shared with other drawing.
		Font orgFont = skin.button.font;
		Color orgColor = skin.button.normal.textColor;
		if(chatShow == true){
		
			skin.button.normal.textColor = Color.white;
			string str = GUI.TextField(inputRect, chatMsg, skin.textField);
		
			// An edit is kept only if the new text measures at most 1.2 times the field width.
			// With a 600-pixel field, text wider than 720 is rejected and chatMsg keeps its old
			// value.
			if(str != chatMsg)
			{		
				Vector2 size = skin.textField.CalcSize(new GUIContent(str));
					
				if(size.x <= inputRect.width*1.2f)
				chatMsg = str;
			}
			
			if(GUI.Button(chatSplitMSGRect, lan.str("|"), skin.button))
			{
				// Opens or closes the list of preset messages.
				bShowNormalMSG = ! bShowNormalMSG;
			}
			
			if(bShowNormalMSG)
			{
				// Five toggles stacked 15 pixels apart, starting 40 pixels below the split button.
				bToggle1 = GUI.Toggle (new Rect(chatSplitMSGRect.x,chatSplitMSGRect.y + 40, Screen.width, 36), bToggle1, lan.str("Msg1"));
				bToggle2 = GUI.Toggle (new Rect(chatSplitMSGRect.x,chatSplitMSGRect.y + 55, Screen.width, 36), bToggle2, lan.str("Msg2"));
				bToggle3 = GUI.Toggle (new Rect(chatSplitMSGRect.x,chatSplitMSGRect.y + 70, Screen.width, 36), bToggle3, lan.str("Msg3"));
				bToggle4 = GUI.Toggle (new Rect(chatSplitMSGRect.x,chatSplitMSGRect.y + 85, Screen.width, 36), bToggle4, lan.str("Msg4"));
				bToggle5 = GUI.Toggle (new Rect(chatSplitMSGRect.x,chatSplitMSGRect.y + 100, Screen.width, 36), bToggle5, lan.str("Msg5"));
			
				// A toggle works as a one-shot button: picking it copies the localized preset into
				// chatMsg, unsets it and closes the list.
				if(bToggle1)
				{
					chatMsg = lan.str("Msg1");
					bToggle1 = false;
					bShowNormalMSG = false;
				}
				if(bToggle2)
				{
					chatMsg = lan.str("Msg2");
					bToggle2 = false;
					bShowNormalMSG = false;
				}
				if(bToggle3)
				{
					chatMsg = lan.str("Msg3");
					bToggle3 = false;
					bShowNormalMSG = false;
				}
				if(bToggle4)
				{
					chatMsg = lan.str("Msg4");
					bToggle4 = false;
					bShowNormalMSG = false;
				}
				if(bToggle5)
				{
					chatMsg = lan.str("Msg5");
					bToggle5 = false;
					bShowNormalMSG = false;
				}
			}
			
			if(GUI.Button(chatSendRect, lan.str("Send"), skin.button))
			{		
				// The event fires before chatMsg is cleared, so the handler can still read the
				// typed text.
				if(onBtnClicked != null)
				onBtnClicked("ChatBox_Send");
				chatMsg = string.Empty;
				chatShow = false;
				
			}		
			string name = lan.str("All");
			// A non-zero target shows its name in its own font; the font is restored from orgFont
			// below.
			if(chatTarget.id != 0)
			{
				name = chatTarget.name;		
				skin.button.font = chatTarget.font;
			}
			
			if(GUI.Button(chatNameRect, name, skin.button))
			{
			
				if(onBtnClicked != null)
				onBtnClicked("ChatBox_Next");
			}
			skin.button.font = orgFont;
			skin.button.normal.textColor = orgColor;
		
		}
	
	}
	
    /// <summary>
    /// The loop carries item forward: each slot takes the carried row and hands its old row on.
    /// With slots [A,B,C], the result is [N,A,B] and C is discarded.
    /// </summary>
    public void addMessage(string str, Color col)
    {
        Message temp;
        Message item = new Message();
        item.empty = false;    
		item.addStrSector(str, col, lan);

        for (int i = 0; i < mMsgs.Length; i++)
        {
            temp = mMsgs[i];
            
            mMsgs[i] = item;
            item = temp;
        }
    }

	public void addMessage(string str)
    {
		// Colour comes from the type through messageColor.
		addMessage(str, MessageType.Normal);
	}
	
	public void addMessage(string str, MessageType t)
    {
		addMessage(str, messageColor(t));
	}

	/// <summary>
	/// Each string becomes its own sector in the same colour, placed side by side in one row.
	/// </summary>
	public void addMessage(string str1, string str2, Color col){
	
		Message temp;
        Message item = new Message();
        item.empty = false;    
		item.addStrSector(str1, col, lan);
		item.addStrSector(str2, col, lan);

        for (int i = 0; i < mMsgs.Length; i++)
        {
            temp = mMsgs[i];
            
            mMsgs[i] = item;
            item = temp;
        }
	}
	
	public void addMessage(string str1, string str2, string str3, Color col){
	
		Message temp;
        Message item = new Message();
        item.empty = false;    
		item.addStrSector(str1, col, lan);
		item.addStrSector(str2, col, lan);
		item.addStrSector(str3, col, lan);

        for (int i = 0; i < mMsgs.Length; i++)
        {
            temp = mMsgs[i];
            
            mMsgs[i] = item;
            item = temp;
        }
	}
	
	public void addMessage(string str1, string str2, string str3, string str4, Color col){
	
		Message temp;
        Message item = new Message();
        
		item.empty = false;    
		item.addStrSector(str1, col, lan);
		item.addStrSector(str2, col, lan);
		item.addStrSector(str3, col, lan);
		item.addStrSector(str4, col, lan);

        for (int i = 0; i < mMsgs.Length; i++)
        {
            temp = mMsgs[i];
            
            mMsgs[i] = item;
            item = temp;
        }
	}
	
	public void addMessage(string str1, string str2, string str3, string str4, string str5, Color col){
	
		Message temp;
        Message item = new Message();
        item.empty = false;    
		item.addStrSector(str1, col, lan);
		item.addStrSector(str2, col, lan);
		item.addStrSector(str3, col, lan);
		item.addStrSector(str4, col, lan);
		item.addStrSector(str5, col, lan);

        for (int i = 0; i < mMsgs.Length; i++)
        {
            temp = mMsgs[i];
            
            mMsgs[i] = item;
            item = temp;
        }
	}
	
	public void addMessage(string[] strs, Color col){
		// An empty array adds nothing, so no blank row pushes older ones out.
		if(strs.Length <= 0)
			return;
		
		Message temp;
        Message item = new Message();
        item.empty = false;    
		for(int i = 0; i < strs.Length; ++i)
			item.addStrSector(strs[i], col, lan);

        for (int i = 0; i < mMsgs.Length; i++)
        {
            temp = mMsgs[i];
            
            mMsgs[i] = item;
            item = temp;
        }
	}

	
	/// <summary>
	/// Parses parts separated by '|', each shaped "type:value[:colour]". Type 0 adds text, in the
	/// optional colour or else the given colour. Type 1 adds the texture lan.ctryFlag returns. Type
	/// 2, other numbers and parts without ':' add nothing. For example "0:Hi|1:abc" gives a text
	/// sector and then a flag sector. A row is inserted even when no part is valid.
	/// </summary>
	public void addFormatedStr(string str, Color color){
		if(str.Length <= 0)
			return;
		
		string[] strs = str.Split(new char[]{'|'});
		if(strs.Length <= 0)
			return;
		
		Message temp;
        Message item = new Message();
        item.empty = false;    

		for(int i = 0; i < strs.Length; ++i) {
			string[]  es = strs[i].Split(new char[]{':'});
			if(es.Length <= 1)
				continue;
			// int.Parse throws on a non-numeric type field, which abandons the whole message
			// before it is inserted.
			int type = int.Parse(es[0]);
			
			if(type < 0 || type > 2)
				continue;
			
			if(type == 0) {
				if(es[1].Length <= 0)
					continue;
				
				Color col = color;
				if(es.Length >= 3)
					col = Utility.strToColor(es[2]);
				
				item.addStrSector(es[1], col, lan);
			} else if(type == 1) {
				item.addTexSector(lan.ctryFlag(es[1]));
			} else if(type == 2) {
				
			}
		}
		
		for (int i = 0; i < mMsgs.Length; i++)
        {
            temp = mMsgs[i];            
            mMsgs[i] = item;
            item = temp;
        }
	}
	
	/// <summary>
	/// Same parsing as the overload above, except text without a colour field is white.
	/// </summary>
	public void addFormatedStr(string str){
		if(str.Length <= 0)
			return;
		
		string[] strs = str.Split(new char[]{'|'});
		if(strs.Length <= 0)
			return;
		
		Message temp;
        Message item = new Message();
        item.empty = false;    

		for(int i = 0; i < strs.Length; ++i) {
			string[]  es = strs[i].Split(new char[]{':'});
			if(es.Length <= 1)
				continue;
			int type = int.Parse(es[0]);
			
			if(type < 0 || type > 2)
				continue;
			
			if(type == 0) {
				if(es[1].Length <= 0)
					continue;
				Color col = Color.white;
				if(es.Length >= 3)
					col = Utility.strToColor(es[2]);
				
				item.addStrSector(es[1], col, lan);
			} else if(type == 1) {
				item.addTexSector(lan.ctryFlag(es[1]));
			} else if(type == 2) {
				
			}
		}
		
		for (int i = 0; i < mMsgs.Length; i++)
        {
            temp = mMsgs[i];            
            mMsgs[i] = item;
            item = temp;
        }
	}
	
	
	
	
}
