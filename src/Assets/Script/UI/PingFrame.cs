/*
 * Shows a connection icon picked from server.ping: normalTex with no server, when offline or at
 * 2000 and up; red from 400; yellow from 100; green below 100. For example, a ping of 250 draws
 * yellowTex.
 */
using UnityEngine;

public class PingFrame : UIElement
{
    public Texture normalTex;
    public Texture greenTex;
    public Texture yellowTex;
    public Texture redTex;
    public GameServer server = null;

    public void onGUI(GUISkin skin)
    {
        if (!visible)
            return;
        if (server == null || (!server.online || server.ping >= 2000))
        {
            GUI.DrawTexture(rect, normalTex);
            return;
        }
        if (server.ping >= 400 && server.ping < 2000)
        {
            GUI.DrawTexture(rect, redTex);
            return;
        }
        if (server.ping >= 100 && server.ping < 400)
        {
            GUI.DrawTexture(rect, yellowTex);
            return;
        }
        if (server.ping < 100)
        {
            GUI.DrawTexture(rect, greenTex);
            return;
        }
    }
}
