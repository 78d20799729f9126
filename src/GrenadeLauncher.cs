/*
 * Fires an instant sphere-cast shot and resolves what it strikes, grading damage on characters by
 * body part, distance, accuracy and stopping power, then spawning an explosion and lingering
 * ground fire at the hit point. FireWeapon takes a fresh shot ID from the player, sends
 * PlayerShot_Start and PlayerShot_End around the cast, and passes the hits to ProcessHits or Hit.
 * Hit builds its DamageInfo through GetDamageInfo, which copies m_shotID. DrawDebug reads
 * modifiedRange, so it must run after FireWeapon sets that value. ReadyWeaponForFire and
 * StopFiring reset the firing flags and the player's animator state between bursts.
 */
using UnityEngine;
using System.Collections.Generic;

public class GrenadeLauncher : WeaponRangedBehaviour
{
    bool ExplosiveRound = true;

    /// <summary>
    /// Distance at full accuracy within which head, body and leg hits count as close range; Hit
    /// scales it by Accuracy/100, e.g. accuracy 50 gives 4 units.
    /// </summary>
    protected const float CRIT_RANGE_MAX = 8.0f;
    /// <summary>
    /// Extra range granted to a player who is not locked on Z; its value is also used as the 2-unit
    /// close-hit distance in Hit.
    /// </summary>
    protected const float CLOSE_QUARTERS_RANGE = 2.0f;

    #region privates

    private bool m_continuousFire = false;
    private bool m_firedARound = false;

    /// <summary>
    /// Explosion prefab copied by Hit for each resolved hit while ExplosiveRound is set; it must be
    /// assigned for explosive rounds to work.
    /// </summary>
    public Destructible_Explosion m_arrowExplosion;

    /// <summary>
    /// Pool path of the fire effect that Hit spawns on the ground under each explosion.
    /// </summary>
    [SerializeField]
    [ResourcePathString]
    protected string m_groundFireVFXPath;

    #endregion

    #region accessors

    public virtual bool FiredARound { get { return m_firedARound; } }

    #endregion

    #region Overrides

    public override void DrawWeapon()
    { }
    public override void SheathWeapon()
    { }

    public override void HandleEvent_CloseWeapon()
    { }
    public override void HandleEvent_OpenWeapon()
    { }

    /// <summary>
    /// Clears m_firedARound and any pending STOPSHOOTING trigger left by StopFiring, so a stale
    /// stop does not end the next shot's animation.
    /// </summary>
    public override void ReadyWeaponForFire()
    {
        base.ReadyWeaponForFire();

        m_firedARound = false;
        Game.Instance().Player.Animator.ResetTrigger(PlayerAnimParameters.STOPSHOOTING);
    }

    public override void FireWeapon(Vector3 target)
    {
        // When m_continuousFire is set, the passed target is replaced by whatever the player
        // targets under the current screen position.
        if (m_continuousFire)
        {
            Vector3 screenPosition = Game.Instance().InputManager.GetCurrentScreenPosition();
            Game.Instance().Player.FindTarget(screenPosition);
            target = Game.Instance().Player.TargetTransform.position;
        }

        base.FireWeapon(target); 

        // Taken after base.FireWeapon and before any hit is resolved, so every DamageInfo from
        // this shot carries the same ShotID.
        m_shotID = Game.Instance().Player.NextShotID;

        SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.PlayerShot_Start, null);
        Game.Instance().Player.Animator.SetBool(PlayerAnimParameters.AUTOFIRE, true);

        List<GameObject> ignoreList = new List<GameObject>();

        Vector3 start;

        if (Owner != null)
        {
            start = Owner.Position;
        }
        else
        {
            start = transform.position;
        }
        // The ray starts from the owner's position but at the launcher's height; target height is
        // not flattened, so the direction can tilt.
        start.y = transform.position.y;

        Vector3 direction = (target - start);
        direction = direction.normalized;

        /**
        * Calculate spread and range from weapon accuracy and range properties.
        **/
        float radius = m_RangedWeapon.Accuracy / 100f * 0.25f;

