using UnityEngine;

//the garage camera: looks at the tank show from a distance and two angles
public class GarageCamCtrl : MonoBehaviour
{
	public Transform target;
	public float distance = 8f;
	public int angleX = 20;
	public int angleY = 0;

	protected float mDistance;
	protected int mAngleX;

	void Awake()
	{
		mDistance = distance;
		mAngleX = angleX;
	}

	public void ResetDisAndAngleX()
	{
		distance = mDistance;
		angleX = mAngleX;
	}

	public void SetValiable(float dis, int ax, int ay)
	{
		distance = dis;
		angleX = ax;
		angleY = ay;
	}

	void LateUpdate()
	{
		Vector3 center = target ? target.position : Vector3.zero;
		transform.position = center + Quaternion.Euler(angleX, angleY, 0) * new Vector3(0, 0, -distance);
		transform.LookAt(center);
	}
}
