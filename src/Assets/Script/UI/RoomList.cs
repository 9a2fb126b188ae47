/*
 * Lobby panel with Quick Join, Back and room-refresh buttons, plus a vertical list of numbered
 * room buttons. The three top buttons raise onBtnClicked with fixed names. Clicking a room only
 * stores its 1-based number in selectedRoom for the owner to read. setLayout must run before
 * onGUI, because every rect is computed there.
 */
using UnityEngine;

public class RoomList : UIElement {

    public delegate void OnBtnClicked(string btnName);
    public event OnBtnClicked onBtnClicked;

    public string userName;
    public int playerNum = 0;
    public int roomNum = 0;
    public int selectedRoom = 0;

    protected Rect nameRect;
    protected Rect inputNameRect;
    protected Rect passRect;
    protected Rect inputPassRect;
    protected Rect submitRect;
    protected Rect btnGoRect;
    protected Rect btnBackRect;
    protected Rect btnRoomsRect;
    protected Rect room1Rect;

    protected string mAutoName;
    protected string mPassword;
	public string password = string.Empty;

    /// <summary>
    /// The default user name is the operating system account name.
    /// </summary>
    public RoomList()
    {
        mAutoName = System.Environment.UserName;
        userName = mAutoName;
    }

    /// <summary>
    /// Rects are chained left to right from nameRect. btnGoRect sits below btnBackRect, and the
    /// room list starts 60 pixels below nameRect.
    /// </summary>
    public override void setLayout(float x,float y,float w,float h,GUIAlign a)
    {
        base.setLayout(x, y, w, h,a);
        nameRect = rector(10, 30, rect.width * 0.12f, rect.height * 0.1f, GUIAlign.LeftTop, this);
        inputNameRect = rector(0, 0, rect.width * 0.2f, rect.height * 0.1f, nameRect, GUIAlign.Left, GUIAlign.Right);
        passRect = rector(10, 0, rect.width * 0.18f, rect.height * 0.1f, inputNameRect, GUIAlign.Left, GUIAlign.Right);
        inputPassRect = rector(0, 0, rect.width * 0.2f, rect.height * 0.1f, passRect, GUIAlign.Left, GUIAlign.Right);
        submitRect = rector(10, 0, rect.width * 0.12f, rect.height * 0.1f, inputPassRect, GUIAlign.Left, GUIAlign.Right);
        btnBackRect = rector(10, 0, rect.width * 0.12f, rect.height * 0.1f, submitRect, GUIAlign.Left, GUIAlign.Right);
        btnGoRect = rector(0, 10, rect.width * 0.12f, rect.height * 0.1f, btnBackRect, GUIAlign.Top, GUIAlign.Bottom);
        btnRoomsRect = rector(0, 60, rect.width * 0.7f, rect.height * 0.1f, nameRect, GUIAlign.LeftTop, GUIAlign.LeftBottom);
        room1Rect = btnRoomsRect;
    }

    public void onGUI(GUISkin skin)
    {
        if (!visible)
        {
            return;
        }

        if (GUI.Button(btnGoRect, "Quick Join"))
        {
            if (onBtnClicked != null)
            { 
                onBtnClicked("ProfileFrame_GO");
            }
        }

        if (GUI.Button(btnBackRect, "Back"))
        {
            if (onBtnClicked != null)
            { 
                onBtnClicked("ProfileFrame_Back");
            }
        }

        // The label shows the current roomNum and playerNum in brackets.
        if (GUI.Button(btnRoomsRect, "Refresh Room List" + " [" + roomNum + "]" + "[" + playerNum + "]"))
        {
            if (onBtnClicked != null)
            {
                onBtnClicked("ProfileFrame_JoinRoom");
            }
        }

        drawRoomList(skin);
    }

    public void drawRoomList(GUISkin skin)
    {
        // Restarting from btnRoomsRect on every call keeps the buttons from drifting down frame
        // after frame.
        room1Rect = btnRoomsRect;

        for (int i = 0; i < roomNum; ++i)
        {
            // Each button is one height plus 10 below the last. With height 40, room 1 is 50
            // pixels and room 2 is 100 pixels below the refresh button.
            room1Rect.y += room1Rect.height + 10;
            if (GUI.Button(room1Rect, "Room No." + (i + 1).ToString()))
            {
                selectedRoom = i + 1;
            }
        }
    }
}
