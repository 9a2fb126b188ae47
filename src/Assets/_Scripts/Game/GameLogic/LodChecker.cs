/*
 * Each frame it shows or hides this object's renderer by comparing its squared distance to the
 * main camera with a squared cutoff, unless visible is false, which keeps it hidden.
 */
using UnityEngine;

[AddComponentMenu("TankLogic/LodChecker")]
public class LodChecker : MonoBehaviour
{
    public float temp;
    public bool visible = true;
    public bool auto = true;
    public int level = 2;
    public float[] dises = new float[] { 10, 20, 30, 40, 50, 60, 70, 80, 90, 100, 120, 140, 160, 180, 200, 240, 260, 300 };
    public float distance = 99999;
    public static float factor = 1f;

	void Start ()
    {
        // distance is replaced here by dises[10], which is 120.
        distance = dises[10];
	}

	private void Update ()
    {
	    if (!visible)
        {
            renderer.enabled = false;
        }
        else
        {
            // The cutoff is distance times (1 + factor/2). With 120 and factor 1 it is 180, so the
            // renderer is shown within 180 units.
            float dis = distance + distance * factor * 0.5f;
            temp = Mathf.Pow(dis, 2);
            renderer.enabled = (transform.position - Camera.main.transform.position).sqrMagnitude <= Mathf.Pow(dis, 2);
        }
    }
}
