/*
 * Equips a chainsaw power-up for a fixed Duration. StartCommand takes the accessory or pickup,
 * sets the POWERUP animator flag, sends the use event and spends one unit. It then parents the
 * ChainsawBehavior to a hand, hides the current weapon, and sets the player running with forward
 * aim. While the struggle manager reports attackers, UpdateCommand idles the player, repeats a
 * swing trigger every 2 seconds and damages every attacker every 0.75 seconds, then resumes
 * running once they clear. Input readies the chainsaw only while no one is attacking. EndCommand
 * returns the chainsaw to its old parent and brings the weapon back.
 */
using System;
using UnityEngine;

public class UseChainsawCommand : UseItemCommand
{
    /// <summary>
    /// Name of the animation override applied to the player while the chainsaw is out.
    /// </summary>
    public string CustomType;
    /// <summary>
    /// Seconds loaded into the base Timer at start.
    /// </summary>
    public float Duration;
    public ChainsawBehavior Behavior { get; set; }

    /// <summary>
    /// Seconds between damage passes over all current attackers.
    /// </summary>
    private const float TIME_BETWEEN_SLICE = 0.75f;
    /// <summary>
    /// Seconds between swing animation triggers while under attack.
    /// </summary>
    private const float TIME_BETWEEN_SWING_ANIMATION = 2.0f;

    private float m_timeTillDamage = 0f;
    private float m_timeTillSwingAnimation = 0f;

    /// <summary>
    /// Parent of the chainsaw before it moves to a hand. EndCommand puts it back there.
    /// </summary>
    private Transform m_oldParent;
    /// <summary>
    /// True while the last update had attackers, so the return to running happens once, when they
    /// clear.
    /// </summary>
    private bool m_attacking;

    public UseChainsawCommand()
    {
    }



    public override void StartCommand(GameObject subject)
    {
        Game.Instance().InputManager.OnInput += OnInput;

        // Both countdowns start at zero, so the first update with attackers swings and deals
        // damage at once.
        IsComplete = false;

        m_timeTillDamage = 0f;
        m_timeTillSwingAnimation = 0f;

        Timer = Duration;
        m_itemUsed = false;

        // Subject is assigned directly, because this override does not call base.StartCommand.
        Subject = subject;
        if (Subject == null)
        {
            Debug.LogError("Commands require a subject game object.");
            IsComplete = true;
        }
        Player = Subject.GetComponent<Controller_Runner>();

        Accessory accessory = null;
        // Chooses the pickup or the regular accessory to match UseAccessoryPickup. That same
        // object is later decremented and supplies the behaviour.
        if(UseAccessoryPickup)
        {
            accessory = Player.CurrentAccessoryPickup;
        }
        else
        {
            accessory = Player.CurrentAccessory;
        }

        if (Subject != null)
        {
            Player = Subject.GetComponent<Controller_Runner>();
            if (Player != null)
            {
                // The use event and the quantity decrement happen only when the accessory's
                // description is a PowerUpDesc.
                PowerUpDesc = accessory.AccessoryDesc as PowerUpDesc;
                if (PowerUpDesc != null)
                {
                    Player = Game.Instance().Player;
                    Player.SetAnimatorParameter<bool>(PlayerAnimParameters.POWERUP, true);
                    SendUseItemEvent();
                    --accessory.m_quantity;
                }
            }
            else
            {
                IsComplete = true;
                return;
            }
        }

        // Without a ChainsawBehavior the command completes before any reparenting. EndCommand then
        // finds Behavior null and skips the restore.
        Behavior = accessory.m_accessoryBehavior as ChainsawBehavior;

        if (Behavior == null)
        {
            IsComplete = true;
            return;
        }

        m_oldParent = Behavior.transform.parent;

        AccessoryDesc.AccessoryHand hand = Behavior.m_accessory.HandPlacement;
        // Default placement picks the hand opposite the weapon: a right-handed weapon puts the
        // chainsaw in the left hand. With no current weapon, Default falls through to the left
        // hand below.
        if (hand == AccessoryDesc.AccessoryHand.Default)
        {
            WeaponRanged currentWeapon = Game.Instance().Player.CurrentWeapon;
            if (currentWeapon != null)
            {
                bool rightHanded = currentWeapon.WeaponBehaviour.Desc.RightHanded;
                hand = rightHanded ? AccessoryDesc.AccessoryHand.Left : AccessoryDesc.AccessoryHand.Right;
            }
        }

        Transform newParent = Behavior.m_accessory.m_leftHand;
        if (hand == AccessoryDesc.AccessoryHand.Right)
        {
            newParent = Behavior.m_accessory.m_rightHand;
        }
        // Zeroed local position and rotation snap the chainsaw onto the chosen hand transform.
        Behavior.gameObject.SetActive(true);
        Behavior.transform.parent = newParent;
        Behavior.transform.localPosition = Vector3.zero;
        Behavior.transform.localRotation = Quaternion.identity;

        if (Player.CurrentWeapon != null)
        {
            Player.CurrentWeapon.WeaponBehaviour.gameObject.SetActive(false);
        }

        Player.SetAnimOverride(CustomType.ToString());
        // Animator.Update advances the animator immediately, so the new override applies this
        // frame.
        Player.Animator.Update(Time.deltaTime);

        Player.MovementOverride(EPlayerMovement.Run);
        Player.AimState = Controller_Runner.AIM_FORWARD;
    }
    public override void TimedOut()
    {
        // Timing out clears the movement override and restores forward aim before completing.
        Player.ClearMovementOverride();
        Player.AimState = Controller_Runner.AIM_FORWARD;
        IsComplete = true;
    }

