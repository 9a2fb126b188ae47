/*
 * Zooms the main camera while the static bUseTelescope flag is set. The field of view drops from
 * the value read at Start to 30, a full-screen overlay is drawn, and the camera's rotation copies
 * the main player's each physics step. Disabling the component clears the flag.
 */
using UnityEngine;

//瞄准镜
public class TelescopeViewport : MonoBehaviour {

	public static bool bUseTelescope=false;

	//最大视角值
	private float mMaxViewField;
	//最小视角值
	private float mMinViewField=30;

	void Start () {

		mMaxViewField=Camera.main.GetComponent<Camera>().fieldOfView;
	}

	void FixedUpdate () {

		if(bUseTelescope){

			Camera.main.transform.rotation=GameMaster.Instance.getMainPlayer().rotation;

		}

	}
	//设置人物显示
	void OnGUI ()
	{
		if(bUseTelescope){
			Texture2D tex_sight=Resources.Load("controllui/CameraCulling")as Texture2D;
			//可以开启瞄准视野
			ChangeViewPort.bChangeViewPort =true;
			
			Camera.main.GetComponent<Camera>().fieldOfView=mMinViewField;
			GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), tex_sight);
		}else{
			Camera.main.GetComponent<Camera>().fieldOfView=mMaxViewField;
		}
	}

	void OnDisable ()
	{
		bUseTelescope = false;
	}
}
