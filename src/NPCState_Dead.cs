using UnityEngine;

public class NPCState_Dead : NPCState
{
    /// <summary>
    /// Seconds the body stays before it is made inactive and handed back to the object pool.
    /// </summary>
    private float m_deactiveTime = 10f;

    public NPCState_Dead()
    {
    }

    //  Start is called on transition into this state
    public override void Start(Controller_NPC machine, NPCState prevState)
    {
        // Hit points are forced to zero so every way into this state leaves the NPC with no
        // health.
        machine.HitPoints = 0;

        base.Start(machine, prevState);
        // The animator may be missing or disabled on a pooled body, so the death trigger is
        // skipped then.
        if (m_animator != null && m_animator.isActiveAndEnabled)
        {
            m_animator.SetInteger(NPCAnimParameters.DEATH_TYPE, (int)m_machine.DeathType);
            m_animator.SetTrigger(NPCAnimParameters.DEAD);
        }
    }

    //  Update is called each frame only while this state is active
    //  Returns a reference to the next state to transition to
    public override NPCState Update(Controller_NPC machine)
    {
        // Once the timer has run out this block never runs again, so Recycle is called only once
        // per death.
        if (m_deactiveTime > 0f)
        {
            machine.Speed = 0f;
            m_deactiveTime -= Time.deltaTime;
            if (m_deactiveTime <= 0f)
            {
                machine.m_active = false;
                SingletonMonoBehaviour<Rust.ObjectPooling.ObjectPool>.Instance.Recycle(machine.gameObject);
            }
        }
        return base.Update(machine);
    }
}
