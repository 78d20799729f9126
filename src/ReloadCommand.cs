/*
 * Drives a player weapon reload from the animator. StartCommand sets a 7-second TIMEOUT, hooks the
 * reload animation events, and fires either the bypass or the normal reload trigger. It applies
 * the weapon's reload movement unless a movement override is already active. Each ReloadWeapon
 * event adds rounds to the clip. The command completes when CanReload turns false, when the
 * reload-complete event arrives, or when UpdateCommand sees the Reloading tag end or never appear.
 * EndCommand unhooks the events, restores movement and triggers, and records whether the clip was
 * left short.
 */
using UnityEngine;

public class ReloadCommand : Command
{
    private bool m_overrodeMovement = false;    // Set to true if movement override was set in StartCommand for temp movement effects
    private bool m_startedReloadAnim = false;
    private float m_startReloadTimer = 0;

    public ReloadCommand()
    {

    }

    public override void StartCommand(GameObject subject)
    {
        // Reloads use a 7-second TIMEOUT, which is assigned before the base StartCommand call.
        TIMEOUT = 7.0f;
        base.StartCommand(subject);

        m_startReloadTimer = 0;
        m_overrodeMovement = false;
        IsComplete = false;
        m_startedReloadAnim = false;

        Game.Instance().m_animEventManager.ReloadWeapon += HandleEvent_ReloadWeapon;
        Game.Instance().m_animEventManager.ReloadWeaponComplete += HandleEvent_ReloadWeaponComplete;

        //weapon reload
        if (Game.Instance().Player.ReloadInterrupted && Game.Instance().Player.CurrentWeapon.EquipmentSlot == EEquipmentSlot.PrimaryWeapon)
        {
            // A reload that an earlier EndCommand left short on the primary weapon resumes through
            // the bypass trigger instead of the normal start trigger.
            Game.Instance().Player.Animator.SetTrigger(PlayerAnimParameters.RELOAD_BYPASS_START);
        }
        else
        {
            Game.Instance().Player.Animator.SetTrigger(PlayerAnimParameters.RELOAD_START);
        }

        // Movement is taken over only if nothing else holds an override. m_overrodeMovement
        // records ownership, so EndCommand clears only an override that this command set.
        if (!Game.Instance().Player.MoveOverride)
        {
            Game.Instance().Player.MovementOverride(Game.Instance().Player.CurrentWeapon.ReloadMovement);
            m_overrodeMovement = true;
        }

        Game.Instance().Player.ReloadInterrupted = false;
        Game.Instance().Player.Reloading = true;
    }

    public override void UpdateCommand()
    {
        base.UpdateCommand();

        // The update works in two phases. First it waits for an animator state tagged Reloading,
        // giving up once more than 1 second of frame time has accumulated. After the tag has been
        // seen, the command completes on the first frame it is gone.
        if (!m_startedReloadAnim)
        {
            if (Game.Instance().Player.AnimatorTagManager.IsTagSet("Reloading"))
            {
                m_startedReloadAnim = true;
            }
            else
            {
                m_startReloadTimer += Time.deltaTime;
                if (m_startReloadTimer > 1.0f)
                {
                    Debug.Log("1 second into reload and havn't started the reload anim... exit");
                    IsComplete = true;
                }
            }
        }
        else if (m_startedReloadAnim && !Game.Instance().Player.AnimatorTagManager.IsTagSet("Reloading"))
        {
            Debug.Log("Not in reload anim... go ahead and end command");
            m_startedReloadAnim = false;
            IsComplete = true;
        }
    }

    public override void EndCommand()
    {
        Game.Instance().m_animEventManager.ReloadWeapon -= HandleEvent_ReloadWeapon;
        Game.Instance().m_animEventManager.ReloadWeaponComplete -= HandleEvent_ReloadWeaponComplete;

        // The override stays in place while movement is locked, even if this command set it.
        if (!Game.Instance().Player.MovementLocked && m_overrodeMovement)
        {
            Game.Instance().Player.ClearMovementOverride();
        }

        Game.Instance().Player.AimState = 0;

        Game.Instance().Player.Animator.ResetTrigger(PlayerAnimParameters.RELOAD_START);
        Game.Instance().Player.Animator.ResetTrigger(PlayerAnimParameters.RELOAD_BYPASS_START);

        Game.Instance().Player.Reloading = false;

        WeaponRangedBehaviour weapon = Game.Instance().Player.CurrentWeapon.WeaponBehaviour as WeaponRangedBehaviour;
        weapon.CloseWeapon();

        // Example: a 30-round clip that ends at 12 rounds sets ReloadInterrupted to true, so the
        // next reload of the primary weapon takes the bypass trigger. A full clip clears the flag.
        if (Game.Instance().Player.CurrentWeapon.CurrentClip < Game.Instance().Player.CurrentWeapon.ClipSize)
        {
            Game.Instance().Player.ReloadInterrupted = true;
        }
        else
        {
            Game.Instance().Player.ReloadInterrupted = false;
        }

        base.EndCommand();
    }

    public void HandleEvent_ReloadWeapon()
    {
        Controller_Runner player = Game.Instance().Player;
        WeaponRanged weapon = player.CurrentWeapon;

        // Each ReloadWeapon event adds ReloadAmount rounds, or the whole ClipSize when the current
        // perk has ReloadAtMaxSpeed. The second CanReload check below then finishes the command as
        // soon as no more can be loaded.
        if (weapon.CanReload())
        {
            int reloadAmount = weapon.ReloadAmount;
            CharacterPerkDesc perk = player.CurrentPerk;

            // Reload the entire clip in one go.
            if (perk != null && perk.ReloadAtMaxSpeed)
            {
                reloadAmount = weapon.ClipSize;
            }
            weapon.Reload(reloadAmount);
        }

        // Finished Reload
        if (!weapon.CanReload())
        {
            // Counts a finished reload on the Game instance and completes without waiting for the
            // reload-complete event.
            Game.Instance().Reloads++;
            player.Reloading = false;
            IsComplete = true;
        }
    }
    public void HandleEvent_ReloadWeaponComplete()
    {
        IsComplete = true;
    }
    /// <summary>
    /// The reload can be interrupted unless the current weapon's Desc is a WeaponRangedDesc flagged
    /// m_reloadUninterruptible. With no current weapon, it can always be interrupted.
    /// </summary>
    public override bool CanBeInterrupted(CommandSequence nextSequence)
    {
        if (Game.Instance().Player.CurrentWeapon != null)
        {
            WeaponRangedDesc rangedWeaponDesc = Game.Instance().Player.CurrentWeapon.Desc as WeaponRangedDesc;
            if (rangedWeaponDesc != null && rangedWeaponDesc.m_reloadUninterruptible)
            {
                return false;
            }
        }
        return true;
    }

}
