using UnityEngine;

public class NPCState_Flee : NPCState
{
    public NPCState_Flee()
    {
    }
    
    //  Start is called on transition into this state
    public override void Start(Controller_NPC machine, NPCState prevState)
    {
        base.Start(machine, prevState);
        // Sets m_currentSpeed, not the Speed property that UpdateMovement writes each frame.
        machine.m_currentSpeed = 1f;
    }

    //  Update is called each frame only while this state is active
    //  Returns a reference to the next state to transition to
    public override NPCState Update(Controller_NPC machine)
    {
        // A grab takes priority over shooting and moving.
        if (m_machine.StruggleManager.Struggling)
        {
           return new NPCState_Struggle();
        }
        // When a shot is handled this frame, movement is skipped, so the NPC keeps its last speed
        // and direction.
        if (m_machine.m_shootsZombies && m_machine.ShootBehavior())
        {
            return base.Update(machine);
        }
        this.UpdateMovement();
        return base.Update(machine);
    }

    private void UpdateMovement()
    {
        // update the machine's speed and direction here
        if (m_fleeTarget)
        {
            // Distance is measured to the target plus the controller's offset, not to the target
            // itself.
            float distance = Vector3.Distance(m_fleeTarget.position + m_machine.m_offsetFromPlayer, m_animator.rootPosition);
            if (distance > 0.1f)
            {
                // Speed is clamped to 0.5..1, so 0.3 away gives 0.5 and 4 away gives 1.
                m_machine.Speed = Mathf.Max(0.5f, Mathf.Min(distance, 1f));
                Vector3 forward = m_animator.rootRotation * Vector3.forward;
                Vector3 dirToPlayer = (m_fleeTarget.position + m_machine.m_offsetFromPlayer - m_animator.rootPosition).normalized;
                if (!m_machine.m_Follow)
                {
                    // Reversing the direction turns following into running away from the target.
                    dirToPlayer *= -1;
                }


                // While facing roughly toward the goal, the cross product's y steers in
                // proportion; from behind it is pinned to a full turn of 1 or -1 so the NPC does
                // not stall.
                if (Vector3.Dot(forward, dirToPlayer) > 0f)
                {
                    m_machine.Direction = Vector3.Cross(forward, dirToPlayer).y;
                }
                else
                {
                    m_machine.Direction = Vector3.Cross(forward, dirToPlayer).y > 0f ? 1 : -1;
                }
            }
            else
            {
                // Within 0.1 units the NPC stops instead of jittering around the goal.
                m_machine.Speed = 0f;
            }
        }
    }
}
