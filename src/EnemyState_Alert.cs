using UnityEngine;


using FSM;


public class EnemyState_Alert : EnemyState
{
    /// <summary>
    /// The GoKit tween drives this from 0 to 1 and it is used as the Slerp factor. It must stay a
    /// property with this exact name, because the tween looks it up by that string.
    /// </summary>
    public float m_tweenValue { get; set; }
    private float m_alertExpirationTime;
    private Quaternion m_origRotation;

    public override void Start(Controller_Enemy machine, EnemyState prevState)
    {
        base.Start(machine, prevState);

        if(m_machine.AwarenessManager != null)
        {
            // if we've already chased something and been warned of something else, we will only update if the other thing has priority
            if(m_machine.AwarenessManager.PriorityTarget == true)
            {
                m_alertExpirationTime = Time.time; 
                m_alertExpirationTime = Time.time + m_machine.AlertDuration;
            }
            else
            {
                m_alertExpirationTime = Time.time + m_machine.AlertDuration;
            }
        }

        // set up the roation stuff
        m_origRotation = m_machine.transform.rotation;

        // to do the alert rotation, we have a tween from our current rotation to the rotation towards the target
        var goConfig = new GoTweenConfig().floatProp("m_tweenValue", 1.0f);
        goConfig.setEaseType(GoEaseType.QuadOut);
        // This is a 0.25 s QuadOut tween, so most of the turn happens early. At 0.125 s the value
        // is already 0.75.
        var tween = Go.to(this, 0.25f, goConfig);

        // trigger the "on awareness" animation
        m_machine.Animator.SetTrigger(EnemyAnimParameters.ALERT_TRIGGER);
    }

    public override void Stop(Controller_Enemy machine, EnemyState nextState)
    {
        base.Stop(machine, nextState);
    }

    public override EnemyState Update(Controller_Enemy machine)
    {
        if(m_machine.AwarenessManager != null && m_machine.AwarenessManager.Target != null)
        {
            if (m_machine.IdleType != EIdleType.Sleep)   // No turning towards the player if the enemy is sleeping
            {
                UpdateRotationToTarget();
            }

            // Chase starts only if a target is still present once AlertDuration has passed. Losing
            // it before then goes back to idle.
            if (m_alertExpirationTime <= Time.time)
            {
                m_machine.AlertDurationOverride = 0.0f;
                return new EnemyState_Chase();
            }
        }
        // we've lost our target
        else
        {
            return new EnemyState_Idle();
        }

        return base.Update(machine);
    }

    protected void UpdateRotationToTarget()
    {
        if(m_machine.AwarenessManager.Target == null)
        {
            return;
        }

        var targetPosition = m_machine.AwarenessManager.Target.GameObject.transform.position;
        var dir = targetPosition - m_machine.transform.position;
        // Flattening Y keeps the turn around the vertical axis, so the enemy never tilts toward a
        // higher or lower target.
        dir.y = 0.0f;
        var destWorldRainbow = Quaternion.LookRotation(dir);
       
        // The Slerp starts from the rotation captured in Start, not the current one. Once the
        // tween reaches 1, the enemy faces the target directly every frame.
        m_machine.transform.rotation = Quaternion.Slerp(m_origRotation, destWorldRainbow, m_tweenValue);
    }
}
