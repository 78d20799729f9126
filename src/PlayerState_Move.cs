/*
 * Runs the normal moving state. Each Update first checks for a struggle and may hand off to the
 * struggle state. When no command sequence is running, it switches to a run with aiming cleared
 * after a spell without input, and it reloads a weapon that cannot fire but can reload. Input from
 * the game camera fires the current weapon, and drags turn the aim toward the side of the screen
 * that was touched.
 */
using UnityEngine;
using System;

public class PlayerState_Move : PlayerState
{
    float m_turnAroundHoldDuration = 1.0f;

    public override string GetStateName() { return MOVE; }
	
	public override void  Start(Controller_Runner machine, PlayerState prevState)
    {
        base.Start(machine, prevState);

        // Entering this state drops any movement override left by an earlier state.
        m_machine.ClearMovementOverride();
	}
	
	public override void  Stop(Controller_Runner machine, PlayerState nextState)
    {
        base.Stop(machine, nextState);
	}

    public override PlayerState Update(Controller_Runner machine)
    {
        #region Struggling
        if (m_machine.StruggleManager.Struggling)
        {
            // Get the attacker
            IActor attacker = m_machine.StruggleManager.Attacker;

            // Check to see if the attacker is valid
            AwarenessManager awarenessManager = attacker.AwarenessManager;
            // A struggle counts only when the attacker is targeting this player; an attacker with
            // no awareness manager or no target is ignored.
            if (awarenessManager != null && awarenessManager.Target != null)
            {
                // Check to see if we are his target
                bool isTargeting = awarenessManager.Target.GameObject.Equals(machine.GameObject);
                if (isTargeting)
                {
                    // Check to see if we are attacking with a chainsaw (chainsaw attack will cease struggle)
                    if (m_machine.CurrentSequence != null && m_machine.CurrentSequence.Commands[0] as UseChainsawCommand != null)
                    {
                        // Let the chainsaw finish
                    }
                    else
                    {
                        // Switch to the struggle state if struggle is enabled, or if infected blood struggle is disabled
                        if (GameData.Instance.Options.Struggle)
                        {
                            // Both branches lead to the same state: the switch happens when the
                            // Struggle option is on, or when it is off and InfectedBlood_Struggle
                            // is also off.
                            return new PlayerState_Struggle();
                        }
                        else if (!GameData.Instance.Options.InfectedBlood_Struggle)
                        {
                            return new PlayerState_Struggle();
                        }
                    }
                }
            }
        }
        #endregion

        // Sprinting and automatic reloading apply only while no command sequence is running.
        if (m_machine.CurrentSequence == null)
        {
            // Judge turn-around-sprint and long-term-sprint when we are walking around with a primary weapon
            if (!m_machine.MoveOverride && m_machine.CurrentWeapon != null && m_machine.CurrentWeapon.EquipmentSlot == EEquipmentSlot.PrimaryWeapon)
            {
                float currentTime = Time.time;
                float diffLastInputTime = currentTime - Game.Instance().InputManager.LastInputTime;
                // Example: with an InactiveSprintDelay of 3 and the last input at 10 s, the player
                // runs with aim cleared from 13 s on.
                bool longTermSprint = (diffLastInputTime >= m_machine.InactiveSprintDelay);
                if (longTermSprint)
                {
                    // Each change clears the movement override, and the checks keep that from
                    // repeating every frame once the player is already running.
                    if (m_machine.Movement != (int)EPlayerMovement.Run)
                    {
                        m_machine.Movement = (int)EPlayerMovement.Run;
                        m_machine.ClearMovementOverride();
                    }
                    if (m_machine.AimState != (int)EAimState.None)
                    {
                        m_machine.AimState = (int)EAimState.None;
                        m_machine.ClearMovementOverride();
                    }
                }
            }

            // A reload starts by itself once the weapon can no longer fire but can still reload.
            if ((m_machine.CurrentWeapon != null) && (!m_machine.CurrentWeapon.CanFire()) && (m_machine.CurrentWeapon.CanReload()))
            {
                m_machine.ReloadRangedWeapon();
            }
        }

        return base.Update(machine);
    }

    public override bool AllowChangeMeleeWeapon() { return false; }
    public override bool AllowSwingMeleeWeapon() { return false; }

    protected override void OnInput(InputMessage message)
    {
        // Only input seen through the game camera while a weapon is equipped is handled.
        if (message.Camera.gameObject == Game.Instance().m_camera.gameObject && m_machine.CurrentWeapon != null)
        {
            #region Fire the weapon
            // Weapons using OnPressAndOnRelease fire on both press and release; other weapons fire
            // only when the message type matches their input method. UI touches never fire.
            if (m_machine.CurrentWeapon.GetInputMethod() == InputMessage.InputType.OnPressAndOnRelease)
            {
                if (message.Type == InputMessage.InputType.OnPress || message.Type == InputMessage.InputType.OnRelease)
                {
                    if (!message.IsUI)
                    {
                        if (m_machine.ShootRangedWeapon(message.ScreenPos))
                        {

                        }
                    }
                }
            }
            else
            {
                InputMessage.InputType inputMethod = m_machine.CurrentWeapon.GetInputMethod();
                if (message.Type == inputMethod && !message.IsUI)
                {
                    if (m_machine.ShootRangedWeapon(message.ScreenPos))
                    {

                    }
                }
            }
            #endregion

            if (message.Type == InputMessage.InputType.OnDrag && !message.IsUI)
            {
                // Drags turn the aim only while the weapon can fire.
                if (!m_machine.CurrentWeapon.CanFire())
                {
                    return;
                }

                // Judge aim-turn-around when no sequence is running
                if (m_machine.CurrentSequence == null)
                {
                    {
                        // A touch left of the player's screen position aims backward, and a touch
                        // right of it or at the same position aims forward; the weapon is then
                        // re-aimed.
                        Vector3 screenPosPlayer = Camera.main.WorldToScreenPoint(m_machine.transform.position);
                        if (message.ScreenPos.x < screenPosPlayer.x)
                        {
                            m_machine.AimState = (int)EAimState.Backward;
                        }
                        else
                        {
                            m_machine.AimState = (int)EAimState.Forward;
                        }

                        m_machine.CurrentWeapon.WeaponBehaviour.AimWeapon();
                    }
                }
            }
        }
    }
}
