/*
 * Runs an enemy's struggle with the target it had on entering. Start records the enemy's position,
 * that target and which side of it to take, then turns the struggle animation on. Each Update
 * slides the enemy onto a ground-level point beside the target, faces it, and switches to a locked
 * eat idle once the target dies. A lost or changed target sends the enemy to idle, and Stop clears
 * the animation flag and re-enables colliders.
 */
using UnityEngine;
public class EnemyState_Struggle : EnemyState
{
    /// <summary>
    /// Blend fraction from 0 to 1 between the entry position and the struggle point; it only grows
    /// while the state runs.
    /// </summary>
    private float m_lerpValue;
    private Vector3 m_lerpFrom;
    private IActor m_struggleTarget;
    private bool m_behind = true;
    public EnemyState_Struggle()
    {
    }

    public override void Start(Controller_Enemy machine, EnemyState prevState)
    {
        base.Start(machine, prevState);
        m_lerpFrom = m_machine.Position;
        m_struggleTarget = m_machine.AwarenessManager.Target;
        Controller_Runner component = m_machine.AwarenessManager.Target.GameObject.GetComponent<Controller_Runner>();
        // The enemy takes the target's left side (m_behind false) when the target is left of it,
        // or is a player whose runner locks its X position; otherwise it takes the right side.
        if (m_machine.AwarenessManager.Target.Position.x < m_machine.gameObject.transform.position.x || (m_machine.AwarenessManager.Target.IsPlayer && component != null && component.m_lockPositionX))
        {
            m_behind = false;
        }
        else
        {
            m_behind = true;
        }
        m_machine.Animator.SetBool(EnemyAnimParameters.STRUGGLE, value: true);
    }

    public override void Stop(Controller_Enemy machine, EnemyState nextState)
    {
        if (m_machine.Animator.isActiveAndEnabled)
        {
            m_machine.Animator.SetBool(EnemyAnimParameters.STRUGGLE, value: false);
        }
        m_machine.EnableColliders(enabled: true);
        base.Stop(machine, nextState);
    }

    public override EnemyState Update(Controller_Enemy machine)
    {
        if (m_machine.AwarenessManager.Target == null)
        {
            Debug.Log("Struggle Target is null");
            // A lost non-player target counts as eaten, while a lost player target falls through
            // to the plain idle below.
            if (!m_struggleTarget.IsPlayer)
            {
                machine.IdleType = EIdleType.Eat;
                return new EnemyState_Idle();
            }
        }
        else if (m_machine.AwarenessManager.Target != m_struggleTarget)
        {
            Debug.LogError("Target changed while in struggle... Original: " + m_struggleTarget.GameObject.name + " -> New: " + m_machine.AwarenessManager.Target.GameObject.name);
            machine.IdleType = EIdleType.Basic;
            return new EnemyState_Idle();
        }
        if (m_machine.AwarenessManager.Target == null)
        {
            return new EnemyState_Idle();
        }
        Vector3 position = m_machine.AwarenessManager.Target.Position;
        position.y = 0f;
        Vector3 vector = position;
        // Example: a target at x 3 with StruggleDistance 1 gives x 4 when behind and x 2
        // otherwise.
        vector = ((!m_behind) ? (vector + Vector3.left * m_machine.StruggleDistance) : (vector + Vector3.right * m_machine.StruggleDistance));
        // Advances by deltaTime over 0.25 s, so at 60 fps it reaches 1 after about 15 frames.
        m_lerpValue = Mathf.Clamp(m_lerpValue + Time.deltaTime / 0.25f, 0f, 1f);
        m_machine.gameObject.transform.position = Vector3.Lerp(m_lerpFrom, vector, m_lerpValue);
        m_machine.gameObject.transform.rotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));
        m_machine.transform.LookAt(position);
        if (m_machine.AwarenessManager.Target.IsDead)
        {
            // Pushes the enemy 0.2 further out on its own side before locking the eat idle.
            if (m_behind)
            {
                m_machine.gameObject.transform.position = vector + new Vector3(0.2f, 0f, 0f);
            }
            else
            {
                m_machine.gameObject.transform.position = vector + new Vector3(-0.2f, 0f, 0f);
            }
            m_machine.transform.LookAt(position);
            m_machine.IdleType = EIdleType.Eat;
            m_machine.IdleLocked = true;
            m_machine.Animator.SetBool(EnemyAnimParameters.STRUGGLE_EAT, value: true);
        }
        return base.Update(machine);
    }

    protected void HandleEvent_StruggleDamageEffects()
    {
    }

    protected void HandleEvent_StruggleDeath()
    {
    }
}
