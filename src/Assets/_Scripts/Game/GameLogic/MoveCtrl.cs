/*
 * Drives the local player's tank from the UI left stick and sends its movement changes to the
 * server as packets. FixedUpdate calls moveDirectly, which turns the rigidbody by the stick's x
 * and drives forward or back at the template speed by the stick's y. The CharacterController
 * paths, moveWithChangeForward and moveOutOfControl, are also here. rpcMoveState compares current
 * speed, turn and direction with the old* fields to choose start, stop or periodic packets. Start
 * attaches the camera and UI components and caches GameUI and GameData, which every move method
 * reads.
 */
using UnityEngine;

[AddComponentMenu("TankLogic/MoveCtrl")]
public class MoveCtrl : MonoBehaviour
{
    public float speedFactor = 1.0f;
    public float baseGravity = 20.0f; 
    public float baseTurnSpeed = 1.0f; 
    /// <summary>
    /// This is the time in seconds between repeated move packets while the tank keeps moving or
    /// turning without change.
    /// </summary>
    public float rpcInterval = 0.33f;

    public bool outOfControl = false;   // 是否被强制控制（击飞之类的）

    protected float rpcTimer;
    protected float curMoveSpd;                 // 当前移动速度
    protected float oldMoveSpd;                 // 上一个移动速度
    protected float curTurnSpd;                 // 当前转向速度
    protected float oldTurnSpd;                 // 上一个转向速度
    protected Vector3 curMoveDir;               // 当前移动方向
    protected Vector3 oldMoveDir;               // 上一个移动方向
    protected bool isGrounded;                  // 是否落地
    protected bool oldGrouned;                  // 上次状态
    protected float curDropSpd;                 // 当前下落速度
    protected Vector3 ofcTargetPosition;        // 强制控制的目标位置
    protected GameUI gameGUI;                   // 交互UI
    protected GameData gameData;                // 状态数据

    protected void moveWithChangeForward()
    {
        float posX = gameGUI.LeftStickPosition().x;
        // Stick y is negated to become the z axis of the move vector.
        float posZ = -gameGUI.LeftStickPosition().y;
        // 得到X,Z归一化的向量
        Vector3 v = new Vector3(posX, 0, posZ);
        // Only the stick's direction is kept. Speed always comes from the template, so a small
        // push moves as fast as a full one.
        curMoveDir = v.normalized;

        // 只有超过屏幕滑动中心点才移动
        if (v.sqrMagnitude > 0)
        {
            curMoveSpd = gameData.template.speed;
            // 由于在做车身转向的时候头部跟车体不一样同时转向所以这里做一下特殊处理
            Transform headerTmp = transform.FindChild("header");
            // The tank needs a child named header. It is detached while the hull's forward
            // changes, then reattached, so it keeps its world rotation.
            headerTmp.parent = null;
            transform.forward = curMoveDir;
            headerTmp.parent = transform;
        }
        else
        {
            curMoveSpd = 0;
        }

        if (isGrounded)
        {
            // Falling speed resets on the ground and then builds up each frame. For example, after
            // 0.5 s in the air at baseGravity 20 it is −10 units per second.
            curDropSpd = 0;
        }
        curDropSpd += -baseGravity * Time.deltaTime;

        Vector3 moveVec = curMoveDir * curMoveSpd;
        moveVec.y = curDropSpd;                         // 重力
        moveVec *= Time.deltaTime;
        // rpcMoveState runs before Move, so fp is the position before this frame's step.
        rpcMoveState(transform.position);
        CollisionFlags flags = GetComponent<CharacterController>().Move(moveVec);
        isGrounded = (flags & CollisionFlags.Below) != 0;
        rpcDropState();
        if ((flags & CollisionFlags.Sides) != 0)
        {
            // A side collision sends the current position as a correction.
            sendFixPosition();
            return;
        }
    }

    protected void moveDirectly()
    {
        // UI交互拿到X,Z
        float offsetX = gameGUI.LeftStickPosition().x;
        float offsetZ = -gameGUI.LeftStickPosition().y;
        // baseTurnSpeed is reset to 1.2 on every call.
        baseTurnSpeed = 1.2f;
        if (outOfControl)
        {
            offsetX = 0;
            offsetZ = 0;
        }
        curTurnSpd = 0;
        // Stick x beyond 0.1 is scaled by 0.01, and any result under 0.1 is dropped. Turning
        // therefore needs |x| of at least 10. For example, x = 15 turns 0.15 degrees per physics
        // step, and x = 5 does not turn.
        if(Mathf.Abs(offsetX) > 0.1f)
        {
            curTurnSpd = offsetX * 0.01f;
            if (Mathf.Abs(curTurnSpd) < 0.1f)
            {
                curTurnSpd = 0;
            }
            Quaternion rotQ = Quaternion.Euler(0, curTurnSpd, 0);
            rigidbody.MoveRotation(rigidbody.rotation * rotQ);
        }
        // 前进方向任何时候均为车的前进方向
        curMoveDir = transform.forward;
        curMoveDir.y = 0;

        // 是否按下前进后退键前进后退
        curMoveSpd = 0;
        // Any nonzero z gives full template speed, and a negative z reverses it.
        if (offsetZ != 0)
        {
            curMoveSpd = gameData.template.speed;
            if (offsetZ < 0)
            {
                curMoveSpd *= -1; 
            } 
        }

        rpcMoveState(transform.position);
        float deltaTime = Time.deltaTime;
        // Inside FixedUpdate, Time.deltaTime returns the fixed step, so the distance moved per
        // physics step stays steady.
        rigidbody.MovePosition(this.rigidbody.position + curMoveDir * curMoveSpd * deltaTime);
    }

