/*
 * Turns an automatic weapon into a minigun that counts shots, plays spin-up and spin-down
 * animation and sound, and keeps its clip topped up from reserve. ReadyWeaponForFire resets the
 * shot count, FireWeapon increments it after the base shot, and FiredARound reports true once five
 * shots have gone out. Hit replaces the base damage rules with tag-, distance- and hit-point-based
 * random damage types. Shots never explode.
 */
using UnityEngine;

/// <summary>
/// Minigun, yes.
/// </summary>
public class Minigun : Automatic
{
    public Animator m_animator;

    [SerializeField]
    protected AudioEventRandom m_fireSFXStart;
    [SerializeField]
    protected AudioEventRandom m_fireSFXEnd;

    /// <summary>
    /// Shots fired since the last ReadyWeaponForFire, which is the only place it is reset.
    /// </summary>
    private int m_numShotsFired = 0;

    public override bool FiredARound
    {
        get
        {
            // Stays false for the first four shots of an engagement, so a short tap does not count
            // as having fired.
            return m_numShotsFired >= 5;
        }
    }

    public override void ReadyWeaponForFire()
    {
        // Resets the count before base readying so each engagement is counted from zero.
        m_numShotsFired = 0;
        if (m_animator != null)
        {
            m_animator.SetTrigger("Shoot");
        }

        if (m_fireSFXStart != null)
        {
            m_fireSFXStart.Play(null);
        }

        base.ReadyWeaponForFire();
    }

    protected void Update()
    {
        //make sure we don't empty the clip
        if (RangedWeapon.ReserveAmmo > 0 && RangedWeapon.CurrentClip < RangedWeapon.ClipSize)
        {
            // Called every frame while the clip is below capacity and reserve remains, so the clip
            // refills from reserve during and between bursts.
            RangedWeapon.ForceReloadOne();
        }
    }
    
    /// <summary>
    /// Track number of shots per engagement.
    /// </summary>
    public override void FireWeapon(Vector3 target)
    {
        base.FireWeapon(target);
        // Counted after the base shot, so the fifth call to FireWeapon makes FiredARound true.
        m_numShotsFired++;
    }

    public override void StopFiring()
    {
        base.StopFiring();

        if (m_animator != null)
        {
            m_animator.SetTrigger("StopShooting");
        }

        if (m_fireSFXEnd != null)
        {
            m_fireSFXEnd.Play(null);
        }
    }

