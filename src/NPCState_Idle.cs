using UnityEngine;

public class NPCState_Idle : NPCState
{
    public NPCState_Idle()
    {
    }

    //  Start is called on transition into this state
    public override void Start(Controller_NPC machine, NPCState prevState)
    {
        base.Start(machine, prevState);
    }

    //  Update is called each frame only while this state is active
    //  Returns a reference to the next state to transition to
    public override NPCState Update(Controller_NPC machine)
    {
        // An inactive NPC, such as one that is dead and waiting for the pool, does nothing here.
        if (m_machine.m_active)
        {
            if (m_machine.StruggleManager.Struggling)
            {
                return new NPCState_Struggle();
            }

            m_machine.Speed = 0f;
            if (m_machine.m_animator && m_fleeTarget)
            {
                // Sets NextState instead of returning, so the rest of this frame's checks,
                // shooting included, still run.
                machine.NextState = new NPCState_Flee();
            }

            // Both branches return the same thing; shooting is reached only for its side effects.
            if (m_machine.m_shootsZombies && m_machine.ShootBehavior())
            {
                return base.Update(machine);
            }

        }
        return base.Update(machine);
    }
}