        // Recomputed on every shot; e.g. Range 10 becomes 12 for a player who is not locked on Z.
        modifiedRange = m_RangedWeapon.Attributes.Range;
        // A player who is not locked on Z gets 2 extra units of range; a missing owner gets none.
        if (Owner != null && Owner.IsPlayer && !((Controller_Runner)Owner).m_lockPositionZ)
            modifiedRange += CLOSE_QUARTERS_RANGE;

        // Must follow the modifiedRange update because DrawDebug reads that field.
        DrawDebug(start, direction, radius, Color.red);
        RaycastHit[] hits = Physics.SphereCastAll(start, radius, direction, modifiedRange);

        // Prioritize anything we hit which is not an enemy.
        ProcessHits(hits, ref ignoreList);

        // Finally, we weren't able to hit anything except an enemy, which we can still shoot
        // through, so just hit the first one.
        if (ignoreList.Count == 0 && hits.Length > 0)
            Hit(hits[0]);

        ignoreList.Clear();

        SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.PlayerShot_End, null);
    }

    /// <summary>
    /// Flags are reset only when the player's Animator exists; otherwise m_continuousFire and
    /// m_firedARound keep their values.
    /// </summary>
    public override void StopFiring()
    {
        if (Game.Instance().Player.Animator != null)
        {
            Game.Instance().Player.Animator.SetTrigger(PlayerAnimParameters.STOPSHOOTING);
            Game.Instance().Player.Animator.SetBool(PlayerAnimParameters.AUTOFIRE, false);

            m_continuousFire = false;
            m_firedARound = false;
        }
    }

    protected override bool Hit(RaycastHit hit)
    {
        // Distance is measured from the launcher's transform, not from the ray start used in
        // FireWeapon.
        float hitDist = Vector3.Distance(hit.point, transform.position);

        float accModifier = m_RangedWeapon.Accuracy / 100f;
        float critRange = CRIT_RANGE_MAX * accModifier;

        // E.g. accuracy 50 gives critRange 4, so a hit 3 units away is close range and one 5 units
        // away is not.
        bool criticalRange = hitDist < critRange;

        bool stopsBullet = false;

        // Starts as a Basic, non-dismembering hit; the branches below upgrade it.
        DamageInfo damageInfo = GetDamageInfo();

        if (hit.collider.gameObject.tag == DESTRUCTABLE_TAG)
        {
            Destruct(hit.collider.gameObject, hit);

            damageInfo.VictimType = DamageTarget.Destructible;

            Destructible destructible = hit.collider.gameObject.GetComponent<Destructible>();
            if (destructible != null)
            {
                damageInfo.Victim = destructible.gameObject;

                if (destructible.StopsBullet)
                    stopsBullet = true;
            }

            SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.DamageEvent, damageInfo);
        }
        else if (hit.collider.gameObject.tag == HEAD_TAG ||
            hit.collider.gameObject.tag == BODY_TAG ||
            hit.collider.gameObject.tag == LEGS_TAG ||
            hit.collider.gameObject.tag == ENEMY_TAG ||
            hit.collider.gameObject.tag == NPC_TAG) // redundant case to assist structuring
        {
            IActor actor = hit.collider.gameObject.GetComponentInParent<IActor>();
            if (actor != null)
            {
                if (actor is Controller_Enemy)
                    damageInfo.VictimType = DamageTarget.Zombie;
                else if (actor is Controller_NPC)
                {
                    damageInfo.VictimType = DamageTarget.Civilian;

                    // When the tracker's listed shot ID equals this shot's ID, the NPC is skipped:
                    // the method returns false before any damage or explosion, so the shot is not
                    // stopped here.
                    if (MissionTracker.Instance.GetListShotID() == damageInfo.ShotID)
                    {
                        Debug.Log("Do not hit NPC if the shot has already hit a zombie");
                        return false;
                    }
                }
            }

            damageInfo.Victim = hit.collider.gameObject;

            // Only true when actor is a Controller_Enemy, so the cast is non-null. The tag
            // branches below assign DamageType again, so this Critical stays only for ENEMY_TAG or
            // NPC_TAG colliders.
            if (damageInfo.VictimType == DamageTarget.Zombie &&
                (actor as Controller_Enemy).IsOnGround())
            {
                damageInfo.DamageType = EEnemyDamageType.Critical;
                damageInfo.Dismembered = true;
            }

            if (hit.collider.gameObject.tag == HEAD_TAG)
            {
                // Stopping power 2 or more always starts a head hit as Critical; weaker weapons
                // get a 50% chance within 2 units, otherwise Headshot.
                if (m_RangedWeapon.Attributes.StoppingPower >= 2 || (hitDist < 2f && Random.value < 0.50f))
                {
                    damageInfo.DamageType = EEnemyDamageType.Critical;
                }
                else
                {
                    damageInfo.DamageType = EEnemyDamageType.Headshot;
                }
                damageInfo.Dismembered = true;

                if (criticalRange) // Player is close enough to use critial headshots.
                {
                    // Close range upgrades to CriticalHeavy outright at stopping power 3 or more,
                    // or with probability equal to accuracy at exactly 2.
                    if (m_RangedWeapon.Attributes.StoppingPower >= 3 ||
                        (m_RangedWeapon.Attributes.StoppingPower == 2 && Random.value < accModifier))
                    {
                        damageInfo.DamageType = EEnemyDamageType.CriticalHeavy;
                    }
                }
                else // not criticalRange
                {
                    // Long range fails with probability 1 - accuracy/100, e.g. 30% at accuracy 70;
                    // a failed roll downgrades and may clear dismemberment.
                    if (Random.value > accModifier) // miss
                    {
                        if (damageInfo.DamageType == EEnemyDamageType.Critical) // downgraded from Critical to Heavy (long-range)
                        {
                            damageInfo.DamageType = EEnemyDamageType.Heavy;
                            // Weapons with stopping power 3 or more keep dismemberment even after
                            // the downgrade to Heavy.
                            if (m_RangedWeapon.Attributes.StoppingPower < 3)
                            {
                                damageInfo.Dismembered = false;
                            }
                        }
                        else if (damageInfo.DamageType == EEnemyDamageType.Headshot) // downgraded from Headshot to Basic (long-range)
                        {
                            if (Random.value < 0.50f)
                            {
                                damageInfo.DamageType = EEnemyDamageType.Basic;
                            }
                            else
                            {
                                damageInfo.DamageType = EEnemyDamageType.BasicAlt;
                            }
                            damageInfo.Dismembered = false;
                        }
                    }
                    else // hit
                    {
                        // A successful long-range roll sets Headshot, replacing a Critical set
                        // above.
                        damageInfo.DamageType = EEnemyDamageType.Headshot;
                    }
                }
            }
            else if (hit.collider.gameObject.tag == BODY_TAG)
            {
                if (m_RangedWeapon.Attributes.StoppingPower >= 3 &&
                    criticalRange)
                {
                    damageInfo.Dismembered = true;
                }

                // A separate random roll from the one above, so a close, powerful body hit can
                // dismember while still dealing Basic or BasicAlt.
                if (m_RangedWeapon.Attributes.StoppingPower >= 3 &&
                    criticalRange &&
                    Random.value < 0.5f)
                {
                    damageInfo.DamageType = EEnemyDamageType.Heavy;
                }
                else
                {
                    if (Random.value < 0.5f)
                    {
                        damageInfo.DamageType = EEnemyDamageType.Basic;
                    }
                    else
                    {
                        damageInfo.DamageType = EEnemyDamageType.BasicAlt;
                    }
                }
            }
            else if (hit.collider.gameObject.tag == LEGS_TAG)
            {
                if (m_RangedWeapon.Attributes.StoppingPower >= 3 &&
                    criticalRange)
                {
                    damageInfo.Dismembered = true;
                    damageInfo.DamageType = EEnemyDamageType.Leg;
                }
                else
                {
                    if (Random.value < 0.5f)
                    {
                        damageInfo.DamageType = EEnemyDamageType.Basic;
                    }
                    else
                    {
                        damageInfo.DamageType = EEnemyDamageType.BasicAlt;
                    }
                }
            }
            else if (hit.collider.gameObject.tag == ENEMY_TAG ||
                hit.collider.gameObject.tag == NPC_TAG)
            {
                // ENEMY_TAG and NPC_TAG hits keep the DamageType and Dismembered values set
                // earlier.
                if (hit.collider.gameObject.tag == ENEMY_TAG)
                {
                    Debug.Log("Why did we hit ENEMY_TAG and not some other collider!?");
                }
            }

            // Any hit on a character stops the shot, so it counts toward the weapon's piercing.
            stopsBullet = true;
            // Every character hit inflicts damage once per call.
            InflictDamage(damageInfo);
        }

        if (ExplosiveRound)
        { 
            // A new explosion is created for every hit passed to Hit, including destructibles and
            // untagged colliders, not only characters.
            Destructible_Explosion splode = Instantiate<Destructible_Explosion>(m_arrowExplosion);
            splode.transform.position = hit.point;

            splode.ActivateDestruction();

            //create a persistent fire VFX underneath after the explosion
            Vector3 fireplaceVFX = splode.transform.position;
            // The fire sits at a fixed height of 0.05, whatever the height of the hit point.
            fireplaceVFX.y = 0.05f;
            SingletonMonoBehaviour<Rust.ObjectPooling.ObjectPool>.Instance.Spawn(m_groundFireVFXPath, fireplaceVFX, Quaternion.identity);
        }

        // False for untagged colliders and for destructibles without a blocking Destructible
        // component.
        return stopsBullet;
    }

    /// <summary>
    /// Builds a fresh object on each call, so edits made in Hit never leak between hits.
    /// </summary>
    protected override DamageInfo GetDamageInfo()
    {
        return new DamageInfo()
        {
            WeaponCategory = EWeaponCategory.Secondary,
            AttackerType = DamageTarget.Player,
            Attacker = Owner,
            WeaponType = m_RangedWeapon.WeaponType,
            WeaponDesc = m_RangedWeaponDesc,
            DamageType = EEnemyDamageType.Basic,
            Dismembered = false,
            ShotID = m_shotID
        };
    }

    /// <summary>
    /// OnPress input fires the launcher once per press rather than while the button is held.
    /// </summary>
    public override InputMessage.InputType GetInputMethod()
    {
        return InputMessage.InputType.OnPress;
    }

    /// <summary>
    /// Draws the shot for two seconds: red up to the accuracy-scaled close range, green from there
    /// to modifiedRange, and four white lines offset by the radius up, down, right and left to
    /// outline the sphere cast.
    /// </summary>
    protected override void DrawDebug(Vector3 start, Vector3 direction, float radius, Color color)
    {
        // red line: critical bias line
        Vector3 end = start + direction * CRIT_RANGE_MAX * ((float)m_RangedWeapon.Accuracy / 100f);
        Vector3 end2 = start + direction * modifiedRange;

        Debug.DrawLine(start, end, color, 2f);
        // green line: miss bias line
        Debug.DrawLine(end, end2, Color.green, 2f);

        // white lines: dimentsions of ray
        Vector3 yOff = new Vector3(0f, radius, 0f);
        Debug.DrawLine(start + yOff, end2 + yOff, Color.white, 2f);

        yOff = new Vector3(0f, -radius, 0f);
        Debug.DrawLine(start + yOff, end2 + yOff, Color.white, 2f);

        yOff = new Vector3(radius, 0f, 0f);
        Debug.DrawLine(start + yOff, end2 + yOff, Color.white, 2f);

        yOff = new Vector3(-radius, 0f, 0f);
        Debug.DrawLine(start + yOff, end2 + yOff, Color.white, 2f);
    }

    #endregion
}
