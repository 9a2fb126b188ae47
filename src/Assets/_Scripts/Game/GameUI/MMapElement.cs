/*
 * A minimap marker. It applies its texture at Start, then is tinted, shown or hidden by the
 * private methods setMMapColour and onShowTankBodyMmp, which can only be called through Unity's
 * messaging.
 */
using UnityEngine;

[AddComponentMenu("TankLogic/MMapElement")]
public class MMapElement : MonoBehaviour
{
    public Texture tex;
    public Color col;

	private void Start ()
    {
        renderer.material.SetTexture("_MainTex", tex);
	}

    private void setMMapColour(Color c)
    {
        this.col = c;
        // The tint is always drawn at 0.4 alpha, while col keeps the alpha passed in.
        c.a = 0.4f;
        renderer.material.SetColor("_BlendColor", c);
        renderer.enabled = true;

        if (col == Color.blue)
        {
            // Blue scales the marker by 1.5 on every call, so two calls give 2.25.
            transform.localScale *= 1.5f;
        }
        else if (col == Color.clear)
        {
            this.renderer.enabled = false;
        }
    }

    private void onShowTankBodyMmp(bool show)
    {
        // A clear colour keeps the marker hidden whatever show says.
        if (col == Color.clear)
        {
            this.renderer.enabled = false;
        }
        else
        {
            this.renderer.enabled = show;
        }
    }
}
