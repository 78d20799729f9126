using UnityEngine;

///--------------------------
/// <summary>
/// Ranged handgun weapon
/// </summary>
///--------------------------
public class Handgun : WeaponRangedBehaviour
{
    //--------------------------
    // CONST
    //--------------------------
    // Maximum range for a crit shot
    private const float CRIT_RANGE_MAX = 5f;
    // Range within which a head hit may roll a critical
    private const float CLOSE_QUARTERS_RANGE = 1f;

    public override void DrawWeapon()
    {
    }

    public override void SheathWeapon()
    {
    }


    //   ████████ ███    ███ ███████ ███    ██ ████████ ███████
    //   ██       ████  ████ ██      ████   ██    ██    ██
    //   █████    ██ ████ ██ █████   ██ ██  ██    ██    ███████
    //   ██       ██  ██  ██ ██      ██  ██ ██    ██         ██
    //   ████████ ██      ██ ███████ ██   ████    ██    ███████

    #region EVENTS

    public override void HandleEvent_CloseWeapon()
    {
        // Override to stub player weapon animation
    }

    public override void HandleEvent_OpenWeapon()
    {
        // Override to stub player weapon animation
    }
    #endregion

    //   ███████ ████████  █████  ██████  ████████
    //   ██         ██    ██   ██ ██   ██    ██
    //   ███████    ██    ███████ ██████     ██
    //        ██    ██    ██   ██ ██   ██    ██
    //   ███████    ██    ██   ██ ██   ██    ██

    #region START

    protected override void Start()
    {
        base.Start();
    }
    #endregion

    //   ███████ ██ ██████  ███████
    //   ██      ██ ██   ██ ██
    //   █████   ██ ██████  █████
    //   ██      ██ ██   ██ ██
    //   ██      ██ ██   ██ ███████

    #region FIRE

    // Consumes ammo and inflicts pain
    public override void FireWeapon(Vector3 target)
    {
        base.FireWeapon(target);

        // The start and end events bracket every hit processed in this method, so they all belong
        // to one shot.
        SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.PlayerShot_Start);

        System.Collections.Generic.List<GameObject> hitEnemies = new System.Collections.Generic.List<GameObject>();

        // Without an owner the cast starts at the weapon; otherwise it starts at the owner's
        // position.
        Vector3 start = ((Owner != null) ? Owner.Position : transform.position);
        // The cast always starts at the weapon's height, whatever the owner's height.
        start.y = transform.position.y;

        Vector3 vectorToTarget = target - start;
        Vector3 normalizedTarget = vectorToTarget.normalized;

        // The cast widens with accuracy: Accuracy 80 gives a radius of 0.8 * 0.2 = 0.16.
        float radius = (m_RangedWeapon.Accuracy / 100f) * 0.2f;
        modifiedRange = m_RangedWeapon.Attributes.Range;

        // Buff player Z-range
        // This buff is simulating z-range, which also makes it prone to hitting Z-range objects (car)
        if (Owner != null && Owner.IsPlayer && (Owner as Controller_Runner).m_lockPositionZ == false)
        {
            // Only a player not locked on Z gets the extra 2 units. An Accuracy 80 weapon with
            // Range 10 then casts 12.
            modifiedRange += 2f;
        }
        DrawDebug(start, normalizedTarget, radius, Color.red);

        // Grab all colliders in our target vector
        RaycastHit[] hits = Physics.SphereCastAll(start, radius, normalizedTarget, modifiedRange);
        ProcessHits(hits, ref hitEnemies);

        // The list lives for one shot only, so the next shot starts with no enemies recorded.
        hitEnemies.Clear();

        SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.PlayerShot_End);
    }

    protected override bool Hit(RaycastHit hit)
    {
        // This is the straight 3D distance from this weapon's transform to the hit point, not from
        // the cast start.
        float horizontalOffset = Vector3.Distance(hit.point, transform.position);

        // Crits are 5m
        float accuracy = (float)m_RangedWeapon.Accuracy / 100f;
        // The crit range shrinks with accuracy: Accuracy 80 gives 5 * 0.8 = 4 m.
        float maxRange = CRIT_RANGE_MAX * accuracy;

        // The comparison is strict, so a hit exactly at maxRange is outside crit range.
        bool shotInCritRange = horizontalOffset < maxRange;
        bool stopsBullet = false;

        DamageInfo dmgInfo = GetDamageInfo();

        if (hit.collider.gameObject.tag == DESTRUCTABLE_TAG)
        {
            // This just does damage if it has been flagged
            Destruct(hit.collider.gameObject, hit);

            dmgInfo.VictimType = DamageTarget.Destructible;

            Destructible destr = hit.collider.gameObject.GetComponent<Destructible>();
            if (destr != null)
            {
                // Victim is only set when the object has a Destructible component. The damage
                // event below is sent either way.
                dmgInfo.Victim = destr.gameObject;
                if (destr.StopsBullet)
                {
                    // If a destructible stops the bullet, it stops all shotgun pellets
                    stopsBullet = true;
                }
            }
            SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.DamageEvent, dmgInfo);
        }
        else if (hit.collider.gameObject.tag == HEAD_TAG ||
            hit.collider.gameObject.tag == BODY_TAG ||
            hit.collider.gameObject.tag == LEGS_TAG ||
            hit.collider.gameObject.tag == ENEMY_TAG ||
            hit.collider.gameObject.tag == NPC_TAG)
        {
            IActor target = hit.collider.gameObject.GetComponentInParent<IActor>();
            if (target != null)
            {
                if (target is Controller_Enemy)
                {
                    dmgInfo.VictimType = DamageTarget.Zombie;
                }
                else if (target is Controller_NPC)
                {
                    dmgInfo.VictimType = DamageTarget.Civilian;

                    // Disallow hitting NPCs if a shot has already killed a zombie
                    if (MissionTracker.Instance != null && MissionTracker.Instance.GetListShotID() == dmgInfo.ShotID)
                    {
                        Debug.Log("Do not hit NPC if the shot has already hit a zombie");
                        return false;
                    }
                }
            }
            // We do this because Collider could have actually hit a sign (not an actor), but still triggered enemy tag
            // We have no way of recognizing which actor was hit without a very complex look up
            dmgInfo.Victim = hit.collider.gameObject;

            // A grounded zombie is always a dismembering Critical, whichever collider was hit, and
            // skips the head, body and leg rules.
            if (dmgInfo.VictimType == DamageTarget.Zombie && (target as Controller_Enemy).IsOnGround())
            {
                dmgInfo.DamageType = EEnemyDamageType.Critical;
                dmgInfo.Dismembered = true;
            }
            else if (hit.collider.gameObject.tag == HEAD_TAG)
            {
                // 1/2 RNG at close quarters unless StoppingPower 2+ in which case always Critical
                if (m_RangedWeapon.Attributes.StoppingPower >= 2 || ((horizontalOffset < CLOSE_QUARTERS_RANGE) && Random.value < 0.5f))
                {
                    dmgInfo.DamageType = EEnemyDamageType.Critical;
                }
                else
                {
                    dmgInfo.DamageType = EEnemyDamageType.Headshot;
                }
                dmgInfo.Dismembered = true;

                // CritHit based on horizontalOffset
                if (shotInCritRange == true)
                {
                    // x% chance of upgrading Critical to CriticalHeavy
                    // This is so vicious, because you must be near max range
                    // and have a high accuracy to make this happen
                    if (m_RangedWeapon.Attributes.StoppingPower >= 3 || (m_RangedWeapon.Attributes.StoppingPower == 2 && Random.value < accuracy))
                    {
                        dmgInfo.DamageType = EEnemyDamageType.CriticalHeavy;
                    }
                }

                // Not a crit, default "reach" damage
                else
                {
                    // Outside crit range the hit is downgraded with a chance of 1 - accuracy: 0.2
                    // at Accuracy 80.
                    if (Random.value > accuracy)
                    {
                        if (dmgInfo.DamageType == EEnemyDamageType.Critical)
                        {
                            dmgInfo.DamageType = EEnemyDamageType.Heavy;
                        }
                        else if (dmgInfo.DamageType == EEnemyDamageType.Headshot)
                        {
                            // Random variation in missed hits
                            if (Random.value < 0.5f)
                            {
                                dmgInfo.DamageType = EEnemyDamageType.Basic;
                            }
                            else
                            {
                                dmgInfo.DamageType = EEnemyDamageType.BasicAlt;
                            }
                        }

                        // A stopping power greater than 5 is likely to dismember even on faraway hits,
                        // provided one of the previous rules haven't prevented dismemberment
                        if (m_RangedWeapon.Attributes.StoppingPower < 3 || (m_RangedWeapon.Attributes.StoppingPower < 6 && Random.value < 0.5f))
                        {
                            dmgInfo.Dismembered = false;
                        }
                    }

                    // Is where "definitely hit the head" is picked
                    else
                    {
                        // This also turns a Critical from StoppingPower 2+ back into a plain
                        // Headshot when the shot is outside crit range.
                        dmgInfo.DamageType = EEnemyDamageType.Headshot;
                    }
                }
            }

            // Hit Body Not Head
            else if (hit.collider.gameObject.tag == BODY_TAG)
            {
                // Body hits can dismember if the weapon has a high enough Stopping Power rating (and if the crit hit chance is true)
                if (m_RangedWeapon.Attributes.StoppingPower >= 3 && shotInCritRange == true)
                {
                    dmgInfo.Dismembered = true;
                }
                // This roll is separate from the one above, so a body hit can dismember and still
                // deal Basic or BasicAlt.
                if (m_RangedWeapon.Attributes.StoppingPower >= 3 && shotInCritRange == true && Random.value < 0.5f)
                {
                    dmgInfo.DamageType = EEnemyDamageType.Heavy;
                }
                else if (Random.value < 0.5f)
                {
                    dmgInfo.DamageType = EEnemyDamageType.Basic;
                }
                else
                {
                    dmgInfo.DamageType = EEnemyDamageType.BasicAlt;
                }
            }

            // Hit Leg Bone
            else if (hit.collider.gameObject.tag == LEGS_TAG)
            {
                // Leg hits can dismember if the weapon has a high enough Stopping Power rating (and if the crit hit chance is true)
                if (m_RangedWeapon.Attributes.StoppingPower >= 3 && shotInCritRange == true)
                {
                    dmgInfo.Dismembered = true;
                    dmgInfo.DamageType = EEnemyDamageType.Leg;
                }
                else if (Random.value < 0.5f)
                {
                    dmgInfo.DamageType = EEnemyDamageType.Basic;
                }
                else
                {
                    dmgInfo.DamageType = EEnemyDamageType.BasicAlt;
                }
            }

            // Hit Humanoid (NPC or Enemy) - no difference between these, handled during damage
            else if (hit.collider.gameObject.tag == ENEMY_TAG || hit.collider.gameObject.tag == NPC_TAG)
            {
                if (hit.collider.gameObject.tag == ENEMY_TAG)
                {
                    Debug.Log("Why did we hit ENEMY_TAG and not some other collider!?");
                }
                // Do nothing, do not process any crits
                // Target controller already has plenty of code to handle "vagueness" of these hits
            }

            // "Sure nuff we hit something"
            stopsBullet = true;

            InflictDamage(dmgInfo);
        }
        // Untagged colliders and destructibles without StopsBullet return false, so later hits in
        // the cast are still processed.
        return stopsBullet;
    }
    #endregion

    //   ███████ ████████ ██████  ███████
    //   ██         ██    ██   ██ ██
    //   ███████    ██    ██████  █████
    //        ██    ██    ██   ██ ██
    //   ███████    ██    ██   ██ ███████

    #region STUFF

    protected override void DrawDebug(Vector3 start, Vector3 direction, float radius, Color color)
    {

        // This marks the same crit distance that Hit computes. Crit range is drawn in the given
        // colour, and the rest of the cast range in green.
        Vector3 critTarget = start + (direction * CRIT_RANGE_MAX) * ((float)m_RangedWeapon.Accuracy / 100f);
        Vector3 midTarget = start + direction * modifiedRange;

        // For debuggin, leave here
        Debug.DrawLine(start, critTarget, color, 2.0f);
        Debug.DrawLine(critTarget, midTarget, UnityEngine.Color.green, 2.0f);

        // Outline the cast radius
        UnityEngine.Vector3 cornerOffset = new UnityEngine.Vector3(0, radius, 0);
        Debug.DrawLine(start + cornerOffset, midTarget + cornerOffset, UnityEngine.Color.white, 2.0f);

        cornerOffset = new UnityEngine.Vector3(0, -radius, 0);
        Debug.DrawLine(start + cornerOffset, midTarget + cornerOffset, UnityEngine.Color.white, 2.0f);

        cornerOffset = new UnityEngine.Vector3(radius, 0, 0);
        Debug.DrawLine(start + cornerOffset, midTarget + cornerOffset, UnityEngine.Color.white, 2.0f);

        cornerOffset = new UnityEngine.Vector3(-radius, 0, 0);
        Debug.DrawLine(start + cornerOffset, midTarget + cornerOffset, UnityEngine.Color.white, 2.0f);
    }
    #endregion
}
