/*
 * Runs one tank's death-and-respawn cycle and, for tanks not under player control, a timed AI that
 * wanders between road points or chases and shoots at visible tanks. Update always advances the
 * death timer first. Then, only for a live AI tank, it makes one decision every aiInterval
 * seconds: randomAction when aiLevel is 1, lv2AI otherwise. Death moves mDead from 0 (alive) to 1
 * (wreck, after onDead), then 2 (ghost, after deadBodyTime), and finally back to 0 via respawn,
 * which hands over to GameMaster; onRespawn re-enables the components. Movement goes through
 * MoveSimulator or, in network games, a position packet; shots go through FireCtrl.autoFire.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("TankLogic/BotAI")]
public class BotAI : MonoBehaviour
{
    /// <summary>
    /// lv2AI ignores tanks beyond this distance; it compares squared lengths, so 100 is checked as
    /// 10000.
    /// </summary>
    protected float sightRange = 100f;
    /// <summary>
    /// Seconds between AI decisions, so about three decisions a second whatever the frame rate.
    /// </summary>
    protected float aiInterval = 0.333f;
    public Material smashMaterial;
    /// <summary>
    /// Seconds after onDead before the wreck becomes a ghost.
    /// </summary>
    public float deadBodyTime = 4f;
    /// <summary>
    /// Counted on the same mDeathTimer, which is not reset at the ghost stage, so respawn comes 20
    /// s after death in total. Start overwrites any inspector value with 20.
    /// </summary>
    public float respawnTime = 20f;
    /// <summary>
    /// 1 selects randomAction and any other value selects lv2AI; OnCollisionEnter does nothing at 0
    /// or below.
    /// </summary>
    public int aiLevel = 0;
    public int playerID = 0;
    /// <summary>
    /// When set, Update and OnCollisionEnter skip all AI, but death timing still runs.
    /// </summary>
    public bool isPlayerCtrled = false;
    public  bool isMainPlayer = false;
    /// <summary>
    /// Makes randomTestAction move locally instead of sending a packet, and makes sendMoveStart
    /// return without sending.
    /// </summary>
    public bool isSingleGame = false;

    public bool isNetTester = false;
    public int testerIndex = 0;
    public  MoveCtrl moveCtrl  = null;
    public MoveSimulator moveSimulator;
    public FireCtrl fireCtrl;
    public GameData gameData;
    
    /// <summary>
    /// Shared by all instances: only when it is 2 does lv2AI also consider tanks on its own layer.
    /// </summary>
    public static int winMode = 0;
    /// <summary>
    /// Shared player table read by lv2AI; it must be assigned before an AI tank runs lv2AI, since
    /// its Count is read without a null check.
    /// </summary>
    public static Dictionary<int, GameMaster.Player> players;
    public static Transform mainPlayer = null;
    /// <summary>
    /// mAITimer collects frame time until aiInterval is reached; mDeathTimer measures time since
    /// onDead.
    /// </summary>
    protected float mAITimer, mDeathTimer;
    /// <summary>
    /// Vector3.zero doubles as the "no destination" marker, so a new road point is picked whenever
    /// it is zero.
    /// </summary>
    protected Vector3 mTargetPosition = Vector3.zero;
    protected Transform mTargetPlayer;
    protected Transform mLastKiller;
    /// <summary>
    /// 0 alive, 1 wreck, 2 ghost.
    /// </summary>
    protected int mDead;
    protected bool mPaused = false;

    public Transform smash_prefab;
    public Transform smoke_prefab;
    public Transform temp_smash;
    public Transform temp_smoke;

    /// <summary>
    /// Alpha of the wreck effect during fadeOutTempSmash, stepped from 1 down to 0.
    /// </summary>
    public float curFadeOutTempSmashAlpha = 1.0f;

    


    
	void Start ()
	{
        mTargetPosition = Vector3.zero;
        // Forces the respawn delay to 20 s regardless of the serialized value.
        respawnTime = 20f;
	}


	void Update () 
    {
        // Pausing stops both the death timers and the AI.
        if (mPaused)
        {
            return;
        }
        // Runs before the control check, so player tanks also go through wreck, ghost and respawn.
        updateDeath();
        if (mDead != 0 || isPlayerCtrled)
        {
            return;
        }
	
        // The frame that reaches the interval only adds time; the next frame acts and resets to 0.
        // With 0.1 s frames the timer reads 0.1, 0.2, 0.3, 0.4 (past 0.333), and the fifth frame
        // decides.
        if (mAITimer < aiInterval)
        {
            mAITimer += Time.deltaTime;
            return;
        }
        mAITimer = 0f;
        if (aiLevel == 1)
        {
            randomAction();
        }
        else
        {
            lv2AI();
        }
	}

    public void onPaused(bool b)
    {
        mPaused = b;
        // Components are only toggled for a live tank, so unpausing a dead tank leaves its firing
        // and movement off.
        if (mDead == 0)
        {
            fireCtrl.enabled = !b;
            gameData.enabled = !b;
            moveSimulator.enabled = !b;
            if (isMainPlayer)
            {
                moveCtrl.enabled = !b;
            }
        }
    }

    public void onDead(Transform killer)
    {
        // Enters the wreck state and restarts the death timer. The killer is stored so beGhost can
        // report it to GameMaster.
        mDead = 1;
        turretLost();
        hideBloodViewport();
        StartCoroutine(PlayDeadEffect());
        mDeathTimer = 0f;
        mLastKiller = killer;
        gameData.onPlayerDead();
        fireCtrl.resetCD();
        fireCtrl.enabled = false;
        moveSimulator.enabled = false;
        fireCtrl.enabled = false;
        if (this.isMainPlayer)
        {
            moveCtrl.onPlayerDead();
            TurrentRotate.bUseRotateX = false;
        }
        // Random.Range with ints returns 0 to 99, so values 89 to 99 pass: an 11 in 100 chance.
        if (Random.Range(0, 100) > 88)
        {
            useLandMine();
        }
    }


    public void turretLost()
    {
        // The main player's turret stays attached.
        if (transform == GameMaster.Instance.getMainPlayer())
        {
            return;
        }
        Transform turret = transform.Find("body/Turret");
        // A Rigidbody and BoxCollider let physics throw the turret off: an upward impulse of 0 to
        // 5 plus a sideways one of -1 to 1.
        turret.gameObject.AddComponent<Rigidbody>();
        turret.gameObject.AddComponent<BoxCollider>();
        turret.rigidbody.AddForce(Vector3.up*Random.Range(0f,5f)+Vector3.right*Random.Range(-1f,1f), ForceMode.Impulse);
    }

    public void hideBloodViewport()
    {
        if (transform == GameMaster.Instance.getMainPlayer())
        {
            ChangeViewPort.ResetViewport(); 
        }
    }

    IEnumerator PlayDeadEffect()
    {
        SetTankBlack();
        yield return new WaitForSeconds(0.5f);
    }

    public void ShowSmoke()
    {
        temp_smoke = Instantiate(smoke_prefab, transform.position + Vector3.up, transform.rotation) as Transform;
    }

    public void SetTankBlack()
    {
        // Shield, shadow and name meshes keep their look. Each material from mesh.materials is
        // this renderer's own instance, so only this tank is tinted.
        foreach (MeshRenderer mesh in transform.GetComponentsInChildren<MeshRenderer>())
        {
            if (mesh.gameObject.name == "shield" || mesh.gameObject.name == "shadow" || mesh.gameObject.name == "name")
                continue;
            foreach (Material mt in mesh.materials)
            {
                // smashMaterial supplies only its shader. Its texture is overwritten on every pass
                // and ends up holding the last material's texture.
                smashMaterial.mainTexture = mt.mainTexture;
                mt.shader = smashMaterial.shader;
                // The same grey at alpha 0.5 is applied to every material.
                Color co = new Color(0.23529412f, 0.23529412f, 0.23529412f);
                co.a = 0.5f;
                mt.SetColor("_Color", co);
            }
        }
    }

    IEnumerator ShowSmash()
    {
        // Destroys leftovers from an earlier call so only one smoke and one wreck exist per tank.
        if (temp_smash != null)
        {
            Destroy(temp_smash.gameObject);
            temp_smash = null;
        }
        if (temp_smoke!=null)
        {
            Destroy(temp_smoke.gameObject);
            temp_smoke = null;
        }

        temp_smoke = Instantiate(smoke_prefab, transform.position + Vector3.up, transform.rotation) as Transform;
        yield return new WaitForSeconds(1.0f);

        // After a one-second smoke delay, the tank body is hidden and the wreck prefab spawns in
        // its place.
        gameData.hideTankBody();
        temp_smash = Instantiate(smash_prefab, transform.position, transform.rotation) as Transform;
    }

    public void fadeOutTempSmash()
    {
        // Cancelling first keeps two repeating fades from stacking when this is called again.
        CancelInvoke("fadeOutTempSmashImpl");
        curFadeOutTempSmashAlpha = 1.0f;
        // Steps of 0.02 every 0.1 s take 50 ticks, about 5 s, to reach zero.
        InvokeRepeating("fadeOutTempSmashImpl", 0.0f, 0.1f);
    }

    public void fadeOutTempSmashImpl()
    {
        curFadeOutTempSmashAlpha -= 0.02f;
        // Clamped so the final step lands exactly on 0 and the stop test below passes.
        curFadeOutTempSmashAlpha = Mathf.Max(0.0f, curFadeOutTempSmashAlpha);
        SetTempSmashAlpha(curFadeOutTempSmashAlpha);
        if (curFadeOutTempSmashAlpha <= 0.0f)
        {
            if (temp_smash != null)
            {
                Destroy(temp_smash.gameObject);
            }
            if (temp_smoke != null)
            {
                Destroy(temp_smoke.gameObject);
            }
            CancelInvoke("fadeOutTempSmashImpl");
        }
    }

    public void SetTempSmashAlpha(float alpha)
    {
        if (temp_smash == null)
            return;
        foreach (MeshRenderer mesh in temp_smash.GetComponentsInChildren<MeshRenderer>())
        {
            foreach (Material mt in mesh.materials)
            {
                // Each material gets white at the given alpha.
                Color co = Color.white;
                co.a = alpha;
                mt.SetColor("_Color", co);
            }
        }
    }

    public void beGhost()
    {
        mDead = 2;
        gameData.onPlayerGhost();
        // Sleeping the body and disabling the collider lets other tanks and shots pass through the
        // ghost.
        rigidbody.Sleep();
        collider.enabled = false;
        // Reports the last killer recorded by onDead.
        GameMaster.Instance.onPlayerGhost(transform, mLastKiller);
        if (temp_smoke != null)
        {
            Destroy(temp_smoke.gameObject);
        }
    }

    public void onRespawn()
    {
        mDead = 0;
        mDeathTimer = 0;
        // Reverses what onDead and beGhost turned off.
        transform.collider.enabled = true;
        transform.rigidbody.WakeUp();
        transform.rigidbody.useConeFriction = false;
        fireCtrl.enabled = true;
        gameData.onPlayerRespawn();
        // A player-driven main tank gets its MoveCtrl back; any other tank gets its MoveSimulator
        // re-enabled.
        if (isMainPlayer && isPlayerCtrled)
        {
            moveCtrl.onPlayerRespawn();
            TurrentRotate.bUseRotateX = true;
        }
        else
        {
            moveSimulator.enabled = true;
        }
        // Every tank has its simulator reset, whichever branch ran above.
        moveSimulator.reset();
        // Children that have no stopWheel handler are skipped without error.
        BroadcastMessage("stopWheel", SendMessageOptions.DontRequireReceiver);
        
        
        
    }

    public void respawn()
    {
        mDead = 0;
        mDeathTimer = 0;
        // Only clears state and notifies GameMaster; the components stay disabled until onRespawn
        // runs.
        GameMaster.Instance.onPlayerRespawn(transform);
    }
    
    protected void updateDeath()
    {
        if (mDead == 0)
        {
            return;
        }
        // With the defaults, the tank becomes a ghost at 4 s and respawns at 20 s. Both checks run
        // in one call, so if respawnTime is not above deadBodyTime both happen in the same frame.
        if (mDeathTimer >= deadBodyTime && mDead == 1)
        {
            beGhost();
        }
        if (mDeathTimer >= respawnTime && mDead == 2)
        {
            respawn();
            return;
        }
        mDeathTimer += Time.deltaTime;
    }

    protected void randomAction()
    {
        // Masks out the player and AI layers, so only scenery can block a route.
        const int mask = ~((1 << (int)LAYER.PLAYER) | (1 << (int)LAYER.AI));
        RaycastHit info;
        Vector3 dir = mTargetPosition - transform.position;
        dir.y = 0;
        // A new destination is needed when there is none or the tank is within 1 unit of it
        // horizontally.
        if (mTargetPosition.sqrMagnitude == 0 || dir.sqrMagnitude <= 1)
        {
            Vector3 p = Vector3.zero,fp = transform.position;
            // Makes up to childCount random picks, repeats allowed. A pick needs a squared
            // distance over 10 (about 3.2 units) and a clear line at height 0.6; if every pick
            // fails, the old target is kept.
            for (int i = 0; i < GameMaster.Instance.RoadPoint.childCount; i++)
            {
                int index = Random.Range(0, GameMaster.Instance.RoadPoint.childCount);
                p = GameMaster.Instance.RoadPoint.GetChild(index).position;
                p.y = fp.y = 0.6f;

                if ((p - transform.position).sqrMagnitude > 10 && !Physics.Linecast(fp, p, out info, mask))
                {
                    mTargetPosition = p;
                    break;
                }
            }
        }
        
        // Values 51 to 99 pass, a 49 in 100 chance per decision, aimed 10 units straight ahead.
        if (Random.Range(0, 100) > 50)
        {
            fireCtrl.autoFire(transform.position + transform.forward * 10);
        }
        if (mTargetPosition.sqrMagnitude != 0)
        {
            Vector3 diff = mTargetPosition - transform.position;
            diff.y = 0;
            moveSimulator.runStartSimply(transform.position, transform.rotation,
                diff.normalized, gameData.template.speed,
                mTargetPosition, 0f);
        }
    }
    void OnCollisionEnter(Collision c)
    {
        if (mDead != 0)
        {
            return;
        }
        if (isPlayerCtrled)
        {
            return;
        }
        if (aiLevel <= 0)
        {
            return;
        }
        // Hitting anything other than a tank or ground tagged GroundLand counts as an obstacle,
        // and the tank picks a new road point using the same rules as randomAction.
        if (c.gameObject.layer != (int)LAYER.PLAYER && c.gameObject.layer != (int)LAYER.AI && c.gameObject.tag != "GroundLand")
        {
            Vector3 p = Vector3.zero, fp = transform.position;
            for (int i = 0; i < GameMaster.Instance.RoadPoint.childCount; i++)
            {
                int index = Random.Range(0, GameMaster.Instance.RoadPoint.childCount);
                p = GameMaster.Instance.RoadPoint.GetChild(index).position;
                p.y = fp.y = 0.6f;

                if ((p - transform.position).sqrMagnitude > 10)
                {
                    const int mask = ~((1 << (int)LAYER.PLAYER) | (1 << (int)LAYER.AI));
                    RaycastHit info;
                    if(!Physics.Linecast(fp, p, out info, mask))
                    {
                        mTargetPosition = p;
                        break;
                    }
                }
            }
        }
        // This runs after any collision, so even bumping a tank or the ground re-issues the move
        // toward the current target.
        if (mTargetPosition.sqrMagnitude != 0)
        {
            Vector3 diff = mTargetPosition - transform.position;
            diff.y = 0;
            if (isNetTester)
            {
                moveTester(mTargetPosition, diff);
            }
            else
            {
                moveSimulator.runStartSimply(transform.position, transform.rotation,
                diff.normalized, gameData.template.speed,
                mTargetPosition, 0f);
            }

        }
    }


    protected void lv2AI()
    {
        // Needs at least one other tank in the table.
        if (players.Count <= 1)
        {
            return;
        }
        int mask = ~((1 << (int)LAYER.PLAYER) | (1 << (int)LAYER.AI));
        GameData gd = null;
        Vector3 fp = transform.position + new Vector3(0,1.5f,0);
        Vector3 dis = Vector3.zero;
        // The first tank that passes every filter is engaged, in dictionary order rather than by
        // distance; if none passes, the tank wanders.
        foreach (KeyValuePair<int, GameMaster.Player> kp in players)
        {
            gd = kp.Value.ts.GetComponent<GameData>();
            if (gd.dead || kp.Value.ts == transform)
            {
                continue;
            }
            // Unless winMode is 2, a tank on this tank's own layer is skipped.
            if (winMode != 2 && kp.Value.ts.gameObject.layer == transform.gameObject.layer)
            {
                continue;
            }
            if (gd.hasAura(GameAura.Type.Stealth))
            {
                continue;
            }
            dis = kp.Value.ts.position - transform.position;
            if (dis.sqrMagnitude > sightRange*sightRange)
            {
                continue;
            }
            // A sphere of radius 1 cast from 1.5 units up must reach the target without hitting
            // scenery.
            if (Physics.SphereCast(new Ray(fp, dis.normalized), 1.0f, dis.magnitude, mask))
            {
                continue;
            }

            // Beyond 30 units the tank drives toward the target; closer than that it stops.
            if(dis.sqrMagnitude>30*30)
            {
                moveTester(kp.Value.ts.position, dis);
            }
            else
            {
                stopTester();
            }
            // Fires at the target with a 49 in 100 chance when it is within 36 units.
            if (Random.Range(0, 100) > 50 && dis.sqrMagnitude <= 36 * 36)
            {
                fireCtrl.autoFire(kp.Value.ts.position);
            }
            return;
        }
        randomTestAction();
    }

    /// <summary>
    /// Differs from randomAction in three ways: it does not fire, it tests routes with a radius-1
    /// sphere cast at height 1.5, and in network games it sends a move packet instead of moving
    /// locally.
    /// </summary>
    protected void randomTestAction()
    {
        const int mask = ~((1 << (int)LAYER.PLAYER) | (1 << (int)LAYER.AI));
        Vector3 dir = mTargetPosition - transform.position;
        dir.y = 0;
        if (mTargetPosition.sqrMagnitude == 0 || dir.sqrMagnitude <= 1)
        {
            Vector3 p = Vector3.zero, fp = transform.position;
            for (int i = 0; i < GameMaster.Instance.RoadPoint.childCount; i++)
            {
                int index = Random.Range(0, GameMaster.Instance.RoadPoint.childCount);
                p = GameMaster.Instance.RoadPoint.GetChild(index).position;
                p.y = fp.y = 1.5f;

                if ((p - transform.position).sqrMagnitude > 10)
                {
                    if (!Physics.SphereCast(new Ray(fp, p - fp), 1.0f, (p - fp).magnitude, mask))
                    {
                        mTargetPosition = p;
                        break;
                    }
                }
            }
        }

        if (mTargetPosition.sqrMagnitude != 0)
        {
            Vector3 diff = mTargetPosition - transform.position;
            diff.y = 0;
            if (isSingleGame)
            {
                moveTester(mTargetPosition, diff);
            }
            else
            {
                sendMoveStart(transform.position, transform.rotation,
                diff.normalized, gameData.template.speed, 
                mTargetPosition, 0f);
            }
            
        }
    }
    private void moveTester(Vector3 p,Vector3 d)
    {
        // Starts a simulated run from the current pose toward p along the flattened direction d,
        // at the template speed and with zero turn speed.
        moveSimulator.runStartSimply(transform.position, transform.rotation,
                d.normalized, gameData.template.speed,
                p, 0f);
    }
    private void moveMainPlayer(Vector3 p, Vector3 d)
    {
        moveSimulator.runStartSimply(transform.position, transform.rotation,
                d.normalized, gameData.template.speed,
                p, 0f);
    }
    
    private void stopTester()
    {
        // Halts the simulator at the current position and rotation.
        moveSimulator.runStop(transform.position, transform.rotation);
    }

    private void useLandMine()
    {
    }
    
    protected void debugDraw()
    {
        if (mainPlayer == null)
        {
            return;
        }
        // Draws a 30-unit red ray along the tank's facing, 1.5 units up, only once mainPlayer is
        // set.
        Vector3 fp = transform.position;
        fp.y += 1.5f;
        Debug.DrawRay(fp, transform.forward * 30, Color.red);
    }
    void sendMoveStart(Vector3 fp, Quaternion fq,
        Vector3 curMoveDir, float curMoveSpd, Vector3 tp, float curTurnSpd)
    {
        if (isSingleGame)
        {
            return;
        }
        Packet p = new Packet(68);
        // Field order: operation, player id, speed, position, rotation as x y z w, direction,
        // target, turn speed. Any reader must use the same order.
        p.writeInt32((int)PositionOP.POS_MOVING);
        p.writeInt32(playerID);
        p.writeFloat(curMoveSpd);
        p.writeVector3(fp.x, fp.y, fp.z);
        p.writeVector4(fq.x, fq.y, fq.z, fq.w);
        p.writeVector3(curMoveDir.x, curMoveDir.y, curMoveDir.z);
        p.writeVector3(tp.x, tp.y, tp.z);
        p.writeFloat(curTurnSpd);
        GameMaster.Instance.gameServer.sentPacket(p);
    }

    void sendTesterMoveStart(Vector3 fp, Quaternion fq,Vector3 curMoveDir, float curMoveSpd, Vector3 tp, float curTurnSpd,int index)
    {

    }
}