    private void moveOutOfControl()
    {
        Vector3 p1 = transform.position;
        Vector3 p2 = ofcTargetPosition;
        p1.y = p2.y = 0;
        // Arrival means being within one frame's travel on the horizontal plane. For example, at
        // speed 10 and dt 0.02 the tank snaps to the target within 0.2 units and control returns.
        if ((p1 - p2).sqrMagnitude <= Time.deltaTime * curMoveSpd * Time.deltaTime * curMoveSpd) // 很接近
        {
            curMoveSpd = 0;
            transform.position = ofcTargetPosition;
            outOfControl = false;
            return;
        }
        Vector3 moveVec = curMoveDir * curMoveSpd;
        moveVec *= Time.deltaTime;
        CollisionFlags flags = GetComponent<CharacterController>().Move(moveVec);
        isGrounded = (flags & CollisionFlags.Below) != 0;
        if ((flags & CollisionFlags.Sides) != 0)
        {
            // When blocked sideways, the tank stops, the server is told, and control returns.
            curMoveSpd = 0;
            sendMoveStop();
            outOfControl = false;
            return;
        }
    }

    private void Start()
    {
        // 自动挂载脚本
        gameObject.AddComponent<TurrentRotate>();
        Camera.main.gameObject.AddComponent<TelescopeViewport>();
        Camera.main.gameObject.AddComponent<ChangeViewPort>();
        ChangeViewPort.ResetViewport();
        Camera.main.gameObject.AddComponent("SightGun");
        gameObject.AddComponent<BloodUI>();
        Camera.main.gameObject.AddComponent<CameraMessage>();
        // GameUI must be on the main camera and GameData on this tank, or every move method fails
        // on first use.
        gameGUI = Camera.main.GetComponent<GameUI>();
        gameData = transform.GetComponent<GameData>();
        outOfControl = false;

        curMoveSpd = gameData.template.speed;
        oldMoveSpd = curMoveSpd;
        curTurnSpd = baseTurnSpeed;
        oldTurnSpd = curTurnSpd;
        curMoveDir = transform.forward;
        oldMoveDir = curMoveDir;
        isGrounded = false;
        // rpcDropState sends only on a change. A tank that is grounded on its first check sends no
        // landing, while one that starts in the air sends one when it lands.
        oldGrouned = true;
        ofcTargetPosition = Vector3.zero;
    }

	private void FixedUpdate()
	{
		// A tank whose template speed is zero or less never moves here and never sends move
		// packets.
		if(gameData.template.speed > 0)
        {
            this.moveDirectly();
        }
    }

    public bool isRunning()
    {
        // Reverse speeds are negative, so a tank moving backward also counts as running.
        return (curMoveSpd != 0);
    }

    public void moveTo(Vector3 tp, float spd)
    {
        ofcTargetPosition = tp;
        curMoveSpd = spd;
        oldMoveSpd = spd;
        curMoveDir = (tp - transform.position).normalized;
        curMoveDir.y = 0;
        oldMoveDir = curMoveDir;
        // 由于在做车身转向的时候头部跟车体不一样同时转向所以这里做一下特殊处理
        Transform headerTmp = transform.FindChild("header");
        headerTmp.parent = null;
        transform.forward = curMoveDir;
        headerTmp.parent = transform;
        // moveTo sends the start and target but does not set outOfControl itself.
        sendMoveStart(this.transform.position, tp);
    }

    public void onPlayerDead()
    {
        // Disabling the component stops FixedUpdate, so no movement or packets are sent until
        // onPlayerRespawn enables it again.
        this.enabled = false;
        this.outOfControl = false;

        curMoveSpd = 0;
        oldMoveSpd = curMoveSpd;
        curTurnSpd = 0;
        oldTurnSpd = curTurnSpd;
        curMoveDir = transform.forward;
        oldMoveDir = curMoveDir;
        isGrounded = false;
        oldGrouned = true;
        ofcTargetPosition = Vector3.zero;
        playMoveSound(false);
    }

    public void onPlayerRespawn()
    {
        this.enabled = true;
        this.outOfControl = false;

        curMoveSpd = 0;
        oldMoveSpd = curMoveSpd;
        curTurnSpd = 0;
        oldTurnSpd = curTurnSpd;
        curMoveDir = transform.forward;
        oldMoveDir = curMoveDir;
        isGrounded = false;
        oldGrouned = true;
        ofcTargetPosition = Vector3.zero;
    }

    #region Send Signal to Server

