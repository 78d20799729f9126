/*
 * Runs the grabbed-and-struggling state. On entry it faces the player right, swaps the ranged
 * weapon for the melee one, applies a one-time bite reduced by armor and subscribes to the
 * StruggleAttack animation event. Each Update may go to death when struggling is disabled or too
 * many attackers bite. It goes to the move state after a short grace once the struggle ends, and
 * otherwise keeps the animation facing the attacker and drains health over time. A press starts a
 * melee attack animation, and the animation event deals the damage and re-enables pressing.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class PlayerState_Struggle : PlayerState
{
    #region private
    /// <summary>
    /// Cleared when a press starts an attack and set again by the StruggleAttack animation event,
    /// so only one attack plays at a time.
    /// </summary>
    private bool m_allowAttack;
    private bool m_struggleComplete = false;

    /// <summary>
    /// These flags track what the animator was last told, so the start triggers fire only when the
    /// facing changes.
    /// </summary>
    private bool m_isStruggling;
    private bool m_isStrugglingBackwards;
    private bool m_isStrugglingForwards;

    /// <summary>
    /// Holds fractional drain damage carried between frames until it adds up to whole hit points.
    /// </summary>
    private float m_drainAccumulator = 0.0f;

    private bool m_criticalAttack;

    /// <summary>
    /// Seconds of grace after the struggle ends before the state returns to moving.
    /// </summary>
    private float m_timeout = 0.25f;
    #endregion

    public override string GetStateName() { return STRUGGLE; }

    public override void Start(Controller_Runner machine, PlayerState prevState)
    {
        base.Start(machine, prevState);

        // When a chainsaw sequence is running, the setup is skipped and the first Update returns
        // to the move state.
        if (m_machine.CurrentSequence != null && m_machine.CurrentSequence.Commands[0] as UseChainsawCommand != null)
        {
            return;
        }

        m_isStruggling = true;
        m_isStrugglingBackwards = false;
        m_isStrugglingForwards = false;

        machine.transform.rotation = Quaternion.LookRotation(Vector3.right);
        Game.Instance().m_animEventManager.StruggleAttack += HandleEvent_StruggleAttack;
        m_machine.StopSequence();

        m_machine.CurrentWeapon.SheathWeapon();
        if (m_machine.MeleeWeapon != null)
        {
            m_machine.MeleeWeapon.DrawWeapon(true);
            m_machine.SetAnimOverride(m_machine.MeleeWeapon.AnimOverride);
        }

        m_allowAttack = true;
        UpdateFacing();

        SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.EnteredStruggle, null);

        IActor attacker = machine.StruggleManager.Attacker;
        if (attacker != null)
        {
            // Apply some armor to struggle
            float modArmor = (machine.ArmorBonus / 10.0f) * 0.5f;
            // Armor reduction is half of ArmorBonus divided by ten. ArmorBonus 4 gives 0.2, so a
            // bite of 10 becomes 8. At ArmorBonus 20 or above the bite drops to zero or less and
            // is skipped.
            float modAttackDamage = attacker.BiteDamage * (1.0f - modArmor);
            int iModAttackDamage = Mathf.FloorToInt(modAttackDamage);

            // Ouch
            if (iModAttackDamage > 0 && (!GameData.Instance.Options.GodMode) && (!GameData.Instance.Options.Rage_GodMode))
            {
                // Either god mode blocks the entry bite, and the damage event is sent only when
                // damage is dealt.
                DamageInfo info = new DamageInfo();
                info.AttackerType = DamageTarget.Zombie;
                info.Attacker = machine.StruggleManager.Attacker;
                info.VictimType = DamageTarget.Player;
                info.Victim = machine.gameObject;
                info.WeaponType = EWeaponType.Invalid;
                info.DamageType = EEnemyDamageType.Bite;
                info.Dismembered = false;
                info.DamageAmount = iModAttackDamage;
                machine.TakeDamage(ref info);

                SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.DamageEvent, info);
            }
        }
    }
    public override PlayerState Update(Controller_Runner machine)
    {
        if (m_machine.CurrentSequence != null && m_machine.CurrentSequence.Commands[0] as UseChainsawCommand != null)
        {
            return new PlayerState_Move();
        }

        // With struggling disabled, any grab is fatal.
        if (!GameData.Instance.Options.Struggle && m_machine.StruggleManager.AttackerCount > 0)
        {
            return new PlayerState_Dead();
        }

        int maxSimultaneousBites = m_machine.StruggleManager.MaxEnemies;
        // Unless a god mode is on, more attackers than MaxEnemies kill the player; for example,
        // with MaxEnemies 2 a third attacker is fatal.
        if (!GameData.Instance.Options.Rage_GodMode && !GameData.Instance.Options.GodMode && m_machine.StruggleManager.AttackerCount > maxSimultaneousBites)
        {
            if (m_machine.StruggleManager.Attacker != null)
            {
                // An attacker to the right turns the player to face left for the death animation.
                if (m_machine.StruggleManager.Attacker.Position.x > machine.transform.position.x)
                {
                    machine.transform.rotation = Quaternion.LookRotation(Vector3.left);
                }
            }
            
            // Show the player struggling just a little longer
            m_machine.DeathType = ENPCDeathType.Struggle;
            Vector3 offset = Game.Instance().MainCamera.m_followOffset;
            // Over two seconds the camera moves to the opposite side of its follow offset on X,
            // zooms in and tilts.
            Game.Instance().MainCamera.OffsetCamera(new Vector3(-offset.x, 0.0f, 0.0f), 2.0f);
            Game.Instance().MainCamera.ZoomCamera(new Vector3(0.0f, -0.25f, 1.25f), 2.0f);
            Game.Instance().MainCamera.RotateCamera(new Vector3(-10.0f, 0.0f, 0.0f), 2.0f);

            return new PlayerState_Dead();
        }

        if (!m_machine.StruggleManager.Struggling)
        {
            // Leaving a backward struggle clears the animator flags at once and restarts the grace
            // at 0.25 s. A forward struggle keeps its timeout, which a critical hit may have
            // raised to 0.5 s.
            if (m_isStrugglingBackwards && m_isStruggling)
            {
				m_timeout = 0.25f;

                m_machine.SetAnimatorParameter<bool>(PlayerAnimParameters.STRUGGLING, false);
                m_machine.SetAnimatorParameter<bool>(PlayerAnimParameters.STRUGGLINGFORWARD, false);
            }

            // Set variables to reflect not struggling
            m_isStruggling = false;
            m_isStrugglingBackwards = false;
            m_isStrugglingForwards = false;
            // The timer counts down only while the player is not struggling; at 60 frames per
            // second, a 0.25 s grace lasts about 15 frames.
            m_timeout -= Time.deltaTime;
        }
        else
        {
            // Being grabbed again restarts the grace and clears the facing flags, so UpdateFacing
            // fires the start animation again.
            if (!m_isStruggling)
            {
                // Set variables to reflect struggling
                m_isStruggling = true;
                m_isStrugglingBackwards = false;
                m_isStrugglingForwards = false;
                m_timeout = 0.25f;
            }

            UpdateFacing();
        }

        // A new grab during the grace keeps the player here; only a full timeout returns to
        // moving.
        if (!m_machine.StruggleManager.Struggling && m_timeout <= 0.0f)
        {
            m_machine.SetAnimatorParameter<bool>(PlayerAnimParameters.STRUGGLINGFORWARD, false);
            m_machine.SetAnimatorParameter<bool>(PlayerAnimParameters.STRUGGLING, false);
            return new PlayerState_Move();
        }

        // Drain runs on every frame that stays in this state, as long as an attacker is set.
        UpdateStruggleDamage(machine);
        
        return base.Update(machine);
    }

    /// <summary>
    /// Picks the forward or backward struggle animation. With the X position locked it is always
    /// forward; otherwise an attacker with a smaller X than the player means backward. The triggers
    /// fire only when the direction changes.
    /// </summary>
    public void UpdateFacing()
    {
        if (m_machine.m_lockPositionX)
        {
            if (!m_isStrugglingForwards)
            {
                m_machine.Animator.SetTrigger(PlayerAnimParameters.STRUGGLE_START_FORWARD);
                m_machine.SetAnimatorParameter<bool>(PlayerAnimParameters.STRUGGLINGFORWARD, true);

                // Set variables to reflect struggling forwards
                m_isStrugglingBackwards = false;
                m_isStrugglingForwards = true;
            }
        }
        else
        {
            if (m_machine.StruggleManager.Attacker != null && m_machine.StruggleManager.Attacker.Position.x < m_machine.Position.x)
            {
                if (!m_isStrugglingBackwards)
                {
                    m_machine.SetAnimatorParameter<bool>(PlayerAnimParameters.STRUGGLING, true);

                    m_machine.Animator.SetTrigger(PlayerAnimParameters.STRUGGLE_START);

                    // Set variables to reflect struggling backwards
                    m_isStrugglingBackwards = true;
                    m_isStrugglingForwards = false;
                }
            }
            else
            {
                if (!m_isStrugglingForwards)
                {
                    m_machine.SetAnimatorParameter<bool>(PlayerAnimParameters.STRUGGLINGFORWARD, true);

                    m_machine.Animator.SetTrigger(PlayerAnimParameters.STRUGGLE_START_FORWARD);

                    // Set variables to reflect struggling forwards
                    m_isStrugglingBackwards = false;
                    m_isStrugglingForwards = true;
                }
            }
        }
    }

    /// <summary>
    /// Undoes the entry swap: it sheathes the melee weapon, draws the current weapon, restores that
    /// weapon's animator override, clears both struggle flags, unhooks the attack and input events
    /// and announces the exit.
    /// </summary>
    public override void Stop(Controller_Runner machine, PlayerState nextState)
    {
        Game.Instance().m_animEventManager.StruggleAttack -= HandleEvent_StruggleAttack;
        if (m_machine.MeleeWeapon != null)
        {
            m_machine.MeleeWeapon.SheathWeapon();
        }
        m_machine.CurrentWeapon.DrawWeapon(false);
        m_machine.SetAnimOverride(m_machine.CurrentWeapon.AnimOverride);

        m_machine.SetAnimatorParameter<bool>(PlayerAnimParameters.STRUGGLING, false);
        m_machine.SetAnimatorParameter<bool>(PlayerAnimParameters.STRUGGLINGFORWARD, false);

        base.Stop(machine, nextState);

        GameEventManager gameEventManager = SingletonMonoBehaviour<GameEventManager>.Instance;
        if (gameEventManager != null)
        {
            gameEventManager.SendGameEvent(GameEventType.ExitedStruggle, null);
        }
    }

    /// <summary>
    /// Drain per frame is DrainDamage times the armor factor times deltaTime divided by
    /// DrainDuration. Example: DrainDamage 5, DrainDuration 1, no armor and 0.02 s frames add 0.1
    /// per frame. On the eleventh frame the sum reaches 1.1, so 1 hit point is dealt and 0.1
    /// carries over.
    /// </summary>
    protected void UpdateStruggleDamage(Controller_Runner machine)
    {
        IActor attacker = machine.StruggleManager.Attacker;
        if (attacker == null)
            return;

        int numZombies = 0;

        // Apply some armor to struggle
        float modArmor = (machine.ArmorBonus / 10.0f) * 0.5f;

        // Use a default value so we don't divide by zero
        float drainDuration = attacker.DrainDuration > 0.0f ? attacker.DrainDuration : 1.0f;

        float modDrainDamage = attacker.DrainDamage * (1.0f - modArmor);
        modDrainDamage *= Time.deltaTime / drainDuration;

        // The clamp at zero keeps a negative armor factor from lowering the accumulator.
        float droppedDrainDamageRemainder = Mathf.Max(0.0f, modDrainDamage);

        m_drainAccumulator += droppedDrainDamageRemainder;
        // If for some reason we have accumulated up to 2 hp of drain at this point, don't ask question -- just go with it
        if (m_drainAccumulator > 1.0f)
        {
            // Only whole hit points leave the accumulator, and the fraction stays for later
            // frames. The check is strict, so a sum of exactly 1.0 waits another frame.
            int iDropAccum = Mathf.FloorToInt(m_drainAccumulator);
            numZombies += iDropAccum;
            m_drainAccumulator -= iDropAccum;
        }

        // Under a god mode the accumulator is still emptied, but no damage is dealt.
        if (numZombies > 0 && (!GameData.Instance.Options.GodMode) && (!GameData.Instance.Options.Rage_GodMode))
        {
            DamageInfo info = new DamageInfo();
            info.AttackerType = DamageTarget.Zombie;
            info.Attacker = machine.StruggleManager.Attacker;
            info.VictimType = DamageTarget.Player;
            info.Victim = machine.gameObject;
            info.WeaponType = EWeaponType.Invalid;
            info.DamageType = EEnemyDamageType.Bite;
            info.Dismembered = false;
            info.DamageAmount = numZombies;
            machine.TakeDamage(ref info);

            SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.DamageEvent, info);
        }
    }

    public override bool AllowChangeRangedWeapon() { return false; }
    public override bool AllowFireRangedWeapon() { return false; }
    public override bool AllowReloadRangedWeapon() { return false; }

    /// <summary>
    /// Being on either fence obstacle type queues the death state through NextState instead of
    /// returning it.
    /// </summary>
    protected void HandleObstacles()
    {
        if (m_machine.ObstacleType == "FENCE_FAST" || m_machine.ObstacleType == "FENCE_SLOW")
        {
            m_machine.DeathType = ENPCDeathType.Struggle;
            m_machine.NextState = new PlayerState_Dead();
        }
    }
	
	protected override void OnInput(InputMessage message)
    {
        if (message.Type == InputMessage.InputType.OnPress && !message.IsUI)
        {
            if (m_allowAttack)
            {
                if (m_machine.StruggleManager.Struggling)
                {
                    // Without a melee weapon the chance is -1, so no roll can be critical.
                    // Otherwise the roll runs from 0 to 99, so Critical 25 succeeds on 26 of 100
                    // rolls.
                    int criticalChance = m_machine.MeleeWeapon != null ? m_machine.MeleeWeapon.Critical : -1;
                    int roll = UnityEngine.Random.Range(0, 100);
                    m_criticalAttack = roll <= criticalChance;

                    // A critical uses the melee weapon's own type as the melee type and raises the
                    // grace to 0.5 s; every other press is a stab.
                    if (m_criticalAttack)
                    {
                        m_machine.MeleeType = (int)m_machine.MeleeWeapon.WeaponType; //critical
                        m_timeout = 0.5f;
                    }
                    else
                    {
                        m_machine.MeleeType = (int)EWeaponType.MeleeStab;
                    }

                    // Begin anim
                    m_machine.Animator.SetTrigger(PlayerAnimParameters.STRUGGLE_ATTACK);

                    // Further presses stay blocked until HandleEvent_StruggleAttack runs from the
                    // animation.
                    m_allowAttack = false;
                }
            }
        }
    }

    /// <summary>
    /// Called through the animation event manager when the attack animation reaches its hit. The
    /// damage is at least 1 and goes to the StruggleManager instead of a set victim. If the
    /// struggle has already ended, attacks stay blocked for the rest of this state.
    /// </summary>
    public void HandleEvent_StruggleAttack()
    {
        if (m_machine.StruggleManager.Struggling)
        {
            if (m_machine.MeleeWeapon != null)
            {
                // A weapon with CriticalOverride above zero is critical on every hit, but a
                // decapitation needs a rolled critical with a swing weapon.
                bool critical = m_criticalAttack || m_machine.MeleeWeapon.CriticalOverride > 0;

                DamageInfo info = new DamageInfo();

                info.WeaponCategory = EWeaponCategory.Melee;
                info.AttackerType = DamageTarget.Player;
                info.Attacker = m_machine.GetComponent<IActor>();
                info.VictimType = DamageTarget.Zombie;
                info.Victim = null;
                info.WeaponType = m_machine.MeleeWeapon.WeaponType;
                info.WeaponDesc = m_machine.MeleeWeapon.Desc as WeaponDesc;
                info.DamageType = critical ? EEnemyDamageType.CriticalMelee : EEnemyDamageType.Melee;
                info.Dismembered = false;
                info.DamageAmount = Mathf.Max(1, m_machine.MeleeWeapon.Damage);
                info.LostArm = false;
                info.SavedCivilian = false;
                info.VictimKilled = false;

                // Handle decaps
                if (m_criticalAttack && m_machine.MeleeWeapon.WeaponType == EWeaponType.MeleeSwing)
                {
                    info.DamageType = EEnemyDamageType.MeleeDecapitate;
                }

                Game.Instance().OnWeaponMelee(m_machine.MeleeWeapon);
                // The StruggleManager receives the hit by ref before the info is broadcast as a
                // damage event.
                m_machine.StruggleManager.DefenderAction(ref info);
                SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.DamageEvent, info);
            }

            // Allow Attack again
            m_machine.Animator.ResetTrigger(PlayerAnimParameters.STRUGGLE_ATTACK);
            m_allowAttack = true;
        }
    }
}
