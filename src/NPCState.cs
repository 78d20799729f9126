/*
 * Base class for NPC state machine states. Start stores the controller so subclasses and the
 * m_animator and m_fleeTarget shortcuts can reach it, so no state may use these before base Start
 * has run. Capability checks default to true, and states override them to forbid actions.
 */
using UnityEngine;

public abstract class NPCState : FSM.State<Controller_NPC, NPCState>
{
    public Controller_NPC m_machine;

    protected NPCState()
    {
    }

    public Animator m_animator
    {
        get { return m_machine.m_animator; }
    }

    public Transform m_fleeTarget
    {
        get { return m_machine.m_fleeTarget; }
    }

    // Start is called on transition into this state
    public override void Start(Controller_NPC machine, NPCState prevState)
    {
        // The controller is stored before base.Start in case the base code calls back into members
        // that read m_machine.
        this.m_machine = machine;
        base.Start(machine, prevState);
    }

    // Update is called each frame
    public override NPCState Update(Controller_NPC machine)
    {
        return base.Update(machine);
    }
    #region Capability Helper Functions
    public virtual bool AllowFireRangedWeapon()
    {
        return true;
    }

    public virtual bool AllowReloadRangedWeapon()
    {
        return true;
    }

    public virtual bool AllowSwingMeleeWeapon()
    {
        return true;
    }

    public virtual bool AllowStruggle()
    {
        return true;
    }
    #endregion Capability Helper Functions
}
