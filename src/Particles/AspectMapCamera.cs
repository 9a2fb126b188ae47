/*
 * Once the main player is found, sets this camera's viewport each frame to a square in the
 * top-right of the screen, in the editor as well as in play.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AspectMapCamera : MonoBehaviour {


    public Texture2D dirTex;

 
	public Transform mainPlayer;
    public static Rect pixelRect;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
		if(null == mainPlayer)
		{
		 	mainPlayer = GameMaster.Instance.getMainPlayer();
			return;
		}

        // The side is 30% of screen height, so 324 pixels on a screen 1080 high. Camera pixelRect
        // counts y from the bottom, so this y puts the square at the top.
        pixelRect.width = Screen.height * 0.3f;
        pixelRect.height = pixelRect.width;
        pixelRect.x = Screen.width - pixelRect.width - 10 * DataMgr.uiSclX;

        pixelRect.y = Screen.height - pixelRect.height - 96 * DataMgr.uiSclY ;

        camera.aspect = 1.0f;
        camera.pixelRect = pixelRect;
	}


}
