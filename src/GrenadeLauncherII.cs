/*
 * Fires a grenade launcher shot as a sphere cast from the owner toward a target point and turns
 * each collider struck into damage, a detonation and a ground fire effect. FireWeapon sets the
 * shot width from accuracy and stores the reach in modifiedRange, then hands the cast results to
 * ProcessHits. When no enemy is recorded, it passes the first cast result to Hit. Hit picks a
 * damage type from the collider tag, distance and accuracy, then spawns the explosion prefab and
 * pooled ground fire at the impact point. DrawDebug reads the same modifiedRange, so it must run
 * after FireWeapon sets it.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Grenade Launcher Tier 2.
/// </summary>
public class GrenadeLauncherII : WeaponRangedBehaviour
{
    /// <summary>
    /// Base reach of the critical zone, scaled by accuracy in Hit and DrawDebug: at accuracy 60 the
    /// zone ends 4.8 units out.
    /// </summary>
    protected const float CRIT_RANGE_MAX = 8.0f;
    /// <summary>
    /// Extra cast reach given to a player runner whose Z position is not locked, e.g. a range of 10
    /// becomes 12.
    /// </summary>
    protected const float CLOSE_QUARTERS_RANGE = 2.0f;
    public virtual bool FiredARound
    {
        get { return m_firedARound; }
    }

    private bool m_continuousFire = false;
    private bool ExplosiveRound = true;
    private bool m_firedARound = false;

    /// <summary>
    /// Prefab cloned once per Hit call and detonated at the impact point.
    /// </summary>
    public Destructible_Explosion m_arrowExplosion;
    /// <summary>
    /// Resource path handed to the object pool to spawn the ground fire effect under each
    /// detonation.
    /// </summary>
    [ResourcePathString]
    [SerializeField]
    protected string m_groundFireVFXPath;

    public override void DrawWeapon()
    {

    }

    public override void SheathWeapon()
    {

    }

    public override void HandleEvent_CloseWeapon()
    {
        //Do nothing
    }

    public override void HandleEvent_OpenWeapon()
    {
        //Do nothing
    }

    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Do a SphereCast from start to target
    /// </summary>
    public override void FireWeapon(Vector3 target)
    {
        base.FireWeapon(target);

        // Shot start and end events bracket all hit processing, so listeners see every damage
        // event from this shot between them.
        SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.PlayerShot_Start, null);

        List<GameObject> hitEnemies = new List<GameObject>();

        // Falls back to the weapon's own position when there is no owner, but always casts at the
        // weapon's height so the sphere travels level with the muzzle.
        Vector3 start = Owner != null ? Owner.Position : transform.position;
        start.y = transform.position.y;

        Vector3 direction = target - start;

        Vector3 dirNormalized = direction.normalized;

        // Accuracy is a percentage that sets the sphere radius: accuracy 50 gives 0.5 * 0.3 = 0.15
        // units.
        float radius = ((float)m_RangedWeapon.Accuracy / 100) * 0.3f;
        // modifiedRange is a field, so it is reset from the weapon range on each shot before the
        // runner bonus is added; otherwise the bonus would build up over shots.
        modifiedRange = m_RangedWeapon.Attributes.Range;

        // Owner is null checked here, like the start position above, and a player owner is only
        // cast to Controller_Runner when it is one.
        if (Owner != null && Owner.IsPlayer && Owner is Controller_Runner && !(Owner as Controller_Runner).m_lockPositionZ)
        {
            modifiedRange = modifiedRange + CLOSE_QUARTERS_RANGE;
        }

        DrawDebug(start, dirNormalized, radius, Color.red);
        // Collects every collider along the path up to modifiedRange, not just the first, so
        // ProcessHits can act on several targets.
        RaycastHit[] hits = Physics.SphereCastAll(start, radius, dirNormalized, modifiedRange);

        ProcessHits(hits, ref hitEnemies);

        // hit nothing
        if (hitEnemies.Count == 0 && hits.Length > 0)
        {
            // Runs only when the cast touched something but hitEnemies stayed empty, so a shot
            // into scenery still reaches Hit and detonates.
            Hit(hits[0]);  //  Hit anything that would stop our shot(if we've hit anything at all)
        }
        hitEnemies.Clear();

        SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.PlayerShot_End, null);
    }

    protected override bool Hit(RaycastHit hit)
    {
        // Distance is measured from the weapon, not the cast start. With accuracy 75 the critical
        // range is 8 * 0.75 = 6, so a hit 5 units away counts as close quarters.
        float distanceToHit = Vector3.Distance(hit.point, transform.position);
        float accuracy = (float)m_RangedWeapon.Accuracy / 100;
        float critRange = CRIT_RANGE_MAX * accuracy;
        bool closeQuarters = distanceToHit < critRange;

        // Only a destructible flagged to stop bullets or any actor hit sets this, and the caller
        // receives it as the result.
        bool stopBullet = false;
        DamageInfo damageInfo = GetDamageInfo();
        // Destructibles are broken and reported through a damage event instead of InflictDamage.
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
                    //this should not hit anything else really, it's a massve explosion!
                    stopBullet = true;
                }
            }
            SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.DamageEvent, damageInfo);

        }
        else if (hit.collider.gameObject.tag == HEAD_TAG || hit.collider.gameObject.tag == BODY_TAG || hit.collider.gameObject.tag == LEGS_TAG ||
            hit.collider.gameObject.tag == ENEMY_TAG || hit.collider.gameObject.tag == NPC_TAG)
        {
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
                    // If the mission tracker's listed shot ID equals this shot's ID, the civilian
                    // is spared and the method returns early, which also skips the explosion
                    // below.
                    if (SingletonMonoBehaviour<MissionTracker>.Instance.GetListShotID() == damageInfo.ShotID)
                    {
                        Debug.Log("Do not hit NPC if the shot has already hit a zombie");
                        return false;
                    }
                }
            }
            damageInfo.Victim = hit.collider.gameObject;

            // A grounded zombie becomes a dismembered Critical. The head, body and leg branches
            // below overwrite the type, so only the Dismembered flag carries through for those
            // tags.
            if (damageInfo.VictimType == DamageTarget.Zombie && (actor as Controller_Enemy).IsOnGround())
            {
                damageInfo.DamageType = EEnemyDamageType.Critical;
                damageInfo.Dismembered = true;
            }

            if (hit.collider.gameObject.tag == HEAD_TAG)
            {
                // First pick for a head hit: Critical when stopping power is at least 2, or within
                // 2 units on a coin flip; otherwise Headshot.
                if (m_RangedWeapon.Attributes.StoppingPower >= 2 || (distanceToHit < 2.0f && UnityEngine.Random.value < 0.5f))
                {
                    damageInfo.DamageType = EEnemyDamageType.Critical;
                }
                else
                {
                    damageInfo.DamageType = EEnemyDamageType.Headshot;
                }
                damageInfo.Dismembered = true;

                // Inside the critical range, stopping power 3 or more always upgrades to
                // CriticalHeavy, and stopping power 2 upgrades with chance equal to accuracy.
                if (closeQuarters)
                {
                    if (m_RangedWeapon.Attributes.StoppingPower >= 3 || (m_RangedWeapon.Attributes.StoppingPower == 2 && UnityEngine.Random.value < accuracy))
                    {
                        damageInfo.DamageType = EEnemyDamageType.CriticalHeavy;
                    }
                }
                else
                {
                    // Beyond the critical range, the roll fails with chance 1 - accuracy and
                    // downgrades the pick. A passing roll forces Headshot, so a Critical pick
                    // never survives at this distance.
                    if (UnityEngine.Random.value > accuracy)
                    {
                        if (damageInfo.DamageType == EEnemyDamageType.Critical)
                        {
                            damageInfo.DamageType = EEnemyDamageType.Heavy;
                        }
                        else if (damageInfo.DamageType == EEnemyDamageType.Headshot)
                        {
                            if (UnityEngine.Random.value < 0.5f)
                            {
                                damageInfo.DamageType = EEnemyDamageType.Basic;
                            }
                            else
                            {
                                damageInfo.DamageType = EEnemyDamageType.BasicAlt;
                            }
                        }
                    }
                    else
                    {
                        damageInfo.DamageType = EEnemyDamageType.Headshot;
                    }
                }
            }
            else if (hit.collider.gameObject.tag == BODY_TAG)
            {
                // Body hits are always Heavy, regardless of distance or accuracy.
                damageInfo.DamageType = EEnemyDamageType.Heavy;
            }
            else if (hit.collider.gameObject.tag == LEGS_TAG)
            {
                // Leg hits only count as Leg damage inside the critical range, and are Heavy
                // otherwise.
                if (closeQuarters)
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

            // Any actor hit ends the shot, whatever its tag.
            stopBullet = true;
            InflictDamage(damageInfo);
        }


        // ExplosiveRound starts true and is not changed in this class, so every Hit that reaches
        // here detonates, whether it struck scenery, a destructible or an actor.
        if (ExplosiveRound)
        {

            Destructible_Explosion explosion = (Destructible_Explosion)Instantiate(m_arrowExplosion);
            explosion.transform.position = hit.point;
            explosion.ActivateDestruction();

            //Create ground fire AoE
            var firePos = explosion.transform.position;
            // Flattens the effect to ground level, just above zero to sit on the floor, while
            // keeping the impact's X and Z.
            firePos.y = 0.05f; //put the fireAoE on the ground
            SingletonMonoBehaviour<Rust.ObjectPooling.ObjectPool>.Instance.Spawn(m_groundFireVFXPath, firePos, Quaternion.identity);

        }

        return stopBullet;
    }

    protected override void DrawDebug(Vector3 start, Vector3 direction, float radius, Color color)
    {
		// Red marks the accuracy-scaled critical range and green the rest of the reach up to
		// modifiedRange. Each line stays visible for 2 seconds.
		Vector3 critRangeEnd = start + (direction * CRIT_RANGE_MAX * (float)m_RangedWeapon.Accuracy / 100);
        Vector3 end = start + (direction * modifiedRange);

        Debug.DrawLine(start, critRangeEnd, color, 2f);
        Debug.DrawLine(critRangeEnd, end, Color.green, 2f);

        // Four white lines offset up, down, right and left by the radius outline the width the
        // sphere cast sweeps.
        Vector3 lineBuffer = new Vector3(0, radius, 0);
        Debug.DrawLine(start + lineBuffer, end + lineBuffer, Color.white, 2f);
        lineBuffer = new Vector3(0, -radius, 0);
        Debug.DrawLine(start + lineBuffer, end + lineBuffer, Color.white, 2f);
        lineBuffer = new Vector3(radius, 0, 0);
        Debug.DrawLine(start + lineBuffer, end + lineBuffer, Color.white, 2f);
        lineBuffer = new Vector3(-radius, 0, 0);
        Debug.DrawLine(start + lineBuffer, end + lineBuffer, Color.white, 2f);
    }
}
