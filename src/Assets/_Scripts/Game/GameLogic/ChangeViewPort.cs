using UnityEngine;

//the main camera's view: the telescope and the turret view
public class ChangeViewPort : MonoBehaviour
{
	public static bool bChangeViewPort = false;
	public static bool bUseTurretViewPort = false;

	public static void ResetViewport()
	{
		bChangeViewPort = false;
		bUseTurretViewPort = false;
	}

	//behind and above the watched tank, or at its gun in the turret view and the telescope (TelescopeViewport turns it)
	void LateUpdate()
	{
		Transform t = GameMaster.Instance ? GameMaster.Instance.getWatchedPlayer() : null;
		// before GameMaster exists or with no watched tank, the camera stays where it is.
		if (t == null)
			return;
		Transform gun = t.Find("body/Turret/GunMain");
		if (bUseTurretViewPort && gun != null)
		{
			transform.position = gun.position;
			// in the telescope only the position follows the gun and the rotation is left to
			// TelescopeViewport.
			if (!TelescopeViewport.bUseTelescope)
				transform.rotation = gun.rotation;
			return;
		}
		// 16 units behind the tank and 12 above, then aimed at its pivot.
		transform.position = t.position - t.forward * 16f + Vector3.up * 12f;
		transform.LookAt(t.position);
	}
}