    public override void UpdateCommand()
    {
        base.UpdateCommand();

        // Because of this epsilon, an attacker less than 0.1 units to the player's right still
        // counts as on the left, so one almost in line turns the player backward.
        float attackerDirectionEpsilon = 0.1f;
        if (Player.StruggleManager.CurrentAttackers.Count > 0)
        {
            m_attacking = true;
            Player.MovementOverride(EPlayerMovement.Idle);

            // Do cool animation trigger every so often
            if (m_timeTillSwingAnimation <= 0.0f)
            {
                // Adding instead of assigning keeps any overshoot. At -0.02 the next swing comes
                // 1.98 seconds later.
                m_timeTillSwingAnimation += TIME_BETWEEN_SWING_ANIMATION;
                Player.Animator.SetBool("ReadyAccessory", false);
                Player.Animator.SetTrigger(PlayerAnimParameters.SHOOT);
            }
            else
            {
                m_timeTillSwingAnimation -= Time.deltaTime;
            }

            // check to damage charactesr
            if (m_timeTillDamage <= 0.0f)
            {
                // Damage happens only on frames where the countdown has reached zero. Other frames
                // decrement and return early, which also skips the aim and Attack updates below.
                m_timeTillDamage += TIME_BETWEEN_SLICE;
            }
            else
            {
                m_timeTillDamage -= Time.deltaTime;
                return;
            }

            foreach (IActor attacker in Player.StruggleManager.CurrentAttackers)
            {
                // Damage
                DamageInfo info = new DamageInfo();
                info.AttackerType = DamageTarget.Player;
                info.Attacker = Game.Instance().Player;
                info.VictimType = DamageTarget.Zombie;
                info.Victim = attacker.GameObject;
                info.WeaponType = EWeaponType.Chainsaw;
                info.Dismembered = true; // chainsaw dismembers

                // An attacker at 4 or fewer hit points is flagged killed and takes 5 damage as a
                // decapitation. One at 5 or more takes 2 power-up damage.
                if (attacker.HitPoints <= 4)
                {
                    info.VictimKilled = true;
                    info.DamageType = EEnemyDamageType.MeleeDecapitate;
                    info.DamageAmount = 5;
                }
                else
                {
                    info.DamageType = EEnemyDamageType.Powerup;
                    info.DamageAmount = 2;
                }

                attacker.TakeDamage(ref info);

                // Send a damage event because we are doing direct damage.
                GameEventManager.Instance.SendGameEvent(GameEventType.DamageEvent, info);


                // shoot in correct direction
                bool turnLeft = (attacker.Position.x < Player.Position.x + attackerDirectionEpsilon);

                // With several attackers, the last one in the list decides the aim direction.
                Player.AimState = turnLeft ? Controller_Runner.AIM_BACKWARD : Controller_Runner.AIM_FORWARD;
                Behavior.m_animator.SetBool("Attack", true);
            }
        }
        else if (m_attacking)
        {
            // The first update without attackers after an attack resets both countdowns, so the
            // next attack swings and deals damage immediately.
            m_attacking = false;
            m_timeTillDamage = 0f;
            m_timeTillSwingAnimation = 0f;
            Player.AimState = Controller_Runner.AIM_FORWARD;
            Player.MovementOverride(EPlayerMovement.Run);
            Behavior.m_animator.SetBool("Attack", false);
        }
    }