    /// <summary>
    /// Overridden from regular SMG for critical and damage types.
    /// </summary>
    protected override bool Hit(RaycastHit hit)
    {
        float distanceToHit = Vector3.Distance(hit.point, transform.position);
        float accuracy = (float)m_RangedWeapon.Accuracy / 100;
        // Uses a fixed 8 units scaled by accuracy: accuracy 50 gives a 4 unit close-quarters zone.
        float critRange = 8f * accuracy;
        bool closeQuarters = distanceToHit < critRange;

        bool stopBullet = false;
        DamageInfo damageInfo = GetDamageInfo();
        if (hit.collider.gameObject.tag == DESTRUCTABLE_TAG)
        {

            Destruct(hit.collider.gameObject, hit);
            damageInfo.VictimType = DamageTarget.Destructible;

            Destructible destructible = hit.collider.gameObject.GetComponent<Destructible>();
            if(destructible != null)
			{
                damageInfo.Victim = destructible.gameObject;

				if (destructible.StopsBullet == true)
				{
					stopBullet = true;
				}
			}
            SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.DamageEvent, damageInfo);

        }
        else if (hit.collider.gameObject.tag == HEAD_TAG || hit.collider.gameObject.tag == BODY_TAG || hit.collider.gameObject.tag == LEGS_TAG ||
            hit.collider.gameObject.tag == ENEMY_TAG || hit.collider.gameObject.tag == NPC_TAG)
        {
            IActor actor = hit.collider.gameObject.GetComponentInParent<IActor>();
            // Null for civilians and other non-enemy actors, which makes the hit-point checks
            // below skip them.
            Controller_Enemy enemy = actor as Controller_Enemy;

            if (actor != null)
            {
                if (actor is Controller_Enemy)
                {
                    damageInfo.VictimType = DamageTarget.Zombie;
                }
                else if (actor is Controller_NPC)
                {
                    damageInfo.VictimType = DamageTarget.Civilian;
                    if (SingletonMonoBehaviour<MissionTracker>.Instance.GetListShotID() == damageInfo.ShotID)
                    {
                        Debug.Log("Do not hit NPC if the shot has already hit a zombie");
                        return false;
                    }
                }
            }
            damageInfo.Victim = hit.collider.gameObject;

            // Grounded zombies start at Critical, but every head, body and leg branch below
            // replaces the type.
            if(damageInfo.VictimType == DamageTarget.Zombie && (actor as Controller_Enemy).IsOnGround())
            {
                damageInfo.DamageType = EEnemyDamageType.Critical;
            }

            if (hit.collider.gameObject.tag == HEAD_TAG)
            {
                // Close range wins outright, then a one-hit-point enemy. Otherwise a roll above
                // accuracy gives Heavy 50%, Basic 25% or BasicAlt 25%, and a roll at or below
                // accuracy gives Critical.
                if (closeQuarters)
                {
                    damageInfo.DamageType = EEnemyDamageType.CriticalShotgun;
                }
                else if (enemy != null && enemy.HitPoints == 1)
                {
                    damageInfo.DamageType = EEnemyDamageType.CriticalHeavy;
                }
                else if (UnityEngine.Random.value > accuracy)
                {
                    
                    // The second roll is independent, so each Basic variant gets half of the
                    // remaining half, i.e. 25% each.
                    if (UnityEngine.Random.value < 0.5f)
                    {
                       damageInfo.DamageType = EEnemyDamageType.Heavy;
                    }
                    else if(UnityEngine.Random.value < 0.5f)
                    {
                        damageInfo.DamageType = EEnemyDamageType.Basic;
                    }
                    else
                    {
                       damageInfo.DamageType = EEnemyDamageType.BasicAlt;
                      
                    }
                }
                else
                {
                    damageInfo.DamageType = EEnemyDamageType.Critical;
                }
            }
            else if (hit.collider.gameObject.tag == BODY_TAG)
            {
                // An enemy on its last hit point always gets Headshot from a body hit; others get
                // Heavy 50%, Basic 25% or BasicAlt 25%.
                if(enemy != null && enemy.HitPoints == 1)
				{
                    damageInfo.DamageType = EEnemyDamageType.Headshot;
                }
                else if (UnityEngine.Random.value < 0.5f)
                {
                    damageInfo.DamageType = EEnemyDamageType.Heavy;
                }
                else if (UnityEngine.Random.value < 0.5f)
                {
                    damageInfo.DamageType = EEnemyDamageType.Basic;
                }
                else
                {
                    damageInfo.DamageType = EEnemyDamageType.BasicAlt;
                }
            }
            else if (hit.collider.gameObject.tag == LEGS_TAG)
            {
                // Legs give Leg at close range or on a coin flip. The other half of shots splits
                // into Heavy 25%, Basic 12.5% and BasicAlt 12.5% overall.
                if (closeQuarters || UnityEngine.Random.value < 0.5f)
                {
                    damageInfo.DamageType = EEnemyDamageType.Leg;
                }
                else if (UnityEngine.Random.value < 0.5f)
                {
                    damageInfo.DamageType = EEnemyDamageType.Heavy;
                }
                else if (UnityEngine.Random.value < 0.5f)
                {
                    damageInfo.DamageType = EEnemyDamageType.Basic;
                }
                else
                {
                    damageInfo.DamageType = EEnemyDamageType.BasicAlt;
				}
			}
			else if (hit.collider.gameObject.tag == ENEMY_TAG || hit.collider.gameObject.tag == NPC_TAG)
			{
				if (hit.collider.gameObject.tag == ENEMY_TAG)
					Debug.Log("Why did we hit ENEMY_TAG and not some other collider!?");
			}

			// Any actor hit stops the bullet before damage is applied.
			stopBullet = true;
            InflictDamage(damageInfo);

        }

        // Unlike the grenade launcher, no explosion is spawned, so only destructibles and actors
        // are affected.
        return stopBullet;
    }

	protected override DamageInfo GetDamageInfo()
	{
		// Every shot defaults to Basic damage with dismemberment enabled, and Hit overwrites the
		// type per tag.
		return new DamageInfo
		{
			WeaponCategory = EWeaponCategory.Secondary,
			AttackerType = DamageTarget.Player,
			Attacker = Owner,
			WeaponType = m_RangedWeapon.WeaponType,
			WeaponDesc = m_RangedWeaponDesc,
			DamageType = EEnemyDamageType.Basic,
			Dismembered = true,
			ShotID = m_shotID
		};
	}
}
