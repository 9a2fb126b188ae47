/*
 * Each frame casts a ray from the main camera through the main player's screen position. When the
 * ray hits a collider, it is drawn up to the hit point as a yellow debug line in the Scene view.
 */
using UnityEngine;

public class TransparentForTree : MonoBehaviour {
    private Transform nMainPlayer;
	// Use this for initialization
	void Start () {
        nMainPlayer = GameMaster.Instance.getMainPlayer();
	}
	
	// Update is called once per frame
	void Update () {

        Ray ray = Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(nMainPlayer.position));
        RaycastHit hitInfo;
        if (Physics.Raycast(ray, out hitInfo))
        {
            if (hitInfo.transform.gameObject.name == nMainPlayer.gameObject.name)
            {
                
            }
            Debug.DrawRay(ray.origin, ray.direction * Vector3.Distance(ray.origin, hitInfo.point), Color.yellow);
        }
	   
	}
}
