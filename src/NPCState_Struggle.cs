/*
 * NPC state while an attacker holds it. Start subscribes to the controller's struggle events,
 * turns the NPC toward +x, picks the backwards or forward struggle animation from the attacker's
 * side, and swaps from the ranged to the melee weapon. Update counts StruggleTime down from
 * m_struggleTime. At zero the NPC dies, unless it attacks during struggles, in which case the
 * timer restarts at 0.5 s. A second attacker kills it at once, and the struggle manager ending
 * sends it to Flee. Stop undoes the subscriptions, animator flags and weapon swap; the complete
 * event requests Idle.
 */
using UnityEngine;

public class NPCState_Struggle : NPCState
{
    private bool m_struggleComplete;

    private bool m_isStruggling;

    /// <summary>
    /// Set when the attacker stood at lower x, which selects the backwards animation and the flag
    /// cleared on escape.
    /// </summary>
    private bool m_isStrugglingBackwards;

    public NPCState_Struggle()
    {
    }

    /// <summary>
    /// Kept on the controller rather than in this state, and reset from m_struggleTime in each
    /// Start.
    /// </summary>
    public float StruggleTime
    {
        get
        {
            return m_machine.m_currentStruggleTime;
        }
        set
        {
            m_machine.m_currentStruggleTime = value;
        }
    }

    //  Start is called on transition into this state
    public override void Start(Controller_NPC machine, NPCState prevState)
    {
        base.Start(machine, prevState);
        m_machine.m_Events.StruggleAttack += HandleEvent_StruggleAttack;
        m_machine.m_Events.StruggleComplete += HandleEvent_StruggleComplete;
        m_isStruggling = true;
        m_machine.Struggling = true;
        machine.transform.rotation = Quaternion.LookRotation(Vector3.right);
        // An attacker with a smaller x than the NPC selects the backwards animation.
        if (m_machine.StruggleManager.Attacker.Position.x < m_machine.Position.x)
        {
            m_machine.SetAnimatorParameter<bool>(PlayerAnimParameters.STRUGGLING, true);
            m_machine.Animator.SetTrigger(PlayerAnimParameters.STRUGGLE_START);
            m_isStrugglingBackwards = true;
        }
        else
        {
            m_machine.SetAnimatorParameter<bool>(PlayerAnimParameters.STRUGGLINGFORWARD, true);
            m_machine.Animator.SetTrigger(PlayerAnimParameters.STRUGGLE_START_FORWARD);
            m_isStrugglingBackwards = false;
        }
        if (m_machine.m_rangedWeapon != null)
        {
            m_machine.m_rangedWeapon.SheathWeapon();
        }
        if (m_machine.m_meleeWeapon != null)
        {
            m_machine.m_meleeWeapon.DrawWeapon(true);
        }
        StruggleTime = m_machine.m_struggleTime;
    }

