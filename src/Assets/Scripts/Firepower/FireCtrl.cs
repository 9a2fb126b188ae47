/*
 * Runs one tank's gun: a pool of three reusable missiles, a fire cooldown, turret and barrel
 * aiming, and a short recoil animation. autoFire only checks the cooldown and the pool, starts the
 * cooldown and recoil, and passes the shot to GameMaster.onFire. Missiles are launched by fire,
 * which the simulateFire overloads call. The cooldown advances in Update: once mCDing is set,
 * mFireTimer counts up to fireCDTime and then clears it. setMissileType reconfigures the pooled
 * missiles, and fire may chain extra shots through InvokeRepeating of shootContinued.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("TankLogic/FireCtrl")]
public class FireCtrl : MonoBehaviour 
{
    public Missile missileObj;
    public float fireCDTime ;
    public float aimCostTime;
    private static ParticleEmitter bombEmitter;

    protected Transform mMainMissile;
    protected Transform mFirePoint2;
    protected Transform mTankBody;
    protected Transform mAimTransform;
    protected Transform mSpinTransform;
    protected Transform _gunmain;
	/// <summary>
	/// Pool filled in Start. Until then it is null, and missileAllBusy reports all missiles busy so
	/// no shot is attempted.
	/// </summary>
	protected Missile[] mMissiles;
    protected bool mFiring;
    /// <summary>
    /// True from a shot until fireCDTime has elapsed; autoFire and simulateFire() refuse to fire
    /// while it is set.
    /// </summary>
    protected bool mCDing;
    protected float mFireTimer;
    /// <summary>
    /// Starts high so the first nonzero adjustRoatation sends the aim rotation at once.
    /// </summary>
    protected float mRPCTimer = 1000;
    
    protected float mFireAngle;
    protected Missile.Type mMissileType = Missile.Type.Normal;
    private int shootCounter = 0;
    /// <summary>
    /// Missiles per fire call; any beyond the first follow at 0.3 s intervals.
    /// </summary>
    public int numOneShoot = 1;

    public float FireTimer
    {
        get
        {
            return mFireTimer;
        }
    }

    public float FireCdTime
    {
        get
        {
            return fireCDTime;
        }
    }

	void Start () 
    {
        mFiring = false;
        mCDing = false;
        mFireTimer = 0.0f;
        mFireAngle = 0.0f;
        
		// Transforms are looked up before the pool is built. Each missile is tagged with its index
		// and this tank as creator, with a 0.3 check radius and a 1 s lifetime.
		refreshTransform();
        mMissiles = new Missile[3];
		
		for (int i = 0;i < mMissiles.Length;++i)
		{
			mMissiles[i] = Instantiate(missileObj) as Missile;
			mMissiles[i].index = i;
			mMissiles[i].creater = transform;
			mMissiles[i].busy = false;
			mMissiles[i].name = transform.name + "_missile_"+i;
            mMissiles[i].checkRadius = 0.3f;
            mMissiles[i].maxLifeTime = 1.0f;
		}
	}
	
	
	// Update is called once per frame
    void Update()
    {
        // rotateAimTrans only advances the cooldown.
        rotateAimTrans();
    }

    public void setFireCDTime(float fireTime)
    {
        fireCDTime = fireTime;
    }

    public void setMissileType(Missile.Type t)
    {
        // Reapplying the current type is skipped.
        if (mMissileType == t)
        {
            return;
        }
        mMissileType = t;
        switch (t)
        {
            case Missile.Type.Normal:
                numOneShoot = 1;
                for (int i = 0; i < mMissiles.Length; i++)
                {
                    mMissiles[i].maxHitCount = 1;
                    mMissiles[i].useGravity = true;
                    mMissiles[i].maxLifeTime = 1.0f;
                }
                break;
            // Cross leaves numOneShoot unchanged. Its missiles can hit up to 100 times, fly
            // straight and last 2 s.
            case Missile.Type.Cross:
                for (int i = 0; i < mMissiles.Length; i++)
                {
                    mMissiles[i].maxHitCount = 100;
                    mMissiles[i].useGravity = false;
                    mMissiles[i].maxLifeTime = 2.0f;
                }
                break;
            case Missile.Type.Shoot3:
                // Shoot3 changes only the shot count; the missiles keep whatever settings the
                // previous type left.
                numOneShoot = 3;
                break;
        }
    }

    
    //have to refreshTransform when the player switch its body
    public void refreshTransform()
    {
        // FirePoint2 and Spin may be missing. Only the main fire point falls back, to the tank
        // root.
        _gunmain = transform.Find("body/Turret/GunMain");
        mMainMissile = transform.Find("body/Turret/GunMain/FirePoint");
        mFirePoint2 = transform.Find("body/Turret/GunMain/FirePoint2");
        mTankBody = transform.Find("body");
        mAimTransform = transform.Find("body/Turret");
        mSpinTransform = transform.Find("body/Turret/Spin");
        if (mMainMissile == null)
        {
            mMainMissile = transform;
        }
    }

    protected void rotateAimTrans()
    {
        if (!mCDing)
            return;
        // The frame that reaches fireCDTime clears the cooldown without adding time. With a 1 s
        // cooldown and 0.25 s frames, the timer reads 0.25, 0.5, 0.75, 1.0, and the fifth frame
        // ends the cooldown.
        if (mFireTimer >= fireCDTime)
        {
            mCDing = false;
            mFireTimer = 0;
            return;
        }
        mFireTimer += Time.deltaTime;
    }

    public bool missileAllBusy()
    {
        if (mMissiles == null)
        {
            return true;
        }
        // Busy as soon as no missile is free.
        foreach (Missile m in mMissiles)
        {
            if (!m.busy)
            {
                return false;
            }
        }
        return true;
    }

    IEnumerator PlayGunManEffect()
    {
        // Recoil: the barrel moves back 0.3 and the turret 0.2 along their forward axes, then both
        // return after 0.2 s.
        _gunmain.position -= _gunmain.forward * 0.3f;
        mAimTransform.position -= mAimTransform.forward * 0.2f;
        yield return new WaitForSeconds(0.2f);
        _gunmain.position += _gunmain.forward * 0.3f;
        mAimTransform.position += mAimTransform.forward * 0.2f;
    }

    public void autoFire(Vector3 tp)
    {
        // Fires nothing itself. It starts the cooldown and recoil and passes the target and turret
        // rotation to GameMaster.
        if (mCDing || !enabled || missileAllBusy())
        {
            return;
        }
        mCDing = true;
        mFireTimer = 0;
        StartCoroutine("PlayGunManEffect");
        GameMaster.Instance.onFire(tp, transform, mAimTransform.rotation);
    }

    //瞄准类
    public void changeAimDirection(Vector3 tp)
    {
        // Unparented, the turret's localRotation equals its world rotation. ai is world up
        // expressed in the turret's local axes.
        mAimTransform.parent = null;
        Vector3 ap = mAimTransform.position;
        Vector3 df = tp - ap;
        df.y = 0;
        df.Normalize();

        Vector3 af = mAimTransform.forward;
        af.y = 0;
        af.Normalize();
        af *= -1;
        Vector3 ai = mAimTransform.InverseTransformDirection(transform.TransformDirection(Vector3.up));
        // Vector3.Angle is unsigned (0 to 180), so the turn is first tried one way. The turret's
        // negated forward is the direction lined up with the target.
        float fAngle = Vector3.Angle(af, df);
        mAimTransform.localRotation = Quaternion.Euler(mAimTransform.localRotation.eulerAngles + ai * fAngle);
        af = mAimTransform.forward;
        af.y = 0;
        af.Normalize();
        af *= -1;
        // If the first turn was the wrong way, it undoes it and turns the same amount the other
        // way. For a target 40° to the other side, +40 leaves 80° off, so -80 is applied, netting
        // -40.
        if (Vector3.Angle(af, df) > 5.0f)
        {
            mAimTransform.localRotation = Quaternion.Euler(mAimTransform.localRotation.eulerAngles - 2* ai * fAngle);
        }
        // Reattached to the body so it follows the tank again.
        mAimTransform.parent = mTankBody;
    }

    public Missile getFreeMissile()
    {
        foreach (Missile m in mMissiles)
        {
            // Returns the lowest-index free missile, or null when all are busy.
            if (!m.busy)
            {
                return m;
            }
        }
        return null;
    }

    public void fire()
    {
        if (missileAllBusy())
        {
            return;
        }
        GameData.PositionEfx pe = new GameData.PositionEfx();
        // A small forward impulse on the body plus a muzzle effect at the main fire point.
        pe.impulse = transform.forward * 0.4f;
        pe.target = transform.FindChild("body");
        GetComponent<GameData>().playFireEffect(mMainMissile.position);
        GetComponent<GameData>().playPositionEfx(pe);

        Missile m = getFreeMissile();
        // Missiles use the firing tank's layer plus 2.
        m.gameObject.layer = gameObject.layer + 2;
        m.isMine = GameMaster.Instance.needNetWork(transform);
        m.damage = GetComponent<GameData>().template.damage;
        if (mFirePoint2 == null)
        {
            Debug.Log("mFirePoint2 == null ====================");
            mFirePoint2 = mMainMissile;
        }
        // Launched from FirePoint2, or from the main fire point if it is missing, with velocity
        // 400 along the main point's forward.
        m.shoot(mFirePoint2.position, mMainMissile.forward * 400);

        // Counts the extra shots still due. With numOneShoot 3, two more follow at 0.3 s and 0.6
        // s.
        shootCounter = numOneShoot - 1;
        if (shootCounter > 0)
        {
            InvokeRepeating("shootContinued", 0.3f, 0.3f);
        }
        else
            shootCounter = 0;
	}

    public void shootContinued()
    {
        // If the pool is empty on a tick, that tick is skipped without counting down, so the chain
        // waits for a missile to free up.
        if (missileAllBusy())
        {
            return;
        }
        GetComponent<GameData>().playFireEffect(mMainMissile.position);
        Missile m = getFreeMissile();
        m.gameObject.layer = gameObject.layer + 2;
        m.isMine = GameMaster.Instance.needNetWork(transform);
        m.damage = GetComponent<GameData>().template.damage;
        // Follow-up shots leave from the main fire point and skip the body impulse.
        m.shoot(mMainMissile.position, mMainMissile.forward * 400);

        shootCounter--;
        if (shootCounter <= 0)
        {
            shootCounter = 0;
            CancelInvoke("shootContinued");
        }
    }

    public void explode(int index)
    {
        // Out-of-range indices are ignored.
        if (index < 0 || index>=mMissiles.Length)
        {
            return;
        }
        mMissiles[index].explode();
    }
    
    public void simulateFire()
    {
        // Same gate as autoFire, but the missile is launched locally.
        if (mCDing || !enabled || missileAllBusy())
        {
            return;
        }
        mCDing = true;
        mFireTimer = 0;
        fire();
    }
    public void simulateFire(Quaternion rot)
    {
        if (missileAllBusy())
        {
            return;
        }
        // Fires even during cooldown; it only starts the cooldown when none is running, so an
        // ongoing one is not restarted.
        if (!mCDing)
        {
            mCDing = true;
            mFireTimer = 0;
        }
        // The given rotation is applied only to tanks without a Spin transform.
        if (mSpinTransform == null)
        {
            mAimTransform.rotation = rot;
        }
        fire();
    }
    public void simulateFire2(Vector3 tp)
    {
        if (missileAllBusy())
        {
            return;
        }
        // Works out the turn exactly as changeAimDirection does but launches nothing. It stores
        // the signed angle in mFireAngle, sets mFiring and mFireTimer, then restores the original
        // rotation.
        mAimTransform.parent = null;
        Vector3 ap = mAimTransform.position;
        Vector3 df = tp - ap;
        df.y = 0;
        df.Normalize();

        Vector3 af = mAimTransform.forward;
        af.y = 0;
        af.Normalize();
        af *= -1;
        Vector3 ai = mAimTransform.InverseTransformDirection(transform.TransformDirection(Vector3.up));
        float fAngle = Vector3.Angle(af, df);
        Vector3 tmpaimlocalRotation = mAimTransform.localRotation.eulerAngles;
        mAimTransform.localRotation = Quaternion.Euler(mAimTransform.localRotation.eulerAngles + ai * fAngle);
        af = mAimTransform.forward;
        af.y = 0;
        af.Normalize();
        af *= -1;
        mFireAngle = fAngle;
        mFiring = true;
        mFireTimer = 0.0f;
        if (Vector3.Angle(af, df) > 5.0f)
        {
            // A negative mFireAngle means the first trial turn went the wrong way.
            mFireAngle *= -1;
        }
        mAimTransform.localRotation = Quaternion.Euler(tmpaimlocalRotation);
        mAimTransform.parent = mTankBody;
    }

    public bool cding()
    {
        return mCDing;
    }

    public void resetCD()
    {
        // Clears the firing and cooldown state and restores Normal missile settings.
        mFiring = false;
        mCDing = false;
        mFireTimer = 0f;
        setMissileType(Missile.Type.Normal);
    }

    public void setAimRotation(Quaternion r)
    {
        mAimTransform.rotation = r;
    }

    public void adjustRoatation(float offsetX, float offsetY)
    {
        // Zero offsets are ignored, which also keeps the RPC timer from advancing.
        if (Mathf.Abs(offsetX) <= 0 && Mathf.Abs(offsetY) <= 0)
        {
            return;
        }
        if (TurrentRotate.bUseRotateY)
        {
            // Pitches the barrel by offsetY × 0.001 around local left.
            _gunmain.RotateAroundLocal(Vector3.left, offsetY * 0.001f);
            // localEulerAngles.x lies in 0 to 360. After a turn, values from 5.6 up to 300 snap to
            // 5.6, and values from 300 up to 351 snap to 351, so pitch stays in 351 to 360 or 0 to
            // 5.6.
            if (_gunmain.localEulerAngles.x > 5.6f)
            {
                if (_gunmain.localEulerAngles.x < 300.0f)
                {
                    _gunmain.localEulerAngles = new Vector3(5.6f, 0.0f, 0.0f);
                }
            }
            if (_gunmain.localEulerAngles.x < 351.0f && _gunmain.localEulerAngles.x > 60.0f)
            {
                _gunmain.localEulerAngles = new Vector3(351f, 0.0f, 0.0f);
            }
        }

        if (TurrentRotate.bUseRotateX && mSpinTransform == null)
        {
            // Yaw turns the turret itself, only when X rotation is allowed and there is no Spin
            // transform.
            mAimTransform.RotateAroundLocal(Vector3.up, offsetX * 0.002f);
        }
        // The timer only grows on calls that have input and don't send, so the rotation is sent
        // about every 0.1 s of continuous input.
        if (mRPCTimer >= 0.1f)
        {
            mRPCTimer = 0;
            GameMaster.Instance.rpcAimRotation(transform, mAimTransform.rotation);
        }
        else
        {
            mRPCTimer += Time.deltaTime;
        }
    }

    public void adjustRoatation(Vector3 s, Vector3 e)
    {
        // Offset is end minus start. A drag from (100, 200) to (130, 190) gives x 30 and y -10.
        float x = e.x - s.x;
        float y = e.y - s.y;

        adjustRoatation(x, y);
    }
}
