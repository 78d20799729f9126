/*
 * This automatic ranged weapon fires one sphere cast per shot and turns each hit into a
 * DamageInfo. FireWeapon uses the passed target for the first shot of a burst and retargets from
 * the current screen position on later shots. It sends shot start and end events around the cast
 * and passes the hits to ProcessHits. Hit picks the damage type and dismemberment from the tag of
 * the collider struck, the distance, accuracy, stopping power and random rolls. ReadyWeaponForFire
 * and StopFiring reset the burst flags and drive the player's AUTOFIRE and STOPSHOOTING animator
 * parameters.
 */
using UnityEngine;
using System.Collections.Generic;

public class Automatic : WeaponRangedBehaviour
{
    /// <summary>
    /// This is the distance at full accuracy within which hits get the improved crit rolls. Hit and
    /// DrawDebug both scale it by Accuracy/100.
    /// </summary>
    protected const float CRIT_RANGE_MAX = 8;
    /// <summary>
    /// This is used only to extend modifiedRange. Hit uses its own literal 2 for the close-range
    /// headshot roll.
    /// </summary>
    protected const float CLOSE_QUARTERS_RANGE = 2;

    /// <summary>
    /// It is true from the first FireWeapon call until StopFiring resets it, and it makes later
    /// shots retarget from the pointer instead of using the caller's target.
    /// </summary>
    private bool m_continuousFire = false;
    /// <summary>
    /// Each shot sets it, and ReadyWeaponForFire and StopFiring clear it.
    /// </summary>
    private bool m_firedARound = false;
    public virtual bool FiredARound { get { return m_firedARound; } }

    #region Animation Events

    public override void DrawWeapon()
    {
        // nothing to see here..
    }

    public override void SheathWeapon()
    {
        // nothing to see here..
    }

    public override void HandleEvent_CloseWeapon()
    {
        // nothing to see here..
    }

    public override void HandleEvent_OpenWeapon()
    {
        // nothing to see here..
    }

    #endregion

    /// <summary>
    /// This clears a STOPSHOOTING trigger left by an earlier StopFiring that has not yet been
    /// consumed, so the new burst is not ended by it.
    /// </summary>
    public override void ReadyWeaponForFire()
    {
        base.ReadyWeaponForFire();
        m_firedARound = false;
        Game.Instance().Player.Animator.ResetTrigger(PlayerAnimParameters.STOPSHOOTING);
    }
    
    public override void FireWeapon(Vector3 target)
    {
        // On later shots of a burst, the player re-picks a target under the current screen
        // position, and the shot aims at that target's transform.
        if (m_continuousFire)
        {
            Vector3 screenPos = Game.Instance().InputManager.GetCurrentScreenPosition();

            Game.Instance().Player.FindTarget(screenPos);
            target = Game.Instance().Player.TargetTransform.position;
        }

        m_continuousFire = true;
        m_firedARound = true;

        base.FireWeapon(target);

        // The id is taken after base.FireWeapon, so GetDamageInfo, which is called per hit, tags
        // every hit of this shot with the same id.
        m_shotID = Game.Instance().Player.NextShotID;

        SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.PlayerShot_Start);

        Game.Instance().Player.Animator.SetBool(PlayerAnimParameters.AUTOFIRE, true);
        List<GameObject> hitObjects = new List<GameObject>();

        // The cast starts at the owner's position but at the weapon transform's height, so it
        // stays level with the weapon.
        Vector3 start = Owner != null ? Owner.Position : transform.position;
        start.y = transform.position.y;
        Vector3 dir = target - start;
        Vector3 normalizedDir = dir.normalized;

        // The cast radius grows with accuracy. For example, Accuracy 80 gives 0.8 * 0.25 = 0.2 m.
        float radius = m_RangedWeapon.Accuracy / 100.0f * 0.25f;
        // modifiedRange is also read by DrawDebug, so it must be set before the debug draw below.
        modifiedRange = m_RangedWeapon.Attributes.Range;

        // A player not locked in Z gets 2 more metres of range; a missing owner gets none.
        if (Owner != null && Owner.IsPlayer && !(Owner as Controller_Runner).m_lockPositionZ)
        {
            modifiedRange += CLOSE_QUARTERS_RANGE;
        }
        DrawDebug(start, normalizedDir, radius, Color.red);
        // SphereCastAll returns every collider along the sweep, in no guaranteed order.
        RaycastHit[] hits = Physics.SphereCastAll(start, radius, normalizedDir, modifiedRange);
        ProcessHits(hits, ref hitObjects);
        hitObjects.Clear();

        SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.PlayerShot_End);
    }

    /// <summary>
    /// The burst flags are reset only when the player has an Animator; without one,
    /// m_continuousFire stays set and the next shot still retargets.
    /// </summary>
    public override void StopFiring()
    {
        if(Game.Instance().Player.Animator != null)
        {
            Game.Instance().Player.Animator.SetTrigger(PlayerAnimParameters.STOPSHOOTING);
            Game.Instance().Player.Animator.SetBool(PlayerAnimParameters.AUTOFIRE, false);
            m_continuousFire = false;
            m_firedARound = false;
        }
        
    }

    /// <summary>
    /// Hit builds one DamageInfo for a single hit and returns true for any head, body, legs, enemy
    /// or NPC tag and for a Destructible that StopsBullet. It returns false for other hits and
    /// returns false early for an NPC hit by a shot id the MissionTracker already lists.
    /// </summary>
    protected override bool Hit(RaycastHit hit)
    {
        // Distance is measured from the weapon transform, not from the cast start used in
        // FireWeapon.
        float dist = Vector3.Distance(hit.point, transform.position);

        // get the accuracy and turn it into range
        float weaponAccuracy = m_RangedWeapon.Accuracy / 100.0f;
        
        // let's gives some nice round number to work with
        float critRange = CRIT_RANGE_MAX * weaponAccuracy;

        // improved crit chance
        bool critChance = dist < critRange;

        bool stopped = false;
        DamageInfo di = GetDamageInfo();

        // Destructibles are damaged and reported through a DamageEvent directly, without
        // InflictDamage, and return true only if their Destructible component StopsBullet.
        if (hit.collider.gameObject.tag == DESTRUCTABLE_TAG)
        {
            Destruct(hit.collider.gameObject, hit);

            di.VictimType = DamageTarget.Destructible;

            Destructible destructible = hit.collider.gameObject.GetComponent<Destructible>();
            if (destructible != null)
            {
                di.Victim = destructible.gameObject;

                if (destructible.StopsBullet)
                {
                    stopped = true;
                }
            }
            
            SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.DamageEvent, di);
        }
        else if (hit.collider.gameObject.tag == HEAD_TAG
            || hit.collider.gameObject.tag == BODY_TAG
            || hit.collider.gameObject.tag == LEGS_TAG
            || hit.collider.gameObject.tag == ENEMY_TAG
            || hit.collider.gameObject.tag == NPC_TAG)
        {

            // The actor is searched in the parents so a tagged child collider resolves to its
            // owner. VictimType stays unset when no actor, or an actor of another type, is found.
            IActor actor = hit.collider.gameObject.GetComponentInParent<IActor>();

            if (actor != null)
            {
                if (actor is Controller_Enemy)
                {
                    di.VictimType = DamageTarget.Zombie;
                }
                else if (actor is Controller_NPC)
                {
                    di.VictimType = DamageTarget.Civilian;
                    
                    // A civilian hit by a shot whose id the MissionTracker already lists takes no
                    // damage, and the shot is not reported as stopped.
                    if (SingletonMonoBehaviour<MissionTracker>.Instance.GetListShotID() == di.ShotID)
                    {
                        Debug.Log("Do not hit NPC if the shot has already hit a zombie");
                        return(false);
                    }
                }
            }

            
            di.Victim = hit.collider.gameObject;
        

            // A zombie on the ground becomes Critical and dismembered. Every head, body and legs
            // branch below then overwrites the type.
            if(di.VictimType == DamageTarget.Zombie && (actor as Controller_Enemy).IsOnGround())
            {
                di.DamageType = EEnemyDamageType.Critical;
                di.Dismembered = true;
            }

            // In the head branch, the Headshot or Critical chosen here is then adjusted by the
            // crit-range rolls below. Dismemberment is always set first and may be cleared later.
            if (hit.collider.gameObject.tag == HEAD_TAG)
            {
                // Only headshot increase the critical chance (leveled shot affect critical hit)
                if (m_RangedWeapon.Attributes.StoppingPower >= 2 || (dist < 2 && Random.value < 0.5f))
                {
                    di.DamageType = EEnemyDamageType.Critical;
                }
                else
                {
                    di.DamageType = EEnemyDamageType.Headshot;
                }
                di.Dismembered = true;

                // Within crit range, stopping power 3 or more always gives CriticalHeavy, and
                // power 2 gives it with probability equal to accuracy, for example 0.75.
                if (critChance)
                {
                    if (m_RangedWeapon.Attributes.StoppingPower >= 3 || (m_RangedWeapon.Attributes.StoppingPower == 2 && Random.value < weaponAccuracy))
                    {
                        di.DamageType = EEnemyDamageType.CriticalHeavy;
                    }
                }
                else
                {
                    // Outside crit range, a roll above accuracy downgrades the hit. Critical
                    // becomes Heavy and keeps dismemberment only at power 3 or more; Headshot
                    // becomes Basic or BasicAlt without dismemberment. A roll within accuracy
                    // forces Headshot, even over Critical. With accuracy 0.75, the downgrade
                    // happens 25% of the time.
                    if (Random.value > weaponAccuracy)
                    {
                        if(di.DamageType == EEnemyDamageType.Critical)
                        {
                            di.DamageType = EEnemyDamageType.Heavy;

                            if (m_RangedWeapon.Attributes.StoppingPower < 3)
                            {
                                di.Dismembered = false; 
                            }
                        }
                        else if(di.DamageType == EEnemyDamageType.Headshot)
                        {
                            if (Random.value < 0.5f)
                            {
                                di.DamageType = EEnemyDamageType.Basic;
                            }
                            else
                            {
                                di.DamageType = EEnemyDamageType.BasicAlt;
                            }
                            di.Dismembered = false; 
                        }
                    }
                    else
                    {
                        di.DamageType = EEnemyDamageType.Headshot;
                    }
                }
            }
            else if (hit.collider.gameObject.tag == BODY_TAG)
            {
                // Stopping power 3 will get chunks when body is hit
                if (m_RangedWeapon.Attributes.StoppingPower >= 3 && critChance )
                {
                    di.Dismembered = true; 
                }

                // Stopping power 3 may get heavy damage when chest is hit
                if (m_RangedWeapon.Attributes.StoppingPower >= 3 && critChance
                    && Random.value < 0.5f 
                    )
                { 
                    di.DamageType = EEnemyDamageType.Heavy;
                }
                else
                {
                    if(Random.value < 0.5f)
                    {
                        di.DamageType = EEnemyDamageType.Basic;
                    }
                    else
                    {
                        di.DamageType = EEnemyDamageType.BasicAlt;
                    }
                }
            }
            else if (hit.collider.gameObject.tag == LEGS_TAG)
            {
                // Stopping power 3 will get leg loss when legs are hit
                if (m_RangedWeapon.Attributes.StoppingPower >= 3 && critChance )
                {
                    di.Dismembered = true;
                    di.DamageType = EEnemyDamageType.Leg;
                }
                else
                {
                    if(Random.value < 0.5f)
                    {
                        di.DamageType = EEnemyDamageType.Basic;
                    }
                    else
                    {
                        di.DamageType = EEnemyDamageType.BasicAlt;
                    }
                }
            }
            else if (hit.collider.gameObject.tag == ENEMY_TAG || hit.collider.gameObject.tag == NPC_TAG)
            {
                if(hit.collider.gameObject.tag == ENEMY_TAG)
                    Debug.Log("Why did we hit ENEMY_TAG and not some other collider!?");
            }

            // Every actor-tag hit stops the shot and inflicts damage, even when no IActor was
            // found above the collider.
            stopped = true;
            InflictDamage(di);
        }
        return stopped;
    }
    /// <summary>
    /// A fresh instance is made per hit; Hit fills in VictimType and Victim, and ShotID is the
    /// value stored by the latest FireWeapon.
    /// </summary>
    protected override DamageInfo GetDamageInfo()
    {
        return new DamageInfo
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
    public override InputMessage.InputType GetInputMethod()
    {            
        // FORCING OUR USER TO "MASH"
        return InputMessage.InputType.OnPress;        
    }
    /// <summary>
    /// The crit segment is drawn in the given colour and the rest up to modifiedRange in green.
    /// Four lines offset by the radius outline the sphere's sweep, and all lines last 2 seconds.
    /// </summary>
    protected override void DrawDebug(Vector3 start, Vector3 direction, float radius, Color color)
    {
        // This uses the same crit distance as Hit. For example, Accuracy 50 ends the first segment
        // at 4 m.
        Vector3 endCrit = start + (direction * (CRIT_RANGE_MAX * (float)(m_RangedWeapon.Accuracy) / 100.0f));
        Vector3 end = start + (direction * modifiedRange);
        Debug.DrawLine(start, endCrit, color, 2.0f);
        Debug.DrawLine(endCrit, end, Color.green, 2.0f);

        Vector3 radialOffset = new Vector3(0, radius, 0);
        Debug.DrawLine(start + radialOffset, end + radialOffset, Color.white, 2.0f);

        radialOffset = new Vector3(0, -radius, 0);
        Debug.DrawLine(start + radialOffset, end + radialOffset, Color.white, 2.0f);

        radialOffset = new Vector3(radius, 0, 0);
        Debug.DrawLine(start + radialOffset, end + radialOffset, Color.white, 2.0f);

        radialOffset = new Vector3(-radius, 0, 0 );
        Debug.DrawLine(start + radialOffset, end + radialOffset, Color.white, 2.0f);
    }
}
