/*
 * Draws one fixed button with the assigned GUISkin, in edit mode as well as in play.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TestSkin : MonoBehaviour {


    public GUISkin guiSkin;
	 

    void OnGUI()
    {
        GUI.Button(new Rect(10, 10, 100, 50), "Hello World", guiSkin.button);
    }
}
