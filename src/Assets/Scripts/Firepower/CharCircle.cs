using UnityEngine;

//this class draw a circle on every tank to indicate a tank is ours or enemy.
[AddComponentMenu("TankLogic/CharCircle")]
public class CharCircle : MonoBehaviour 
{
    public Color col ;
    public float distance = 90;
    public Vector3 range = Vector3.up*0.5f;
    protected Vector3 mDis = Vector3.zero;
    protected float factor = 1.0f;
	// Use this for initialization
	void Start () 
    {
	}
	
	// Update is called once per frame
    void LateUpdate()
    {
        // The blend colour's alpha falls by 1 per second and wraps back to 1, giving a one-second
        // blink.
        if (renderer.enabled&& gameObject.layer != 16)
        {
            Color temp = renderer.material.GetColor("_BlendColor");
            temp.a -= Time.deltaTime;
            if (temp.a <= 0)
            {
                temp.a = 1;
            }
            renderer.material.SetColor("_BlendColor", temp);
        }
    }

    void setMMapColour(Color c)
    {
        // A clear colour shows the circle in red. Any other colour hides it. Both branches need a
        // LodChecker on the object.
        if (c == Color.clear)
        {
            renderer.material.SetColor("_BlendColor", Color.red);
            renderer.enabled = true;
            ((LodChecker)GetComponent<LodChecker>()).enabled = false;
        }
        else
        {
            renderer.enabled = false;
            ((LodChecker)GetComponent<LodChecker>()).enabled = false;
        }
    }
}
