/*
 * Replays a remote tank's movement from server messages. runStart and runStartSimply set speed,
 * direction and turn rate, and FixedUpdate then moves and turns the rigidbody every physics step
 * until runStop or reset zeroes them. The remaining public methods snap position and rotation to
 * the values received. Start also attaches EnemyBloodUI to the tank.
 */
using UnityEngine;

[AddComponentMenu("TankLogic/MoveSimulator")]
public class MoveSimulator : MonoBehaviour
{
    protected float curMoveSpd;             // 当前移动速度
    protected Vector3 curMoveDir;           // 当前移动方向
    protected float curTurnSpd;             // 当前转向速度
    protected Vector3 targetPos;            // 目标位置
    protected Quaternion targetRot;         // 目标旋转
    protected bool isGrounded;              // 是否落地
    protected bool outOfRange;              // 是否超过了同步区域

    protected void simRotation()
    {
        // Turn rates of 0.01 degrees per step or less are ignored.
        if (Mathf.Abs(curTurnSpd) <= 0.01f)
        {
            return;
        }
        Quaternion rotQ = Quaternion.Euler(0, curTurnSpd, 0);
        rigidbody.MoveRotation(rigidbody.rotation * rotQ);
    }

    protected void simulateRun()
    {
        rigidbody.MovePosition(rigidbody.position + curMoveDir * curMoveSpd * Time.deltaTime);
    }
	
    private void Start()
    {
        gameObject.AddComponent<EnemyBloodUI>();
        curMoveSpd = 0;
        curMoveDir = Vector3.forward;
        curTurnSpd = 0;
        targetPos = transform.position;
        targetRot = transform.rotation;
        isGrounded = true;
        outOfRange = false;
    }

    private void FixedUpdate()
    {
        simRotation();
        simulateRun();
    }

    public void runStart(Vector3 fp, Quaternion fr, Vector3 dir, float spd, Vector3 tp, float rotspd)
    {
        Vector3 p1 = transform.position;
        Vector3 p2 = fp;
        p1.y = p2.y = 0;
        // A horizontal drift whose squared length is at least 0.02 (about 0.14 units) pulls the
        // tank 20% toward the reported position, height included. For example, local x 10 and
        // reported x 11 gives 10.2.
        if (Vector3.SqrMagnitude(p1 - p2) >= 0.020000001f)
        {
            transform.position = transform.position * 0.8f + fp * 0.2f;
        }
        // The target lies one second of travel ahead of the reported start. Aiming from the
        // current position at it steers the tank back onto the reported path.
        targetPos = fp + dir * spd * 1.0f;
        targetRot = fr;
        curMoveDir = targetPos - transform.position;
        curMoveDir.Normalize();
        // Speed is stored as a magnitude. A negative spd puts the target behind, so reverse
        // movement is carried by the direction.
        curMoveSpd = Mathf.Abs(spd);
        curTurnSpd = rotspd;

        transform.rotation = fr;
        // Setting forward to dir replaces the heading taken from fr.
        transform.forward = dir;
        BroadcastMessage("startWheel", spd, SendMessageOptions.DontRequireReceiver);
    }

    public void runStop(Vector3 tp, Quaternion tr)
    {
        curMoveSpd = 0;
        curTurnSpd = 0;
        transform.position = tp;
        transform.rotation = tr;
        BroadcastMessage("stopWheel", SendMessageOptions.DontRequireReceiver);
    }

    public void setGrounded(Vector3 tp, Quaternion tr)
    {
        Vector3 tmp = transform.position;           // 先重置
        tmp.y = tp.y;
        // Only the height is taken from tp; x and z stay the same.
        transform.position = tmp;
        transform.rotation = tr;
    }

    public void fixPosition(Vector3 tp, Quaternion tr)
    {
        transform.position = tp;
        transform.rotation = tr;
    }

    public void setMoveState(Vector3 tp, Quaternion tr, float spd)
    {
        // Direction and turn rate are kept, so the simulation continues along the previous heading
        // at the new speed.
        curMoveSpd = spd;
        transform.position = tp;
        transform.rotation = tr;
    }

    public bool isRunning()
    {
        // runStart stores a magnitude, so a reversing tank counts as running. A negative speed
        // passed to setMoveState does not.
        return curMoveSpd > 0;
    }

    public void reset()
    {
        curMoveSpd = 0;
        curTurnSpd = 0;
    }

    #region 5v5联机比赛修改
    public void runStartSimply(Vector3 fp, Quaternion fr, Vector3 dir, float spd, Vector3 tp, float rotspd)
    {
        Vector3 p1 = transform.position;
        Vector3 p2 = fp;
        p1.y = p2.y = 0;
        if (Vector3.SqrMagnitude(p1 - p2) >= 0.020000001f)
        {
            transform.position = transform.position * 0.8f + fp * 0.2f;
        }
        targetPos = fp + dir * spd * 1.0f;
        targetRot = fr;
        curMoveDir = targetPos - transform.position;
        curMoveDir.Normalize();
        curMoveSpd = Mathf.Abs(spd);
        curTurnSpd = rotspd;

        // The tank faces the target point instead of the reported rotation and direction.
        transform.LookAt(targetPos);
        BroadcastMessage("startWheel", spd, SendMessageOptions.DontRequireReceiver);
    }
    #endregion
}
