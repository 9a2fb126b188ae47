/*
 * While its renderer is enabled, turns the object each frame to face along the camera's backward
 * direction, or its forward when reversed is set. With horizontal set, that direction is
 * flattened.
 */
using UnityEngine;

[AddComponentMenu("TankLogic/Billboardable")]
public class Billboardable : MonoBehaviour
{
	public bool reversed;
	public bool horizontal = true;
	public bool scaleable = true;
	public float depth = 12.0f;
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (renderer && !renderer.enabled)
			return;
		
		Vector3 dir = Camera.main.transform.forward;
		if(horizontal)
			dir.y = 0.0f;
		if(!reversed)
			dir *= -1.0f;
		transform.forward = dir;

		// With scaleable off, the scale is the camera depth divided by depth, never below 1: at 24
		// units it is 2. The z scale is 0.
		if (!scaleable) 
		{
			Vector3 pos = Camera.main.WorldToScreenPoint(transform.position);			
			float scale = Mathf.Max(1.0f, pos.z / depth);
			transform.localScale = new Vector3(scale, scale, 0.0f);
		}
	}
}