    //  Update is called each frame only while this state is active
    //  Returns a reference to the next state to transition to
    public override NPCState Update(Controller_NPC machine)
    {
        // With more than one attacker the NPC dies this frame, first turning toward -x if the
        // attacker has a greater x.
        if (m_machine.StruggleManager.AttackerCount > 1)
        {
            if (m_machine.StruggleManager.Attacker != null)
            {
                if (m_machine.StruggleManager.Attacker.Position.x > machine.transform.position.x)
                {
                    machine.transform.rotation = Quaternion.LookRotation(Vector3.left);
                }
            }
            m_machine.DeathType = ENPCDeathType.Struggle;
            return new NPCState_Dead();
        }
        if (!m_machine.StruggleManager.Struggling)
        {
            if (m_isStrugglingBackwards && m_isStruggling)
            {
                m_machine.SetAnimatorParameter<bool>(PlayerAnimParameters.STRUGGLING, false);
                m_machine.SetAnimatorParameter<bool>(PlayerAnimParameters.STRUGGLINGFORWARD, false);
            }
            m_isStruggling = false;
            return new NPCState_Flee();
        }
        else if (!m_isStruggling)
        {
            m_isStruggling = true;
            if (m_machine.StruggleManager.Attacker.Position.x < m_machine.Position.x)
            {
                m_machine.SetAnimatorParameter<bool>(PlayerAnimParameters.STRUGGLING, true);
                m_machine.Animator.SetTrigger(PlayerAnimParameters.STRUGGLE_START);
            }
            else
            {
                m_machine.SetAnimatorParameter<bool>(PlayerAnimParameters.STRUGGLINGFORWARD, true);
                m_machine.Animator.SetTrigger(PlayerAnimParameters.STRUGGLE_START_FORWARD);
            }
        }
        // For example, m_struggleTime 3 gives about three seconds of frames before death, or, with
        // m_attacksDuringStruggle, repeated 0.5 s cycles that never kill.
        if (StruggleTime > 0f)
        {
            StruggleTime -= Time.deltaTime;
            if (StruggleTime <= 0f)
            {
                if (machine.m_attacksDuringStruggle)
                {
                    StruggleTime = 0.5f;
                }
                else
                {
                    if (m_machine.StruggleManager.Attacker != null)
                    {
                        if (m_machine.StruggleManager.Attacker.Position.x > machine.transform.position.x)
                        {
                            machine.transform.rotation = Quaternion.LookRotation(Vector3.left);
                        }
                    }
                    m_machine.DeathType = ENPCDeathType.Struggle;
                    return new NPCState_Dead();
                }
            }
        }
        else
        {
            // Reached only when StruggleTime was already zero or less, as when m_struggleTime is
            // 0; the controller's flag is cleared and the state stays.
            machine.Struggling = false;
        }
        return base.Update(machine);
    }

    //  Stop is called between calls to Update when the next state is non-null
    public override void Stop(Controller_NPC machine, NPCState nextState)
    {
        if (m_machine.HitPoints > 0)
        {
            Debug.Log("NPC Survived Struggle: " + machine);
        }
        // The handlers are removed here so they stop firing once the NPC leaves this state; Start
        // adds them again on the next entry.
        m_machine.m_Events.StruggleAttack -= HandleEvent_StruggleAttack;
        m_machine.m_Events.StruggleComplete -= HandleEvent_StruggleComplete;
        m_machine.SetAnimatorParameter<bool>(PlayerAnimParameters.STRUGGLING, false);
        m_machine.SetAnimatorParameter<bool>(PlayerAnimParameters.STRUGGLINGFORWARD, false);
        base.Stop(machine, nextState);
        // Reverses the weapon swap made in Start.
        if (m_machine.m_rangedWeapon != null)
        {
            m_machine.m_rangedWeapon.DrawWeapon(true);
        }
        if (m_machine.m_meleeWeapon != null)
        {
            m_machine.m_meleeWeapon.SheathWeapon();
        }
    }

    /// <summary>
    /// While the struggle is active, each attack event sends a melee DamageInfo by reference to the
    /// struggle manager; otherwise the event is ignored.
    /// </summary>
    public void HandleEvent_StruggleAttack()
    {
        if (m_machine.StruggleManager.Struggling)
        {

            DamageInfo damageInfo = new DamageInfo();
            damageInfo.WeaponCategory = EWeaponCategory.Melee;
            m_machine.StruggleManager.DefenderAction(ref damageInfo);
        }
    }

    public void HandleEvent_StruggleComplete()
    {
        m_machine.Struggling = false;
        m_machine.SetAnimatorParameter<bool>(PlayerAnimParameters.STRUGGLING, false);
        m_machine.SetAnimatorParameter<bool>(PlayerAnimParameters.STRUGGLINGFORWARD, false);
        // The next state is requested through NextState rather than returned, because this runs
        // from an event outside Update.
        m_machine.NextState = new NPCState_Idle();
    }
}
