/*
 * Handles player death. On entry it deals damage equal to all remaining hit points, plays the
 * death animation, and then either offers a continue or goes straight to game over. A continue is
 * offered only when a play counter and a random roll allow it, when fewer than three have been
 * given in the current window, and only in survival mode. While dead the state listens for the
 * ContinueToRun game event, which revives the player so that the next Update moves to the move
 * state.
 */
using UnityEngine;
using System;

public class PlayerState_Dead : PlayerState
{
    /// <summary>
    /// Set by ContinueToRun and read by Update to leave this state.
    /// </summary>
    private bool m_continueToRun = false;

    public override string GetStateName() { return DEAD; }

    private void OnGameEvent(GameEvent gameEvent)
    {
        switch (gameEvent.EventType)
        {
            case GameEventType.ContinueToRun:
                ContinueToRun();
                break;
        }
    }

    private void ContinueToRun()
    {
        // Revival spawns an explosion at the player's position, heals by the full maximum, resets
        // the camera and plays the continue animation.
        Destructible_Explosion explosion = GameObject.Instantiate(Game.Instance().m_deathExplosion) as Destructible_Explosion;
        explosion.transform.position = m_machine.transform.position;
        explosion.ActivateDestruction();

        m_machine.AddHP(m_machine.MaxHitPoints);

        Game.Instance().MainCamera.ResetCamera();
        m_machine.Animator.SetTrigger(PlayerAnimParameters.CONTINUETORUN);
        m_continueToRun = true;
    }

    public override void  Start(Controller_Runner machine, PlayerState prevState)
    {
        m_continueToRun = false;

        // kill!
        DamageInfo info = new DamageInfo();
        info.AttackerType = DamageTarget.Other;
        info.VictimType = DamageTarget.Player;
        info.DamageType = EEnemyDamageType.Basic;
        // The damage equals the current hit points, so all remaining health is taken without a hit
        // reaction.
        info.DamageAmount = machine.HitPoints;

        machine.TakeDamageNoReaction(info.DamageAmount);
        
        // This must run before the m_machine uses below, because base.Start is what assigns
        // m_machine; the kill above uses the machine parameter instead.
        base.Start(machine, prevState);

        m_machine.AimState = 0;
		m_machine.StopSequence();

        m_machine.Animator.SetInteger(NPCAnimParameters.DEATH_TYPE, (int)m_machine.DeathType);
        m_machine.Animator.SetTrigger(PlayerAnimParameters.DEAD);
        // Updating the animator by one frame right away applies the death type and trigger now
        // instead of on the next frame.
        m_machine.Animator.Update(Time.deltaTime);

        GlobalMessenger.Broadcast("PlayerDeath");

        // Subtract one play from the counter
        GameData.Instance.PlayerData.NumPlaysSinceGrabBag--;

        // Determine if we should even give this player a change
        bool offerContinue = false;

        // Allow for this counter to reset
        TimeSpan t = DateTime.Now - GameData.Instance.PlayerData.LastContinue;
        // Once eight hours have passed since the last recorded continue, the count of continues in
        // the window starts over.
        if (t.TotalHours >= 8.0)
        {
            GameData.Instance.PlayerData.NumToContinues = 0;
        }

        // Don't allow more than 3 to continues in a period
        if (GameData.Instance.PlayerData.NumToContinues < 3)
        {
            // Continue counter
            GameData.Instance.PlayerData.NumPlaysSinceContinue++;

            // The chance grows by ten per play. After four plays since the last continue it is 40,
            // so a roll from 0 to 99 that lands below 40 wins. From ten plays on the chance is at
            // least 100 and any roll wins. The play counter must also be above three.
            float chance = 10f * GameData.Instance.PlayerData.NumPlaysSinceContinue;
            float randomValue = UnityEngine.Random.Range(0f, 99f);
            if (randomValue < chance && GameData.Instance.PlayerData.NumPlaysSinceContinue > 3)
            {
                // Reset counter
                GameData.Instance.PlayerData.NumPlaysSinceContinue = 0;

                // Reset time
                if (t.TotalHours >= 8.0)
                {
                    // LastContinue moves only when the window had already expired, so each
                    // eight-hour window is measured from the first continue in it.
                    GameData.Instance.PlayerData.LastContinue = DateTime.Now;
                }

                // Increment
                GameData.Instance.PlayerData.NumToContinues++;

                // Offer a continue
                offerContinue = true;
            }
        }

        // Continues are offered only in survival mode.
        if (!Game.Instance().SurvivalMode)
        {
            offerContinue = false;
        }

        if (offerContinue)
        {
            // The game is paused and the continue prompt is shown, and the player stays in this
            // state until the ContinueToRun event arrives.
            Game.Instance().GameRunning = false;
            Game.Instance().InterfaceManager.UpdateOnContinueToRun();
        }
        else
        {
            Game.Instance().GameOver();

            m_machine.ShaveOffExtraAmmo();
            Game.Instance().InterfaceManager.TransitionScreen(Game.Instance().InterfaceManager.m_screenList.m_gameOverScreenPath);
        }

        if (SingletonMonoBehaviour<GameEventManager>.Instance != null)
        {
            // Removing the handler before adding it keeps it from being registered twice.
            SingletonMonoBehaviour<GameEventManager>.Instance.BroadcastGameEvent -= OnGameEvent;
            SingletonMonoBehaviour<GameEventManager>.Instance.BroadcastGameEvent += OnGameEvent;
        }
    }

    public override void Stop(Controller_Runner machine, PlayerState nextState)
    {
        if (SingletonMonoBehaviour<GameEventManager>.Instance != null)
        {
            SingletonMonoBehaviour<GameEventManager>.Instance.BroadcastGameEvent -= OnGameEvent;
        }

        base.Stop(machine, nextState);
    }

    public override PlayerState Update(Controller_Runner machine)
    {
        if (m_continueToRun)
        {
            return new PlayerState_Move();
        }

        return base.Update(machine);
    }

    public override bool AllowAccessory() { return false; }
    public override bool AllowChangeMeleeWeapon() { return false; }
    public override bool AllowChangeRangedWeapon() { return false; }
    public override bool AllowFireRangedWeapon() { return false; }
    public override bool AllowReloadRangedWeapon() { return false; }
    public override bool AllowSwingMeleeWeapon() { return false; }
}
