/*
 * Extends ShootCommand for held fire with Automatic or FlameThrower weapons. It listens to input
 * and, on release, stops firing once the weapon has fired at least one round. A release that comes
 * before the first round sets m_stopFiring, and UpdateCommand performs the stop later.
 * UpdateCommand also ends the command when the clip is empty. EndCommand unhooks input and stops
 * the weapon.
 */
using System;
using UnityEngine;

public class ShootRepeaterCommand : ShootCommand
{
    private ShootCommand m_currentShootAction;
    private bool m_stopFiring = false;

    public ShootRepeaterCommand()
    {
    }

    public override void StartCommand(GameObject subject)
    {
        // Held fire uses a TIMEOUT of zero, which is set before the base StartCommand runs.
        TIMEOUT = 0.0f;
        base.StartCommand(subject);

        m_stopFiring = false;

        Game.Instance().InputManager.OnInput += OnInput;

    }

    public override void UpdateCommand()
    {
        base.UpdateCommand();

        if (Player != null)
        {
            // Handles a stop deferred by an early release. It waits for FiredARound on an
            // Automatic or FlameThrower behaviour, so a quick tap still fires at least one round.
            if (m_stopFiring)
            {
                if ((Player.CurrentWeapon.WeaponBehaviour as Automatic) != null && (Player.CurrentWeapon.WeaponBehaviour as Automatic).FiredARound ||
                    (Player.CurrentWeapon.WeaponBehaviour as FlameThrower) != null && (Player.CurrentWeapon.WeaponBehaviour as FlameThrower).FiredARound)
                {
                    Player.CurrentWeapon.StopFiring();
                    m_stopFiring = false;
                    IsComplete = true;
                }
            }

            //RepeaterShoot early out when out of ammo
            if (Player.CurrentWeapon.CurrentClip <= 0)
            {
                // An empty clip ends the command whatever the input.
                Player.CurrentWeapon.StopFiring();
                IsComplete = true;
            }

        }
        else
        {
            IsComplete = true;
        }

    }

    public override void EndCommand()
    {
        Game.Instance().InputManager.OnInput -= OnInput;

        if (Player != null)
        {
            Player.CurrentWeapon.StopFiring();
        }

        base.EndCommand();
    }

    private void OnInput(InputMessage message)
    {
        if (message.Type == InputMessage.InputType.OnRelease)
        {
            if (Player != null)
            {
                if ((Player.CurrentWeapon.WeaponBehaviour as Automatic) != null && (Player.CurrentWeapon.WeaponBehaviour as Automatic).FiredARound ||
                    (Player.CurrentWeapon.WeaponBehaviour as FlameThrower) != null && (Player.CurrentWeapon.WeaponBehaviour as FlameThrower).FiredARound)
                {
                    Player.CurrentWeapon.StopFiring();
                    IsComplete = true;
                    return;
                }
            }
            // Reached when the weapon has not fired a round yet, or when Player is null.
            m_stopFiring = true;
        }
    }

    /// <summary>
    /// Completes on the fire-complete event, just as the base version does.
    /// </summary>
    public override void HandleEvent_ShootWeaponComplete()
    {
        IsComplete = true;
    }
}
