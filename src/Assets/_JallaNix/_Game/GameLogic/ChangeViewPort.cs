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
}
