/*
 * A mine that pulses the blend colour of its second material while it is shown and owned by the
 * local player. When a player- or AI-layer collider enters its trigger, it reports the contact
 * through callback, which falls back to the game master's land-mine handler if none is set.
 * Visibility is held by the linked LodChecker.
 */
using UnityEngine;

[AddComponentMenu("TankLogic/LandMine")]
public class LandMine : MonoBehaviour
{
    public int id;
    public int tmpl;
    public int owner;
    public int layer;
    public bool isMine = false;
    public LodChecker lodChecker;
    public MeshRenderer meshRender;
    public Texture[] textures;
    public delegate void CollideCallback(Transform user, Transform box, int owner, int layer);
    public CollideCallback callback;
    protected Material[] mats;

    private void Start()
    {
        // Renderer.materials gives this renderer its own material instances, so the colour changes
        // in LateUpdate affect only this mine.
        mats = meshRender.materials;
        RaycastHit hit;
    }

    private void LateUpdate()
    {
        if (this.meshRender.enabled && isMine)
        {
            // Alpha and red both drop by deltaTime each frame, and both reset to 1 once alpha
            // reaches 0.3. Starting from 1, one pulse therefore lasts about 0.7 seconds. mats must
            // hold at least two entries.
            Color col = mats[1].GetColor("_BlendColor");
            col.a -= Time.deltaTime;
            col.r -= Time.deltaTime;
            if (col.a <= 0.3f)
            {
                col.r = 1.0f;
                col.a = 1.0f;
            }
            mats[1].SetColor("_BlendColor", col);
        }
    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.layer == (int)LAYER.PLAYER || col.gameObject.layer == (int)LAYER.AI)
        {
            // The owner passes over their own mine only in a single-player game; in other modes
            // the owner is treated like any other tank.
            if (col.transform.GetComponent<GameData>().playerID == this.owner && GameMaster.Instance.singleGame)
            {
                return;
            }
            if (callback == null)
            {
                // The handler is bound only on first contact, and only when nothing was assigned
                // before.
                callback += GameMaster.Instance.onLandMineUsed;
            }
            callback(col.transform, this.transform, owner, layer);
        }
    }

    public void setVisible(bool flag)
    {
        lodChecker.visible = flag;
    }

    public bool isVisible()
    {
        return lodChecker.visible;
    }
}
