using UnityEngine;


using FSM;


/// <summary>
/// Goes to Alert once a living target has stayed visible for WakeDelay seconds. While idle-locked,
/// playing an obstacle or out of hit points, the wake logic pauses.
/// </summary>
public class EnemyState_Idle : EnemyState
{
    private bool m_wakeSet = false;
    private float m_wakeTime = 0.0f;

    public override void Start(Controller_Enemy machine, EnemyState prevState)
    {
        base.Start(machine, prevState);

        m_wakeSet = false;
        m_wakeTime = 0.0f;

        // set up the IDLE state before we play any IDLE animation.
        m_machine.Animator.SetInteger(EnemyAnimParameters.IDLE_TYPE, (int)m_machine.IdleType);
        m_machine.Animator.SetBool(EnemyAnimParameters.IDLE, true);
        m_machine.Animator.SetFloat(EnemyAnimParameters.SPEED, 0.0f);

        // casts to satisfy implicit conversion from enum to float
        float floatValue = (int)m_machine.IdleBasicType;
        m_machine.Animator.SetFloat(EnemyAnimParameters.IDLEBASICINDEX, floatValue);
        m_machine.Animator.SetFloat(EnemyAnimParameters.WALKINDEX, (int)(m_machine.WalkType));

        // if it's a sleeping enemy, we need to disable it's colliders
        if(m_machine.IdleType == EIdleType.Sleep)
        {
            // Colliders are off while sleeping. Stop always turns them back on, whatever state
            // follows.
            m_machine.EnableColliders(false);
        }
    }

    public override void Stop(Controller_Enemy machine, EnemyState nextState)
    {
        // The enemy might have been destroyed before this is called
        if(m_machine.Animator.isActiveAndEnabled)
        {
            // reset the IDLE state or the alert animation will be interrupted.
            m_machine.Animator.SetInteger(EnemyAnimParameters.IDLE_TYPE, (int)EIdleType.None);
            m_machine.Animator.SetBool(EnemyAnimParameters.IDLE, false);
        }

        m_machine.EnableColliders(true);

        base.Stop(machine, nextState);
    }

    public override EnemyState Update(Controller_Enemy machine)
    {
        // if the enemy is idle locked we do nothing
        if(m_machine.IdleLocked == false && m_machine.ObstaclePlaying == false && m_machine.HitPoints > 0)
        {
            // we see something so we set the wake timer
            if(m_machine.AwarenessManager.Target != null && m_wakeSet == false)
            {
                m_wakeSet = true;
                // For example, a target seen at Time.time 10 with WakeDelay 6 gives a wake time of
                // 16.
                m_wakeTime = Time.time + m_machine.WakeDelay;
            }

            // if we've lost our target we reset our wake settings
            if(m_machine.AwarenessManager.Target == null && m_wakeSet == true)
            {
                // Losing the target restarts the full delay the next time one is seen.
                m_wakeSet = false;
                m_wakeTime = 0.0f;
            }

            // ok, now that our wake needs are set, we can do censorship of the target
            if(m_machine.AwarenessManager.Target != null && m_machine.AwarenessManager.Target.IsDead == false && m_wakeSet == true && m_wakeTime <= Time.time)
            {
                // A dead target keeps the wake timer set but never wakes the enemy.
                return new EnemyState_Alert();
            }
        }
        
        return base.Update(machine);
    }
}
