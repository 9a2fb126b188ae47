/*
 * Scrolls a material's texture offset to animate tank tracks and other surfaces. TankTrack's rate
 * starts at zero and is changed only through startWheel, setWheelSpeed and stopWheel, all acting
 * on the x axis. TexAnimation uses a rate set in the inspector and skips objects farther than
 * distance from the main camera.
 */
using UnityEngine;

[AddComponentMenu("TankLogic/TankTrack")]
public class TankTrack : MonoBehaviour 
{
	public int materialIndex = 0;
	public string textureName = "_MainTex";
	private Vector2 uvOffset = Vector2.zero;
	private Vector2 uvAnimationRate = new Vector2(0, 0);

	void LateUpdate() 
	{
		
		// Rates whose squared length is at or under 0.001 count as stopped, and hidden renderers
		// are skipped.
		if (!renderer.enabled || uvAnimationRate.sqrMagnitude <= 0.001f)
			return;

		uvOffset += uvAnimationRate * Time.deltaTime;

        // Each axis wraps back to 0 once its offset reaches 1 in either direction.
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
		uvAnimationRate.x = moveSpd * -0.5f;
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

public class TexAnimation : MonoBehaviour 
{
	public int materialIndex = 0;
	public Vector2 uvAnimationRate;
	public float distance = 50.0f;
	public string textureName = "_MainTex";
	private Vector2 uvOffset = Vector2.zero;

	void LateUpdate() 
	{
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
}