    private void sendMoveStart(Vector3 fp, Vector3 tp)
    {
        // The field order is op code, player id, speed, start position, rotation quaternion,
        // direction, target and turn speed. The receiver must read them in the same order.
        Packet pack = new Packet(68);
        pack.writeInt32((int)PositionOP.POS_MOVING);
        pack.writeInt32(GameMaster.Instance.gameServer.myPlyData.id);
        pack.writeFloat(curMoveSpd);
        pack.writeVector3(fp.x, fp.y, fp.z);
        pack.writeVector4(transform.rotation.x, transform.rotation.y, transform.rotation.z, transform.rotation.w);
        pack.writeVector3(curMoveDir.x, curMoveDir.y, curMoveDir.z);
        pack.writeVector3(tp.x, tp.y, tp.z);
        pack.writeFloat(curTurnSpd);
        GameMaster.Instance.gameServer.sentPacket(pack);
    }

    public void sendMoveStop()
    {
        // The stop packet carries the player id; the grounded and fix packets below do not.
        Packet pack = new Packet(36);
        pack.writeInt32((int)PositionOP.POS_STOP);
        pack.writeInt32(GameMaster.Instance.gameServer.myPlyData.id);
        pack.writeVector3(transform.position.x, transform.position.y, transform.position.z);
        pack.writeVector4(transform.rotation.x, transform.rotation.y, transform.rotation.z, transform.rotation.w);
        GameMaster.Instance.gameServer.sentPacket(pack);
    }

    private void sendGrounded()
    {
        Packet pack = new Packet(32);
        pack.writeInt32((int)PositionOP.POS_GROUED);
        pack.writeVector3(transform.position.x, transform.position.y, transform.position.z);
        pack.writeVector4(transform.rotation.x, transform.rotation.y, transform.rotation.z, transform.rotation.w);
        GameMaster.Instance.gameServer.sentPacket(pack);
    }

    private void sendFixPosition()
    {
        Packet pack = new Packet(32);
        pack.writeInt32((int)PositionOP.POS_FIX);
        pack.writeVector3(transform.position.x, transform.position.y, transform.position.z);
        pack.writeVector4(transform.rotation.x, transform.rotation.y, transform.rotation.z, transform.rotation.w);
        GameMaster.Instance.gameServer.sentPacket(pack);
    }

    #endregion


    private void playMoveSound(bool b)
    {
        // Unity's bool conversion is false for a missing or destroyed AudioSource.
        if (!audio)
        {
            return;
        }

        if (!b)
        {
            audio.Stop();
        }
        else
        {
            // The clip is not restarted while it is already playing, since this runs every step
            // the tank moves.
            if (!audio.isPlaying)
            {
                audio.Play();
            }
        }
    }

    #region 向服务器发送坦克位置信息，或者接收来自服务器的坦克位置信息
    
    private void rpcMoveState(Vector3 fp)
    {
        // A speed change sends a stop if the new speed is zero, or a start otherwise, which covers
        // starting from rest and going straight from forward to reverse. All old fields are then
        // synced and the timer is reset.
        if (oldMoveSpd != curMoveSpd)
        {
            if (curMoveSpd == 0)
            {
                BroadcastMessage("stopWheel", SendMessageOptions.DontRequireReceiver);
                playMoveSound(false);
                this.sendMoveStop();
            }
            else if (oldMoveSpd == 0)
            {
                // Wheel components receive the speed through BroadcastMessage, and a missing
                // receiver is not an error.
                BroadcastMessage("startWheel", curMoveSpd, SendMessageOptions.DontRequireReceiver);
                playMoveSound(true);
                this.sendMoveStart(fp, transform.position);
            }
            else
            {
                BroadcastMessage("startWheel", curMoveSpd, SendMessageOptions.DontRequireReceiver);
                playMoveSound(curMoveSpd != 0);
                this.sendMoveStart(fp, transform.position);
            }
            oldMoveSpd = curMoveSpd;
            oldMoveDir = curMoveDir;
            oldTurnSpd = curTurnSpd;
            rpcTimer = 0;
        }
        else if (oldTurnSpd != curTurnSpd)
        {
            // A change in turn speed alone also sends a start packet.
            this.sendMoveStart(fp, transform.position);
            oldMoveSpd = curMoveSpd;
            oldMoveDir = curMoveDir;
            oldTurnSpd = curTurnSpd;
            rpcTimer = 0;
        }
        else if (curMoveSpd != 0 || curTurnSpd != 0 || oldMoveDir != curMoveDir)
        {
            // While the motion is steady, a packet goes out on the first call after rpcTimer
            // reaches rpcInterval. With 0.02 s steps and 0.33, the timer rises 17 times to 0.34,
            // and the 18th call sends.
            if (rpcTimer >= rpcInterval)
            {
                rpcTimer = 0;
                this.sendMoveStart(fp, transform.position);
            }
            else
            {
                rpcTimer += Time.deltaTime;
            }
        }
    }

    private void rpcDropState()
    {
        // A packet goes out only on landing; leaving the ground just updates oldGrouned.
        if (oldGrouned != isGrounded)
        {
            if (isGrounded)
            {
                this.sendGrounded();
            }
            oldGrouned = isGrounded;
        }
    }

    #endregion
}
