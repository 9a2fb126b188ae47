/*
 * Holds one timed buff or debuff: its type, time left, caster and an expiry callback. Each update
 * call counts remain down by the frame time, and the callback is called once, with this aura, on
 * the call where remain reaches zero.
 */
using UnityEngine;

public class GameAura
{
    public delegate void callbackOnDead(GameAura buff);
    public enum Type
    {
        Empty = 0,
        Restore = 1,     //treatment
        Powerful = 2,    //energy
        Invincible = 3,  //shield
        SpeedUp = 8,
        Shotx3 = 11,
        Stealth = 12,
        Max = 13,
    }

    public Type type;
    public float remain;
    public bool debuffer;
    public Transform caster;
    public callbackOnDead callback ;

    protected float mTimer;

    public GameAura()
    {
        type = Type.Empty;
        remain = 0;
        debuffer = false;
        caster = null;
        callback = null;
        mTimer = 0;
    }

    public void update()
    {
        // An Empty or expired aura does nothing, so the callback cannot fire twice. With remain
        // 0.05 and a 0.1 s frame, the first call fires it.
        if (remain <= 0 || type==Type.Empty)
        {
            return;
        }
        remain -= Time.deltaTime;
        if (remain <= 0)
        {
            if (callback != null)
            {
                callback(this);
            }
            return;
        }
    }
}
