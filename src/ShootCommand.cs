/*
 * Fires the player's current ranged weapon through the animator. StartCommand hooks the fire
 * events and readies the weapon. Each UpdateCommand first tries to set the SHOOT trigger once
 * layer 0 is out of transition and a tag allows a shot in the current aim direction, then checks
 * for completion. The shot itself happens in the FireRangedWeapon event. The command ends on the
 * fire-complete event or once the trigger, the Shoot tag and AUTOFIRE have all cleared.
 */
using UnityEngine;

public class ShootCommand : Command
{
    protected Controller_Runner Player;
    /// <summary>
    /// Keeps SHOOT from being set more than once per run. StartCommand resets it.
    /// </summary>
    protected bool TriggerWasSet;

    public ShootCommand()
    {

    }

    public override void StartCommand(GameObject subject)
    {
        base.StartCommand(subject);

        TriggerWasSet = false;

        Game.Instance().AnimEventManager.FireRangedWeapon += HandleEvent_ShootWeapon;
        Game.Instance().AnimEventManager.FireRangedWeaponComplete += HandleEvent_ShootWeaponComplete;

        // With no subject, Player stays null and the first UpdateCommand completes the command.
        if(Subject != null)
        {
            Player = Subject.GetComponent<Controller_Runner>();
            if(Player == null)
            {
                IsComplete = true;
                return;
            }
            Player.CurrentWeapon.ReadyWeaponForFire();
        }
    }

    public override void UpdateCommand()
    {
        base.UpdateCommand();

        SetShootTrigger();
        CheckForCompletion();
    }

    public override void EndCommand()
    {
        Game.Instance().AnimEventManager.FireRangedWeapon -= HandleEvent_ShootWeapon;
        Game.Instance().AnimEventManager.FireRangedWeaponComplete -= HandleEvent_ShootWeaponComplete;

        if (Player != null && Player.Animator != null)
        {
            // Clears a SHOOT trigger that was set but never consumed, so it cannot start a shot
            // after the command has ended.
            Player.Animator.ResetTrigger(PlayerAnimParameters.SHOOT);
        }
        Player = null;

        base.EndCommand();
    }

    public void HandleEvent_ShootWeapon()
    {
        if(Player != null)
        {
            // Aims at the target transform's position at the moment the animation event fires.
            Player.CurrentWeapon.FireWeapon(Player.TargetTransform.position);
        }
    }

    public virtual void HandleEvent_ShootWeaponComplete()
    {
        IsComplete = true;
    }

    public override bool CanBeInterrupted(CommandSequence nextSequence)
    {
        return false;
    }

    private void SetShootTrigger()
    {
        if (Player != null && Player.Animator != null && Player.AnimatorTagManager != null)
        {
            if (!TriggerWasSet && !Player.Animator.IsInTransition(0))
            {
                // The forward-backward aim state accepts either the forward or the backward
                // shooting tag.
                if ((Player.AimState == Controller_Runner.AIM_FORWARD && Player.AnimatorTagManager.IsTagSet("CanShootForward")) ||
                   (Player.AimState == Controller_Runner.AIM_BACKWARD && Player.AnimatorTagManager.IsTagSet("CanShootBackward")) ||
                   (Player.AimState == Controller_Runner.AIM_FOWARD_BACKWARD && Player.AnimatorTagManager.IsTagSet("CanShootForward")) ||
                   (Player.AimState == Controller_Runner.AIM_FOWARD_BACKWARD && Player.AnimatorTagManager.IsTagSet("CanShootBackward")))
                {
                    TriggerWasSet = true;
                    Player.Animator.SetTrigger(PlayerAnimParameters.SHOOT);
                }
            }
        }
        else
        {
            IsComplete = true;
        }
    }

    private void CheckForCompletion()
    {
        if (Player != null && Player.Animator != null && Player.AnimatorTagManager != null)
        {
            // TriggerWasSet keeps the command from finishing before the trigger is set. After
            // that, it waits until the animator has consumed SHOOT, left the Shoot-tagged state,
            // and AUTOFIRE is off.
            if ((TriggerWasSet && !Player.Animator.GetBool(PlayerAnimParameters.SHOOT) && !Player.AnimatorTagManager.IsTagSet("Shoot") && !Player.Animator.GetBool(PlayerAnimParameters.AUTOFIRE)))
            {
                IsComplete = true;
            }
        }
        else
        {
            IsComplete = true;
        }
    }
}