    public override void EndCommand()
    {
        Game.Instance().InputManager.OnInput -= OnInput;

        m_attacking = false;
        
        // Clears the ready pose that OnInput may have left set.
        Player.Animator.SetBool("ReadyAccessory", false);

        // Behavior is read again from the accessory. For a pickup it is read before
        // FindNewAccessoryPickup can swap the current pickup.
        if(UseAccessoryPickup)
        {
            Behavior = Player.CurrentAccessoryPickup.m_accessoryBehavior as ChainsawBehavior;
            if (Player.CurrentAccessoryPickup.m_quantity <= 0)
            {
                GameEventManager.Instance.SendGameEvent(GameEventType.HideAccessoryPickup, null);
                Player.FindNewAccessoryPickup();
            }
        }
        else
        {
            Behavior = Player.CurrentAccessory.m_accessoryBehavior as ChainsawBehavior;
        }

        if (Behavior != null)
        {
            Behavior.gameObject.SetActive(false);
            Behavior.transform.parent = m_oldParent;
            Behavior.transform.localPosition = Vector3.zero;
            Behavior.transform.localRotation = Quaternion.identity;

            Player.SetAnimatorParameter<bool>(PlayerAnimParameters.POWERUP, false);

            if (Player.CurrentWeapon != null)
            {
                Player.CurrentWeapon.WeaponBehaviour.gameObject.SetActive(true);

                Player.SetAnimOverride(Game.Instance().Player.CurrentWeapon.AnimOverride);
            }
            Player.ClearMovementOverride();
            // CustomInterrupt is set to true only on the path that restores the chainsaw.
            Player.CustomInterrupt = true;
        }

        base.EndCommand();
    }

    /// <summary>
    /// No following sequence can interrupt the chainsaw.
    /// </summary>
    public override bool CanBeInterrupted(CommandSequence nextSequence)
    {
        return false;
    }

    private void OnInput(InputMessage message)
    {
        // Input is ignored while attackers are present, so UpdateCommand alone controls movement
        // then. A press readies the chainsaw and stops the player, a drag keeps them stopped, and
        // a release resumes running.
        if (Player.StruggleManager.CurrentAttackers.Count == 0)
        {
            if (message.Type == InputMessage.InputType.OnPress)
            {
                Player.MovementOverride(EPlayerMovement.Idle);
                Player.Animator.SetBool("ReadyAccessory", true);
            }
            if (message.Type == InputMessage.InputType.OnDrag)
            {
                Player.MovementOverride(EPlayerMovement.Idle);
            }
            if (message.Type == InputMessage.InputType.OnRelease)
            {
                Player.MovementOverride(EPlayerMovement.Run);
                Player.Animator.SetBool("ReadyAccessory", false);
            }
        }
    }

}
