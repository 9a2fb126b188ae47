/*
 * Keeps the most recent text messages in a fixed array of Message slots, newest first, each with
 * its text, type and display colour. update and onGUI have empty bodies.
 */
using UnityEngine;

public class MessageFrame : UIElement
{
    public class Message
    {
        public MessageType type = MessageType.Normal;
        public int teamid = 0;
        public string text = string.Empty;
        public bool empty = true;
        public Color color = Color.white;

        public Message()
        {

        }

        public void clear()
        {
            type = MessageType.Normal;
            text = string.Empty;
            empty = true;
            color = Color.white;
        }

    }

    protected Message[] mMsgs;
    public int maxLine = 5;
    /// <summary>
    /// The array is sized from maxLine when the object is built. It holds 5 slots by default, since
    /// field initializers run before the constructor body. Changing maxLine later does not resize
    /// it.
    /// </summary>
    public MessageFrame()
    {
        mMsgs = new Message[maxLine];
        for (int i = 0; i < mMsgs.Length; ++i)
        {
            mMsgs[i] = new Message();
        }
    }

    public void update()
    {
    }

    public void onGUI(GUISkin skin)
    {
    }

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
        }
        return Color.white;
    }

    public void addMessage(string str, MessageType t)
    {
        Message last;
        Message next = new Message();
        next.text = str;
        next.empty = false;
        next.color = messageColor(t);
        next.type = t;
        // Each new message goes into slot 0 and every older one shifts down one slot. With 5
        // slots, the message that was in slot 4 ends up in next and is dropped.
        for (int i = 0; i < mMsgs.Length; ++i)
        {
            last = mMsgs[i];
            mMsgs[i] = next;
            next = last;
        }

    }
    public void addMessage(string str)
    {
        addMessage(str, MessageType.Normal);
    }
    /// <summary>
    /// Same shift as above, but the colour is given directly and type keeps its default, Normal.
    /// </summary>
    public void addMessage(string str, Color col)
    {
        Message last;
        Message next = new Message();
        next.text = str;
        next.empty = false;
        next.color = col;
        for (int i = 0; i < mMsgs.Length; ++i)
        {
            last = mMsgs[i];
            mMsgs[i] = next;
            next = last;
        }
    }
}
