/*
 * A pooled projectile. shoot activates it with a start position and velocity, and Update then
 * moves it each frame under optional gravity, linecasting each step to find hits. explode returns
 * it to a hidden, inactive, zero-velocity state. Hits are reported to the game master through
 * onMissileBoom, which also runs when the lifetime runs out. busy shows whether the instance is in
 * flight, and mHitObjs keeps one flight from counting the same transform twice.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("TankLogic/Missile")]
public class Missile : MonoBehaviour
{
    public enum Type { Normal, Cross, Shoot3 };

    public bool busy;
    public int index;
    public float damage = 30;
    public bool useGravity = true;
    public float gravity = 20;
    public int maxHitCount = 1;

    public bool isMine = false;
    public Transform creater;           // NOTE:是自己发射的就是自己,对于敌方的,则是敌方的Robot
    public float checkRadius = 1.0f;
    public float maxLifeTime = 1.0f;

    protected float mLifeTime;
    protected Vector3 mImpulse = Vector3.zero;
    /// <summary>
    /// The linecast tests every layer except 10, 11 and 12.
    /// </summary>
    protected int mCastMask = ~((1 << 10) | (1 << 11) | (1 << 12));
    protected List<Transform> mHitObjs = new List<Transform>();

    private void Awake()
    {
        // A newly created missile is reset and hidden at once, so it does nothing until shoot is
        // called.
        explode();
    }

    private void Update()
    {
        updateImpulse();
        // The missile has already moved before this check. Once mLifeTime reaches maxLifeTime it
        // explodes and reports, even with no hit.
        if (mLifeTime >= maxLifeTime)
        {
            onCollision();
        }
        else
        {
            mLifeTime += Time.deltaTime;
        }
    }

    private void onCollision()
    {
        explode();
        GameMaster.Instance.onMissileBoom(this);
    }

    private void onCollision(RaycastHit hit)
    {
        // If no transform was hit, a multi-hit missile only reports, while a single-hit missile
        // also explodes.
        if (hit.transform == null)
        {
            Debug.Log("onCollision   NULL " + hit.point);
            if (maxHitCount > 1)
            {
                GameMaster.Instance.onMissileBoom(this);
            }
            else
            {
                onCollision();
            }
        }
        else if (!mHitObjs.Contains(hit.transform))
        {
            mHitObjs.Add(hit.transform);
            StartCoroutine(PlayExplodeEffect(hit));
            // The flight ends at the hit point after maxHitCount distinct targets, or at once on
            // anything not on the player or AI layers. For example, with maxHitCount 3 it passes
            // through two tanks and stops at the third, or stops at the first wall.
            if (mHitObjs.Count >= maxHitCount || (hit.transform.gameObject.layer != (int)LAYER.PLAYER && hit.transform.gameObject.layer != (int)LAYER.AI))
            {
                transform.position = hit.point;
                explode();
            }

            // Every new target is reported, including those the missile passes through.
            GameMaster.Instance.onMissileBoom(this);
        }
    }

	// 子弹命中的时候导弹特效
    public IEnumerator PlayExplodeEffect(RaycastHit hit)
    {
        StaticPrefabs prefabsScript = Camera.main.GetComponent<StaticPrefabs>();
        Transform exp = null;
        GameData gd = hit.transform.gameObject.GetComponent<GameData>();
        float dameage = GameServer.i.myPlyData.tmpl.damage;
        // explode5 is chosen only for an enemy with GameData whose health is less than this
        // missile's damage minus its armor. For example, damage 30, armor 5 and health 20 gives 25
        // > 20, so explode5. Every other hit uses explode2.
        if (null != gd && GameMaster.Instance.checkPlayerTeam(hit.transform) == PlayerTeam.Enemy && damage - gd.template.armor > gd.template.health)
        {
            exp = prefabsScript.explode5;
        }
        else
        {
            exp = prefabsScript.explode2;
        }
        Instantiate(exp, hit.point, hit.transform.rotation);

        yield return new WaitForSeconds(2);
    }

	// 子弹敲击的效果（不仅仅限于坦克）
    private void onHitEffect(RaycastHit hit)
    {
        GameData gameData = hit.transform.GetComponent<GameData>();
        if (gameData != null && creater != null)
        {
            // The push direction is the horizontal line from the shooter to the hit object's
            // position, with y flattened before normalizing.
            Vector3 dir = hit.transform.position - creater.position;
            dir.y = 0;
            gameData.playImpulseEfx(dir.normalized, hit.point);
        }
        else if (hit.transform.gameObject.layer == 0 && creater == GameMaster.Instance.getMainPlayer())
        {
        }
    }

	// 每帧更新（＋重力到子弹上）
    private void updateImpulse()
    {
        // A zero impulse means the missile has not been launched since its last explode.
        if (this.mImpulse != Vector3.zero)
        {
            Vector3 offset = Vector3.zero;
            if (useGravity)
            {
                // Gravity lowers the vertical velocity by gravity × deltaTime each frame. offset
                // is the straight segment travelled this frame and checked by the linecast.
                mImpulse.y -= gravity * Time.deltaTime;
            }
            offset = mImpulse * Time.deltaTime;
            RaycastHit hit;

			// 根据当前位置+速度－＞获得下一个位置
            if (Physics.Linecast(transform.position, transform.position + offset, out hit, this.mCastMask))
            {
                this.onCollision(hit);
                this.onHitEffect(hit);
            }
            this.transform.position += offset;
        }
    }

    /// <summary>
    /// 爆炸
    /// </summary>
    public void explode()
    {
        this.mLifeTime = 0;
        this.mImpulse = Vector3.zero;
        this.busy = false;
        // Deactivating, hiding every child renderer and stopping emitters lets the pool reuse the
        // object. mHitObjs is cleared so the next flight starts with no targets.
        this.gameObject.active = false;
        this.transform.forward = Vector3.forward;
        this.mHitObjs.Clear();
        MeshRenderer[] meshRenders = GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer meshRend in meshRenders)
        {
            meshRend.enabled = false;
        }
        ParticleRenderer[] particleRenders = GetComponentsInChildren<ParticleRenderer>();
        foreach (ParticleRenderer particleRend in particleRenders)
        {
            particleRend.enabled = false;
        }
        ParticleEmitter[] particleEmitters = GetComponentsInChildren<ParticleEmitter>();
        foreach (ParticleEmitter particleEmitter in particleEmitters)
        {
            particleEmitter.emit = false;
        }
    }

    /// <summary>
    /// 射击
    /// </summary>
    /// <param name="pos"> 子弹发射位置 </param>
    /// <param name="dir"> 方向 </param>
    public void shoot(Vector3 pos, Vector3 dir)
    {
        this.mLifeTime = 0;
        // dir is used as the velocity, so its length sets the speed in units per second. Only the
        // facing uses the normalized form.
        this.mImpulse = dir;
        this.busy = true;
        this.gameObject.active = true;
        this.transform.position = pos;
        this.transform.forward = dir.normalized;
        this.mHitObjs.Clear();
        MeshRenderer[] meshRenders = GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer meshRend in meshRenders)
        {
            meshRend.enabled = true;
        }
        ParticleRenderer[] particleRenders = GetComponentsInChildren<ParticleRenderer>();
        foreach (ParticleRenderer particleRend in particleRenders)
        {
            particleRend.enabled = true;
        }
        ParticleEmitter[] particleEmitters = GetComponentsInChildren<ParticleEmitter>();
        foreach (ParticleEmitter particleEmitter in particleEmitters)
        {
            particleEmitter.emit = true;
        }
    }
}
