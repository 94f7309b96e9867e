/*
 * Drives a flying wing object that attacks and collides once per update in its follow and live
 * states. Each pass first fires through the state machine when every attack condition holds. Then,
 * unless the object is in an unsuffer state, it looks up an enemy whose bounds meet its collider.
 * It takes damage from that enemy and makes a sky monster bounce-die.
 */
using UnityEngine;


//----------------------------------------------------------------

public class CMCharSkyBufWingsObject : CMCharSkyWingsObject
{
    public CMCharSkyBufWingsObject()
    {
    }


    //----------------------------------------------------------------


    protected override float IntWingsLevel(int nWingsLevel)
    {
        return base.IntWingsLevel(nWingsLevel);
    }


    //----------------------------------------------------------------

    protected internal override void OnStateUpdateFollow(float fElapsedTime)
    {
        base.OnStateUpdateFollow(fElapsedTime);

        // Firing and collision checks run only in follow and live states, never during appear.
        ProcessFly(fElapsedTime);
    }


    protected internal override void OnStateUpdateAppear(float fElapsedTime)
    {
        base.OnStateUpdateAppear(fElapsedTime);
    }


    protected internal override void OnStateUpdateLive(float fElapsedTime)
    {
        base.OnStateUpdateLive(fElapsedTime);

        ProcessFly(fElapsedTime);
    }

    //----------------------------------------------------------------


    void ProcessFly(float fElapsedTime)
    {
        // Every condition must hold, and controlAttack is tested before its methods are called.
        if (CMGameSystem.inst.IsAttackStageState() && 
            CMStageManager.inst.IsAttackMode() &&
            controlAttack &&
            controlAttack.IsBullitChar() &&
            controlAttack.IsAttackTime() &&
            objectFsm.IsCanAttack()
            )
        {
            FireBullit();
        }


        // While unsuffer holds, this object neither takes damage nor bounces any monster.
        if (IsUnsufferState() == false)
        {
            CMObject pMob = CMMapSystem.inst.FindBoundsIntersectObject(GetEnemyObjectType(), true, false, false, transform.position, m_Collider.bounds);

            // Damage comes from the touched enemy's own damage info, with zero knockback.
            if (pMob)
            {
                // damage check
                ProcessSuffer(pMob, pMob.GetDamageInfo(), transform.position, false, Vector3.zero, 0);

                // attack monster check
                if (pMob is CMCharSkyMonObject)
                    (pMob as CMCharObject).ProcessBounceDie(this);
            }
        }
    }

    void FireBullit()
    {
        objectFsm.Attack();
    }
}
