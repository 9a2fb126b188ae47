/*
 * Scrolls a wheel material's texture like TexAnimation, with the same camera-distance and
 * visibility skips. startWheel scales the move speed by speed, e.g. 4 times -0.5 gives an x rate
 * of -2 per second, while setWheelSpeed sets the rate directly.
 */
using UnityEngine;

[AddComponentMenu("TankLogic/WheelAnimation")]
public class WheelAnimation : MonoBehaviour 
{
	public int materialIndex = 0;
	public Vector2  uvAnimationRate;
	public float distance = 50.0f;
	public string textureName = "_MainTex";
	public float speed = -0.5f;
	private Vector2 uvOffset = Vector2.zero;

	void LateUpdate() 
	{
		// Comparing squared distances avoids a square root; with distance 50 the cutoff is 2500.
		if ((transform.position - Camera.main.transform.position).sqrMagnitude >
		    Mathf.Pow(distance, 2))
			return;
		
		if (!renderer.enabled)
			return;

		uvOffset += uvAnimationRate * Time.deltaTime;
		
        if (Mathf.Abs(uvOffset.x) >= 1)
            uvOffset.x = 0;
        
        if (Mathf.Abs(uvOffset.y) >= 1)
            uvOffset.y = 0;
		
		renderer.materials[materialIndex].SetTextureOffset(textureName, uvOffset);
	}

	void stopWheel()
	{
		uvAnimationRate.x = 0;
	}
	
	void startWheel(float moveSpd)
	{
		uvAnimationRate.x = moveSpd * speed;
	}
	
	void setWheelSpeed(float spd)
	{
		uvAnimationRate.x = spd;
	}
	
	void resetWheelTex()
	{
		 renderer.materials[materialIndex].SetTextureOffset(textureName, Vector2.zero);
	}

}
