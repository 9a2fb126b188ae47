/*
 * Runs a pickup box that spins and fades while its renderers are seen. createAura fills the aura
 * with its type, duration and caster, and puts the prop template's icon on every mesh; with
 * autoDstry, a coroutine starts the dying fade after lifeTime seconds. When a collider on the
 * player or AI layer touches the box, it passes the aura to callback, which defaults to
 * GameMaster's onBonusBoxUsed. makeDying turns off the collider and sets the target alpha to 0,
 * and the box is destroyed when the fade reaches 0.
 */
using UnityEngine;
using System.Collections;


[AddComponentMenu("TankLogic/BonusBox")]
public class BonusBox : MonoBehaviour
{
	public int id;
	public GameAura.Type auraType;
	public int propTmpl;
	public bool biggerWhenDestroy = true;

    public delegate void AuraActiveCallBack(Transform user, Transform box, GameAura aura);

    public AuraActiveCallBack callback;

    public float lifeTime = 20;
	protected GameAura mAura = new GameAura();
	protected float tarAlpha = 1.0f;
	protected float curAlpha;
    protected bool mIsDying = false;
    /// <summary>
    /// rendererVisible raises this count and rendererInvisible lowers it; at zero or below, the box
    /// counts as unseen.
    /// </summary>
    protected int mRenderCounter = 0;
	// Use this for initialization
	void Start ()
	{
		foreach (Renderer ri in GetComponentsInChildren<Renderer>()) 
		{
			ri.gameObject.AddComponent<RenderEvent>();
		}
	}

	// Update is called once per frame
	void Update ()
	{
		// While the box is unseen, a dying box is destroyed at once, and alpha jumps straight to
		// its target instead of fading.
		if(mRenderCounter <= 0)
		{
			if(mIsDying)
            {
				Destroy(gameObject);
            }

			//  fade anim.
			
			curAlpha = tarAlpha;
			
			foreach (MeshRenderer mr in GetComponentsInChildren<MeshRenderer>()) {
				Color color = mr.material.GetColor ("_BlendColor");
				color.a = curAlpha;
				mr.material.SetColor ("_BlendColor", color);
			}

			return;
		}

		transform.RotateAround (Vector3.up, Time.deltaTime);
		// Alpha moves one unit per second toward the target, so a full fade from 1 to 0 takes one
		// second; with biggerWhenDestroy the scale also grows by 1.6 per second. curAlpha starts
		// at 0, so a box that is seen fades in over one second.
		if (curAlpha == tarAlpha)
			return;
		if (curAlpha > tarAlpha) {
			curAlpha -= Time.deltaTime;
			curAlpha = Mathf.Max (curAlpha, tarAlpha);
			if (biggerWhenDestroy) {
				transform.localScale += Vector3.one * Time.deltaTime * 1.6f;
			}
		} else if (curAlpha < tarAlpha) {
			curAlpha += Time.deltaTime;
			curAlpha = Mathf.Min (curAlpha, tarAlpha);
		}

		// The fade is clamped by Mathf.Max, so a fade-out lands on exactly 0 and destroys the box.
		if (curAlpha == 0.0f) {
			Destroy (gameObject);
		}
		foreach (MeshRenderer mr in GetComponentsInChildren<MeshRenderer>()) {
			Color color = mr.material.GetColor ("_BlendColor");
			color.a = curAlpha;
			mr.material.SetColor ("_BlendColor", color);
		}
	}
	
	void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.layer == (int)LAYER.PLAYER
			|| col.gameObject.layer == (int)LAYER.AI) {

             
             // The default handler is subscribed only when no handler is attached.
             if(callback == null)
             {
                 callback += GameMaster.Instance.onBonusBoxUsed ;
             }

             callback(col.transform, transform, mAura);
		}
	}


	public void createAura(bool autoDstry)
	{
        if (autoDstry)//  according to the bonus-box-type.autoDstry set whether to set lifetime
        {
            StartCoroutine(autoDestroy());
        }
	
		mAura.type = auraType;
		mAura.caster = transform;

	    PropData tData = DataMgr.prop(propTmpl);

					// Restore takes effect at once (remain 0), and each other listed type lasts
					// 20; types not listed leave remain unchanged.
					switch (auraType)
					{
					case GameAura.Type.Restore:
						mAura.remain = 0;
						break;
					case GameAura.Type.Powerful:
						mAura.remain = 20;
						break;
					case GameAura.Type.Invincible:
						mAura.remain = 20;
						break;
					case GameAura.Type.SpeedUp:
						mAura.remain = 20;
						break;
					case GameAura.Type.Shotx3:
						mAura.remain = 20;
						break;

                    case GameAura.Type.Stealth:
                        mAura.remain = 20;
                        break;
					}

		// The material alpha comes from curAlpha, which starts at 0, so the box stays transparent
		// until Update fades it in.
		foreach (MeshRenderer mr in GetComponentsInChildren<MeshRenderer>()) {
			Color color = mr.material.GetColor ("_BlendColor");
			color.a = curAlpha;
			mr.material.SetColor ("_BlendColor", color);
		    mr.material.SetTexture("_MainTex", tData.icon1);
		}


	}

	IEnumerator autoDestroy()
    {
		yield return new WaitForSeconds(lifeTime);
		
		// When the timer expires, the box fades out without growing.
		biggerWhenDestroy = false;
		makeDying ();
	}
	public void makeDying()
    {
		collider.enabled = false;
        mIsDying = true;
		tarAlpha = 0.0f;
	}

    #region observer

    private void rendererVisible(Transform trans)
    {
        mRenderCounter++;
    }

    private void rendererInvisible(Transform trans)
    {
        mRenderCounter--;
    }

    #endregion
}
