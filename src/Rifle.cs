/*
 * Fires one hitscan shot as a single sphere sweep along the aim line and turns each struck
 * collider into damage. FireWeapon builds the sweep from the owner's ground position at the
 * weapon's height and sizes it by Accuracy and range. It then passes the results to the base
 * ProcessHits between the shot start and end events. Hit handles one RaycastHit: it sorts the
 * victim by tag, picks a damage type from body zone, distance and random rolls, and returns
 * whether the bullet stopped. DrawDebug reads modifiedRange, which FireWeapon sets, so it must run
 * after that assignment.
 */
using UnityEngine;
using System.Collections.Generic;

public class Rifle : WeaponRangedBehaviour
{
    #region VARIABLES
    /// <summary>
    /// Crit-zone length in world units at Accuracy 100; Hit and DrawDebug scale it by Accuracy/100,
    /// so Accuracy 80 gives 8 units.
    /// </summary>
    private const float CRIT_RANGE_MAX = 10.0f;
    private const float CLOSE_QUARTERS_RANGE = 1.0f;
    #endregion

    #region CONSTRUCTOR
    public Rifle()
    {
    }
    #endregion

    #region MEMBER_FUNCTIONS
    /// <summary>
    /// These four overrides do nothing and do not call the base, so drawing, sheathing and the
    /// open/close events have no effect on this weapon object.
    /// </summary>
    public override void DrawWeapon()
    {
    }

    public override void SheathWeapon()
    {
    }

    public override void HandleEvent_CloseWeapon()
    {
    }

    public override void HandleEvent_OpenWeapon()
    {
    }
    #endregion

    #region MONOBEHAVIOUR_FUNCTIONS
    protected override void Start()
    {
        base.Start();
    }
    #endregion

    #region WEAPONRANGEDBEHAVIOUR_FUNCTIONS
    public override void FireWeapon(Vector3 target)
    {
        base.FireWeapon(target);
        SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.PlayerShot_Start, null);

        List<GameObject> hitList = new List<GameObject>();
        Vector3 startPosition = (Owner != null) ? Owner.Position : transform.position;
        startPosition.y = transform.position.y; //Controller_NPC seems to cause a raycast from below the ground, so we ignore its height

        Vector3 aimDir = target - startPosition;
        Vector3 normDir = aimDir.normalized;

        // Sweep radius grows with Accuracy: 0.3 units at 100, 0.24 at 80.
        float maxSpreadRadius = (m_RangedWeapon.Accuracy/100.0f) * 0.3f;

        // Reset from the base range on every shot, so the player bonus below never accumulates
        // across shots.
        modifiedRange = m_RangedWeapon.Attributes.Range;
        // The range bonus applies only to a player owner that is a Controller_Runner; a missing
        // owner gets no bonus.
        if (Owner != null && Owner.IsPlayer && Owner is Controller_Runner && !(Owner as Controller_Runner).m_lockPositionZ)
           modifiedRange += 2;

        DrawDebug(startPosition, normDir, maxSpreadRadius, Color.red);

        RaycastHit[] hits = Physics.SphereCastAll(startPosition, maxSpreadRadius, normDir, modifiedRange);
        ProcessHits(hits, ref hitList);

        hitList.Clear();

        SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.PlayerShot_End, null);
    }

    protected override bool Hit(RaycastHit hit)
    {
        // Distance is taken from the weapon's own transform, not from the sweep start.
        float distance = Vector3.Distance(hit.point, transform.position);
        float accuracy = (m_RangedWeapon.Accuracy / 100.0f);
        float critRange = CRIT_RANGE_MAX * accuracy;

        // With Accuracy 80 critRange is 8, so a hit 6 units away is a crit and one 9 units away is
        // not.
        bool isCrit = (distance < critRange);
        bool bulletStopped = false;

        DamageInfo damageInfo = GetDamageInfo();

        // Destructibles go through Destruct and a direct DamageEvent rather than InflictDamage,
        // and they stop the bullet only when StopsBullet is set.
        if (hit.collider.gameObject.tag == DESTRUCTABLE_TAG)
        {
            Destruct(hit.collider.gameObject, hit);
            damageInfo.VictimType = DamageTarget.Destructible;

            Destructible destructible = hit.collider.gameObject.GetComponent<Destructible>();
            if (destructible != null)
            {
                damageInfo.Victim = destructible.gameObject;

                if (destructible.StopsBullet)
                    bulletStopped = true;
            }

            SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.DamageEvent, damageInfo);
        }
        else if (hit.collider.gameObject.tag == HEAD_TAG ||
                 hit.collider.gameObject.tag == BODY_TAG ||
                 hit.collider.gameObject.tag == LEGS_TAG ||
                 hit.collider.gameObject.tag == ENEMY_TAG||
                 hit.collider.gameObject.tag == NPC_TAG)
        {
            // The search starts at the struck collider and moves up through its parents, so
            // body-part colliders resolve to their character; with no actor the victim type stays
            // as GetDamageInfo set it.
            IActor actor = hit.collider.gameObject.GetComponentInParent<IActor>();

            if (actor != null)
            {
                if (actor is Controller_Enemy)
                {
                    damageInfo.VictimType = DamageTarget.Zombie;
                }
                else if (actor is Controller_NPC)
                {
                    damageInfo.VictimType = DamageTarget.Civilian;

                    // An NPC hit is skipped without damage when the mission tracker's list shot ID
                    // equals this shot's ID; it returns false, so the shot continues.
                    if (SingletonMonoBehaviour<MissionTracker>.Instance.GetListShotID() == damageInfo.ShotID)
                    {
                        Debug.Log("Do not hit NPC if the shot has already hit a zombie");
                        return false;
                    }
                }
            }

            damageInfo.Victim = hit.collider.gameObject;

            // The head, body and legs branches below overwrite DamageType, so this Critical
            // survives only on ENEMY_TAG and NPC_TAG colliders, while Dismembered stays set.
            if (damageInfo.VictimType == DamageTarget.Zombie && (actor as Controller_Enemy).IsOnGround())
            {
                damageInfo.DamageType = EEnemyDamageType.Critical;
                damageInfo.Dismembered = true;
            }

            if (hit.collider.gameObject.tag == HEAD_TAG)
            {
                // Base head result: Critical at StoppingPower 2 or more, or on a 50% roll within 1
                // unit; otherwise Headshot.
                if (m_RangedWeapon.Attributes.StoppingPower >= 2 || (distance < 1.0f && Random.value < 0.5f))
                {
                    damageInfo.DamageType = EEnemyDamageType.Critical;
                }
                else
                {
                    damageInfo.DamageType = EEnemyDamageType.Headshot;
                }
                damageInfo.Dismembered = true;

                // Inside the crit zone the result can only rise to CriticalHeavy: always at
                // StoppingPower 3 or more, and with probability accuracy at exactly 2.
                if (isCrit)
                {
                    if (m_RangedWeapon.Attributes.StoppingPower >= 3 || (m_RangedWeapon.Attributes.StoppingPower == 2 && Random.value < accuracy))
                    {
                        damageInfo.DamageType = EEnemyDamageType.CriticalHeavy;
                    }
                }
                else
                {
                    // Beyond the crit zone, with probability 1 - accuracy (20% at Accuracy 80),
                    // Critical drops to Heavy and Headshot drops to Basic or BasicAlt at even
                    // odds; otherwise the type is forced to Headshot, even from Critical.
                    if (Random.value > accuracy)
                    {
                        if (damageInfo.DamageType == EEnemyDamageType.Critical)
                        {
                            damageInfo.DamageType = EEnemyDamageType.Heavy;
                        }
                        else if (damageInfo.DamageType == EEnemyDamageType.Headshot)
                        {
                            if (Random.value < 0.5f)
                                damageInfo.DamageType = EEnemyDamageType.Basic;
                            else
                                damageInfo.DamageType = EEnemyDamageType.BasicAlt;
                        }
                    }
                    else
                        damageInfo.DamageType = EEnemyDamageType.Headshot;
                }
            }
            else if (hit.collider.gameObject.tag == BODY_TAG)
            {
                damageInfo.DamageType = EEnemyDamageType.Heavy;
            }
            else if (hit.collider.gameObject.tag == LEGS_TAG)
            {
                if (isCrit)
                {
                    damageInfo.DamageType = EEnemyDamageType.Leg;
                }
                else
                {
                    damageInfo.DamageType = EEnemyDamageType.Heavy;
                }
            }
            else if (hit.collider.gameObject.tag == ENEMY_TAG || hit.collider.gameObject.tag == NPC_TAG)
            {
                if (hit.collider.gameObject.tag == ENEMY_TAG)
                    Debug.Log("Why did we hit ENEMY_TAG and not some other collider!?");
            }

            // Every tagged character hit that reaches this point stops the bullet and is damaged,
            // whichever branch ran above.
            bulletStopped = true;
            InflictDamage(damageInfo);
        }

        return bulletStopped;
    }
    #endregion

    #region HELPER_FUNCTIONS
    protected override void DrawDebug(Vector3 start, Vector3 direction, float radius, Color color)
    {
        // Red runs to the crit distance and green continues to modifiedRange. Four white lines,
        // offset up, down, right and left by the radius, outline the sweep; all lines last 2
        // seconds.
        Vector3 critVect = start + direction * CRIT_RANGE_MAX * m_RangedWeapon.Accuracy / 100;
        Vector3 endVect = start + direction * modifiedRange;

        Debug.DrawLine(start, critVect, color, 2.0f);
        Debug.DrawLine(critVect, endVect, Color.green, 2.0f);
        Vector3 rad = new Vector3(0.0f, radius, 0.0f);
        Debug.DrawLine(start + rad, endVect + rad, Color.white, 2.0f);
        rad = new Vector3(0.0f, -radius, 0.0f);
        Debug.DrawLine(start + rad, endVect + rad, Color.white, 2.0f);
        rad = new Vector3(radius, 0.0f, 0.0f);
        Debug.DrawLine(start + rad, endVect + rad, Color.white, 2.0f);
        rad = new Vector3(-radius, 0.0f, 0.0f);
        Debug.DrawLine(start + rad, endVect + rad, Color.white, 2.0f);
    }
    #endregion
}
