/*
 * Fires a spread of rays whose count depends on StoppingPower and turns each struck collider into
 * shotgun damage. FireWeapon clears the per-shot actor list, then for each ray builds a direction
 * from a fixed or random offset, casts it and hands the hits to the base ProcessHits, clearing the
 * hit list between rays. Hit consults m_hitActors, which lasts across all rays of one shot. Later
 * pellets that reach an actor already hit get stronger damage types, or a chance to break off a
 * part if the actor is dead. The draw, sheath and open/close overrides toggle renderers and the
 * animator, and GetDamageInfo marks every hit as a Secondary weapon.
 */
using UnityEngine;
using System.Collections.Generic;

public class Shotgun : WeaponRangedBehaviour
{
    #region VARIABLES
    /// <summary>
    /// Crit-zone length at Accuracy 100, scaled by Accuracy/100: Accuracy 80 gives 1.6 units,
    /// longer than the 1-unit close range, while below Accuracy 50 it is shorter.
    /// </summary>
    private const float CRIT_RANGE_MAX = 2.0f;
    private const float CLOSE_QUARTERS_RANGE = 1.0f;

    public Animator animator;
    public List<Renderer> m_mesh;

    /// <summary>
    /// Actors struck by earlier rays of the current shot; the list is cleared at the start of each
    /// FireWeapon and added to in Hit.
    /// </summary>
    private List<IActor> m_hitActors = new List<IActor>();
    #endregion

    #region CONSTRUCTOR
    public Shotgun()
    {
    }
    #endregion

    #region MEMBER_FUNCTIONS
    /// <summary>
    /// Only the renderers in m_mesh are switched and the GameObject stays active; m_mesh must be
    /// non-null.
    /// </summary>
    public override void SheathWeapon()
    {
        for (int i = 0; i < m_mesh.Count; ++i)
        {
            m_mesh[i].enabled = false;
        }
    }

    public override void DrawWeapon()
    {
        for (int i = 0; i < m_mesh.Count; ++i)
        {
            m_mesh[i].enabled = true;
        }
    }

    public override void HandleEvent_OpenWeapon()
    {
        if (animator != null)
        {
            animator.SetBool("Reload", true);
        }
    }

    public override void HandleEvent_CloseWeapon()
    {
        if (animator != null)
        {
            animator.SetBool("Reload", false);
        }
    }
    #endregion

    #region WEAPONRANGEDBEHAVIOUR_FUNCTIONS
    public override void FireWeapon(Vector3 target)
    {
        base.FireWeapon(target);
        SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.PlayerShot_Start, null);

        m_hitActors.Clear();
        List<GameObject> hitList = new List<GameObject>();
        Vector3 startPosition = (Owner != null) ? Owner.Position : transform.position;
        startPosition.y = transform.position.y; //Controller_NPC seems to cause a raycast from below the ground, so we ignore its height

        Vector3 aimDir = target - startPosition;
        Vector3 normDir = aimDir.normalized;

        float maxSpreadRadius = (m_RangedWeapon.Accuracy/100.0f) * 0.5f;

        modifiedRange = m_RangedWeapon.Attributes.Range;
        // A player owner gets one extra unit of range unless m_lockPositionZ is set on it as a
        // Controller_Runner.
        if (Owner != null && Owner.IsPlayer && !(Owner as Controller_Runner).m_lockPositionZ)
            modifiedRange += 1;
        // Spread angle in degrees shrinks as Accuracy rises: 30 at 0, 6 at 80, and 0 at 100, where
        // every ray coincides with the center.
        float maxSpread = 30 * (1 - m_RangedWeapon.Accuracy/100.0f);

