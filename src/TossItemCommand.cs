/*
 * Throws a TossedItem accessory. StartCommand spends one unit of the accessory or pickup, plays
 * the draw animation, idles the player and zooms the camera. The throw animation starts either on
 * input release, aimed at the found target, or when the 3-second TIMEOUT calls TimedOut, aimed 3
 * units forward. The TossGrenade event launches the item, and TossGrenadeComplete completes the
 * command. If EndCommand runs before a launch, the item falls at the target position instead.
 */
using System;
using UnityEngine;

public class TossItemCommand : AccessoryCommand
{
    private Controller_Runner Player;
    private TossedItem m_tossedItem;
    private bool m_startedToss;
    private bool m_tossed;
    private bool m_hasTarget = false;

    public TossItemCommand()
    {

    }

    public override void StartCommand(GameObject subject)
    {
        // After 3 seconds without a release, TimedOut starts an untargeted throw.
        TIMEOUT = 3.0f;
        base.StartCommand(subject);

        Game.Instance().InputManager.OnInput += OnInput;

        m_startedToss = false;
        m_tossed = false;

        if (Subject != null)
        {
            Player = Subject.GetComponent<Controller_Runner>();
            if (Player != null)
            {
                Player.MovementOverride(EPlayerMovement.Idle);
                Player.Animator.SetTrigger(PlayerAnimParameters.USE_ACCESSORY_DRAW);

                if (UseAccessoryPickup == true)
                {
                    // Quantity drops at the start, before the item leaves the hand. Because
                    // EndCommand drops an untossed TossedItem, the unit is spent either way.
                    --Player.CurrentAccessoryPickup.m_quantity;
                    m_tossedItem = Player.CurrentAccessoryPickup as TossedItem;
                }
                else
                {
                    --Player.CurrentAccessory.m_quantity;
                    m_tossedItem = Player.CurrentAccessory as TossedItem;
                }
                
                if (m_tossedItem != null)
                {
                    m_tossedItem.Enable();
                }

                m_hasTarget = false;
                // Zeroing the target and clearing m_hasTarget makes an untargeted toss go forward
                // instead of to a target left over from earlier.
                Player.TargetTransform.position = Vector3.zero;
                Game.Instance().MainCamera.ZoomCamera(new Vector3(.5f, .25f, -.3f), 1f, null);
            }
            else
            {
                IsComplete = true;
            }
        }
    }

    public override void TimedOut()
    {
        // Starts the throw only if nothing has started it yet. The toss events are hooked here
        // rather than in StartCommand, so they reach this command only after its throw has begun.
        if (Player != null && m_tossedItem != null && m_tossed == false && m_startedToss == false)
        {
            Game.Instance().AnimEventManager.TossGrenade += HandleEvent_TossGrenade;
            Game.Instance().AnimEventManager.TossGrenadeComplete += HandleEvent_TossGrenadeComplete;

            Player.Animator.SetTrigger(PlayerAnimParameters.USE_ACCESSORY_THROW);
            Player.SetAnimOverride(m_tossedItem.AnimationOverride);
            m_tossedItem.Enable();
            m_startedToss = true;
        }
    }

    private void OnInput(InputMessage message)
    {
        // A release before the throw begins sets the target from the screen position and hooks the
        // events, as TimedOut does.
        if (message.Type == InputMessage.InputType.OnRelease && m_startedToss == false && Player != null && m_tossedItem != null)
        {
            m_hasTarget = true;
            
            Player.FindTarget(message.ScreenPos);

            Game.Instance().AnimEventManager.TossGrenade += HandleEvent_TossGrenade;
            Game.Instance().AnimEventManager.TossGrenadeComplete += HandleEvent_TossGrenadeComplete;

            Player.Animator.SetTrigger(PlayerAnimParameters.USE_ACCESSORY_THROW);
            // Releasing to the left of the player's screen position turns the aim backward.
            // Otherwise AimState keeps its current value.
            if(message.ScreenPos.x < Camera.main.WorldToScreenPoint(Player.transform.position).x)
            {
                Player.AimState = Controller_Runner.AIM_BACKWARD;
            }
            Player.SetAnimOverride(m_tossedItem.AnimationOverride);
            m_startedToss = true;
        }
    }

    public override void EndCommand()
    {
        // Reached when the command ends before the TossGrenade event. The item falls at the
        // current target, which stays Vector3.zero unless FindTarget moved it.
        if (m_tossedItem != null && m_tossed == false)
        {
            m_tossedItem.Fall(Player.TargetTransform.position);
            UsedItem();
        }

        if (Player != null)
        {
            // Restores the weapon's animation override, forward aim and running movement.
            Player.SetAnimOverride(Player.CurrentWeapon.AnimOverride);
            Player.AimState = 0;
            Player.MovementOverride(EPlayerMovement.Run);
        }

        Player = null;
        m_tossedItem = null;

        m_tossed = false;

        // Unhooking is harmless when the handlers were never hooked, because removing an absent
        // delegate does nothing.
        Game.Instance().m_animEventManager.TossGrenade -= HandleEvent_TossGrenade;
        Game.Instance().m_animEventManager.TossGrenadeComplete -= HandleEvent_TossGrenadeComplete;
        Game.Instance().InputManager.OnInput -= OnInput;

        Game.Instance().MainCamera.ResetCamera();
        

        base.EndCommand();
    }

    public void HandleEvent_TossGrenade()
    {
        if (m_tossedItem != null)
        {
            if (m_hasTarget)
            {
                m_tossedItem.Toss(Player.TargetTransform.position);
            }
            else
            {
                m_tossedItem.Toss(Player.Position + Player.transform.forward * 3);//throw forward 3 units
            }

            m_tossed = true;

            UsedItem();
        }
    }

    private void UsedItem()
    {
        // When the pickup stack runs out, the pickup is hidden and a new one is looked up. The
        // regular accessory gets no such handling.
        if (UseAccessoryPickup && Player.CurrentAccessoryPickup.m_quantity <= 0)
        {
            GameEventManager.Instance.SendGameEvent(GameEventType.HideAccessoryPickup, null);
            Player.FindNewAccessoryPickup();
        }
    }

    public void HandleEvent_TossGrenadeComplete()
    {
        IsComplete = true;
    }
}