        int StoppingPower = m_RangedWeapon.Attributes.StoppingPower;
        for (int i = 0; i < (StoppingPower * 3); ++i) //StoppingPower 2, 6 rays, Stopping power 1, 3 rays
        {
            Vector3 direction = normDir;
            // Rays 1 and 2 are the fixed side edges at plus and minus maxSpread yaw; rays from 3
            // on get a random yaw within 80% of maxSpread and a random Z rotation within half of
            // it.
            if(i == 1)
            {
                direction = Quaternion.Euler(new Vector3(0, maxSpread, 0)) * direction;
            }
            else if (i == 2)
            {
                direction = Quaternion.Euler(new Vector3(0, -maxSpread, 0)) * direction;
            }
            else if (i > 2)
            {
                direction = Quaternion.Euler(new Vector3(0.0f, Random.Range(-maxSpread * 0.8f, maxSpread * 0.8f), Random.Range(-maxSpread/2, maxSpread/2))) * direction;
            }

            // The center ray is split into a short 2-unit sphere sweep near the muzzle and then a
            // thin ray from 2 units out over modifiedRange, so its reach is modifiedRange + 2.
            if (i == 0)
            {
                RaycastHit[] hits = Physics.SphereCastAll(startPosition, maxSpreadRadius, direction, 2);
                ProcessHits(hits, ref hitList);

                hits = Physics.RaycastAll(startPosition + (direction * 2), direction, modifiedRange);
                ProcessHits(hits, ref hitList);

                DrawDebug(startPosition, direction, maxSpreadRadius, Color.red);
            }
            else
            {
                RaycastHit[] hits = Physics.RaycastAll(startPosition, direction, modifiedRange);
                ProcessHits(hits, ref hitList);

                DrawDebug(startPosition, direction, 0, Color.gray);
            }

            // Clearing per ray lets each ray process colliders on its own, while m_hitActors keeps
            // tracking actors across rays.
            hitList.Clear();

        }


        if (animator != null)
        {
            animator.SetBool("Reload", false);
            animator.SetTrigger("Shoot");
        }

        SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.PlayerShot_End, null);
    }

    protected override bool Hit(RaycastHit hit)
    {
        float distance = Vector3.Distance(hit.point, transform.position);
        float accuracy = (m_RangedWeapon.Accuracy / 100.0f);
        float critRange = CRIT_RANGE_MAX * accuracy;

        // At Accuracy 80 critRange is 1.6, so a hit at 1.2 units is a crit but not close, and one
        // at 0.8 is both.
        bool isCrit = (distance <critRange);
        bool isClose = (distance < 1.0f);

        bool bulletStopped = false;
        bool wasHit = false;

        IActor actor = hit.collider.gameObject.GetComponentInParent(typeof(IActor)) as IActor;
        if (actor != null)
        {
            if (m_hitActors.Contains(actor))
                wasHit = true;

            //ignore if actor has been killed (i.e. was hit by another shot)
            if (actor.IsDead || actor.HitPoints <= 0)
            {
                // A dead actor already hit earlier in this shot may, at 35% odds and only if it is
                // an enemy, lose a random part pushed away from the weapon; a DamageEvent is sent
                // only if a part actually came off.
                if (wasHit)
                {
                    Controller_Enemy enemy = actor as Controller_Enemy;
                    if (enemy != null && Random.value < 0.35f)
                    {
                        Vector3 direction = enemy.transform.position - this.transform.position;
                        if (enemy.BreakOffRandomPart(direction * 75.0f, 100) != null)
                        {
                            DamageInfo damageInf = new DamageInfo();
                            damageInf.AttackerType = DamageTarget.Player;
                            damageInf.VictimType = DamageTarget.Zombie;
                            damageInf.DamageType = EEnemyDamageType.Dummy;
                            damageInf.Dismembered = true;
                            damageInf.LostArm = true;

                            SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.DamageEvent, damageInf);
                        }
                    }
                }

                // Every dead actor returns false, so it never stops the ray and takes no further
                // damage.
                return false;
            }
        }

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
                    bulletStopped = true;
            }

            SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.DamageEvent, damageInfo);
         }
         else if (hit.collider.gameObject.tag == HEAD_TAG ||
                  hit.collider.gameObject.tag == BODY_TAG ||
                  hit.collider.gameObject.tag == LEGS_TAG ||
                  hit.collider.gameObject.tag == ENEMY_TAG ||
                  hit.collider.gameObject.tag == NPC_TAG)
        {
            if (actor != null)
            {
                if (actor is Controller_Enemy)
                {
                    damageInfo.VictimType = DamageTarget.Zombie;
                }
                else if (actor is Controller_NPC)
                {
                    damageInfo.VictimType = DamageTarget.Civilian;

                    // An NPC hit is skipped when the mission tracker's list shot ID equals this
                    // shot's ID; it returns false before the actor is added to m_hitActors.
                    if (SingletonMonoBehaviour<MissionTracker>.Instance.GetListShotID() == damageInfo.ShotID)
                    {
                        Debug.Log("Do not hit NPC if the shot has already hit a zombie");
                        return false;
                    }
                }
            }

            damageInfo.Victim = hit.collider.gameObject;

            // Every zone branch below overwrites this DamageType, so only the Dismembered flag set
            // here survives.
            if (damageInfo.VictimType == DamageTarget.Zombie && (actor as Controller_Enemy).IsOnGround())
            {
                damageInfo.DamageType = EEnemyDamageType.Critical;
                damageInfo.Dismembered = true;
            }

            //NOTE: SHOTGUNS DO NOT USE CRITICALHEAVY
            if (hit.collider.gameObject.tag == HEAD_TAG)
            {
                // Head: a repeat hit from the same shot is Critical. Within close range or the
                // crit zone it is CriticalShotgun with dismemberment; farther out that result
                // comes with probability accuracy, else HeadshotShotgun.
                if (wasHit)
                {
                    damageInfo.DamageType = EEnemyDamageType.Critical;
                }
                else if (isClose || isCrit)
                {
                    damageInfo.DamageType = EEnemyDamageType.CriticalShotgun;
                    damageInfo.Dismembered = true;
                }
                else
                {
                    if (Random.value < (m_RangedWeapon.Accuracy / 100.0f))
                    {
                        damageInfo.DamageType = EEnemyDamageType.CriticalShotgun;
                        damageInfo.Dismembered = true;
                    }
                    else
                        damageInfo.DamageType = EEnemyDamageType.HeadshotShotgun;
                }
            }
            else if (hit.collider.gameObject.tag == BODY_TAG)
            {
                // Body priority is repeat hit Critical, then close CriticalShotgun, then crit zone
                // Shotgun, else Heavy; body hits add no dismemberment here.
                if (wasHit)
                {
                    damageInfo.DamageType = EEnemyDamageType.Critical;
                }
                else if (isClose)
                {
                    damageInfo.DamageType = EEnemyDamageType.CriticalShotgun;
                }
                else if (isCrit)
                {
                    damageInfo.DamageType = EEnemyDamageType.Shotgun;
                }
                else
                {
                    damageInfo.DamageType = EEnemyDamageType.Heavy;
                }
            }
            else if (hit.collider.gameObject.tag == LEGS_TAG)
            {
                if(wasHit)
                {
                    damageInfo.DamageType = EEnemyDamageType.Critical;
                }
                if (isClose)
                {
                    damageInfo.DamageType = EEnemyDamageType.CriticalShotgun;
                }
                if (isCrit)
                {
                    damageInfo.DamageType = EEnemyDamageType.Shotgun;
                }
                else
                {
                    damageInfo.DamageType = EEnemyDamageType.Leg;
                }
            }
            else if (hit.collider.gameObject.tag == ENEMY_TAG || hit.collider.gameObject.tag == NPC_TAG)
            {
                damageInfo.DamageType = EEnemyDamageType.Basic;
            }

            // Later rays of this shot see this actor as already hit, which upgrades their damage
            // or, once it is dead, allows the part break-off above.
            m_hitActors.Add(actor);

            bulletStopped = true;
            InflictDamage(damageInfo);
        }

        return bulletStopped;
    }

    /// <summary>
    /// Every shotgun hit starts as a Secondary-category, Basic, non-dismembered player attack
    /// carrying the current m_shotID, which the NPC check compares against.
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
    #endregion

    #region HELPER_FUNCTIONS
    protected override void DrawDebug(Vector3 start, Vector3 direction, float radius, Color color)
    {
        // Only the red center ray gets the crit and range segments and, with a positive radius,
        // four white lines out to CLOSE_QUARTERS_RANGE. Any other color draws one line over
        // modifiedRange, and all lines last 2 seconds.
        Vector3 critVect = start + direction * CRIT_RANGE_MAX * m_RangedWeapon.Accuracy / 100;
        Vector3 endVect = start + direction * modifiedRange;

        Vector3 closeVect = start + direction * CLOSE_QUARTERS_RANGE;

        if (color == Color.red)
        {
            Debug.DrawLine(start, critVect, color, 2.0f);
            Debug.DrawLine(critVect, endVect, Color.green, 2.0f);

            if (radius > 0)
            {
                Vector3 rad = new Vector3(0.0f, radius, 0.0f);
                Debug.DrawLine(start + rad, closeVect + rad, Color.white, 2.0f);
                rad = new Vector3(0.0f, -radius, 0.0f);
                Debug.DrawLine(start + rad, closeVect + rad, Color.white, 2.0f);
                rad = new Vector3(radius, 0.0f, 0.0f);
                Debug.DrawLine(start + rad, closeVect + rad, Color.white, 2.0f);
                rad = new Vector3(-radius, 0.0f, 0.0f);
                Debug.DrawLine(start + rad, closeVect + rad, Color.white, 2.0f);
            }
        }
        else
        {
            Debug.DrawLine(start, endVect, color, 2.0f);
        }
    }
    #endregion
}
