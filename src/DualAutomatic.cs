/*
 * Drives a two-handed automatic weapon: it counts the rounds in the current burst, picks which of
 * the two guns shows the muzzle flash, and sorts each raycast hit into a damage tier. The burst
 * count is zeroed by ReadyWeaponForFire and StopFiring and raised after each FireWeapon, and
 * FiredARound turns true once three rounds are counted. SetAimDirection keeps the current and
 * previous aim so the effect code can follow backward aim. Hit starts from GetDamageInfo, fills in
 * the victim and tier, then either sends a destructible damage event or inflicts damage.
 */
using Rust.ObjectPooling;
using UnityEngine;

public class DualAutomatic : Automatic
{
    /// <summary>
    /// Written only through SetAimDirection; PlayWeaponEffects reads it to send backward-aim
    /// flashes to the second gun.
    /// </summary>
    private EAimState CurrentAimState;
    private EAimState LastAimState;

    public override bool FiredARound
    {
        // Because the count restarts with each burst, this is true from the third counted shot on,
        // e.g. 3 >= 3.
        get { return m_numShotsFired >= 3; }
    }
    /// <summary>
    /// Rounds in the current burst, zeroed by ReadyWeaponForFire and StopFiring and raised after
    /// each base FireWeapon.
    /// </summary>
    private int m_numShotsFired = 0;
    public int RoundsFiredInBurst
    {
        get { return m_numShotsFired; }
    }

    public EAimState LastAimDirection 
    { 
        get { return LastAimState; } 
    }

    #region public - technical

    public void SetAimDirection(EAimState direction)
    {
        // The current aim moves into the last aim before it is overwritten, so LastAimDirection
        // reports the value from one call earlier.
        LastAimState = CurrentAimState;
        CurrentAimState = direction;
    }
    #endregion

    public override void ReadyWeaponForFire()
    {
        // Zeroed before the base call, so each readied burst counts from zero.
        m_numShotsFired = 0;
        base.ReadyWeaponForFire();
    }

    public override void PlayWeaponEffects()
    {
        if (m_muzzleSfx != null)
        {
            m_muzzleSfx.Play(transform);
        }

        // The sound has already played, so with no effect path a shot gets sound only.
        if (string.IsNullOrEmpty(m_muzzleVfxPath))
            return;

        // Starts at this weapon's own muzzle and changes only in the cases below.
        GameObject muzzle = m_muzzleSocket;
        // Side and Uphill come from the owner's AimState, not from the locally stored aim, and the
        // owner is cast to Controller_Runner.
        if ((Owner as Controller_Runner).AimState == (int)EAimState.Side || (Owner as Controller_Runner).AimState == (int)EAimState.Uphill)
        {
            // Alternates the flash between the guns: an odd count (1, 3, ...) uses the second
            // gun's socket, an even count uses this one.
            if (m_numShotsFired % 2 == 1)
            {
                var weapon = Weapon.DrawnWeaponDual.GetComponent<WeaponBehaviour>();
                if (weapon != null)
                {
                    muzzle = weapon.MuzzleSocket;
                }
            }
        }
        else if (CurrentAimState == EAimState.Backward)
        {
            // When aiming backward, every flash comes from the second gun, whatever the count.
            var weapon = Weapon.DrawnWeaponDual.GetComponent<WeaponBehaviour>();
            if (weapon != null)
            {
                muzzle = weapon.MuzzleSocket;
            }
        }



        // The effect is taken from the shared pool at the chosen muzzle's position and rotation.
        GameObject go = SingletonMonoBehaviour<ObjectPool>.Instance.Spawn(m_muzzleVfxPath, muzzle.transform.position, muzzle.transform.rotation);

        if (go != null)
        {
            ParticleSystem particleSystem = go.GetComponent<ParticleSystem>();
            if (particleSystem != null)
            {
                // A pooled object may still hold particles from its last use, so it is stopped,
                // cleared, toggled off, moved to the muzzle, toggled on and replayed to start
                // fresh there.
                particleSystem.Stop(true);
                particleSystem.Clear(true);
                particleSystem.gameObject.SetActive(false);
                particleSystem.transform.position = muzzle.transform.position;
                particleSystem.transform.rotation = muzzle.transform.rotation;
                particleSystem.gameObject.SetActive(true);
                particleSystem.Play(true);
            }
        }
    }

    public override void FireWeapon(Vector3 target)
    {
        base.FireWeapon(target);
        // Counted after the base shot completes; this count drives the flash alternation and
        // FiredARound.
        m_numShotsFired++;
    }

    public override void StopFiring()
    {
        base.StopFiring();
        // Zeroed after the base stop, so the next burst starts from zero.
        m_numShotsFired = 0;
    }

    protected override bool Hit(RaycastHit hit)
    {
        float aimDistance = Vector3.Distance(hit.point, transform.position);
        // Accuracy is read as a percentage, e.g. 50 gives 0.5 and a close range of 4.0 units, so a
        // hit 3 units away counts as close.
        float accuracyFactor = (((float)m_RangedWeapon.Accuracy) / 100f);
        float maximumShotgunRange = 8.0f * accuracyFactor;
        bool wasCriticalShotgunRange = (aimDistance < maximumShotgunRange);

        // Stays false for untagged colliders and for destructibles that do not stop bullets.
        bool stopBullet = false;

        DamageInfo damageInfo = GetDamageInfo();

        if (hit.collider.gameObject.tag == DESTRUCTABLE_TAG)
        {
            // Destruct runs before the component lookup, and the damage event is sent even when no
            // Destructible component is found.
            Destruct(hit.collider.gameObject, hit);
            damageInfo.VictimType = DamageTarget.Destructible;
            Destructible destructible = (Destructible)hit.collider.gameObject.GetComponent(typeof(Destructible));
            if (destructible != null)
            {
                damageInfo.Victim = destructible.gameObject;

                if (destructible.StopsBullet)
                    stopBullet = true;
            }
            SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.DamageEvent, damageInfo);
        }
        else if (hit.collider.gameObject.tag == HEAD_TAG || hit.collider.gameObject.tag == BODY_TAG || hit.collider.gameObject.tag == LEGS_TAG || hit.collider.gameObject.tag == ENEMY_TAG || hit.collider.gameObject.tag == NPC_TAG)
        {
            IActor victim = hit.collider.gameObject.GetComponentInParent<IActor>();
            Controller_Enemy ctrlEnemy = victim as Controller_Enemy;
            if (victim != null)
            {
                if (victim is Controller_Enemy)
                {
                    damageInfo.VictimType = DamageTarget.Zombie;
                }
                else if (victim is Controller_NPC)
                {
                    damageInfo.VictimType = DamageTarget.Civilian;

                    // An NPC is skipped when the tracker's shot ID equals this shot's ID: the
                    // method returns false and no damage is inflicted.
                    if (SingletonMonoBehaviour<MissionTracker>.Instance.GetListShotID() == damageInfo.ShotID)
                    {
                        Debug.Log("Do not hit NPC if the shot has already hit a zombie");
                        return false;
                    }
                }
            }
            // The victim recorded is the struck collider's object, such as a body part, not the
            // actor found above.
            damageInfo.Victim = hit.collider.gameObject;
            if (damageInfo.VictimType == DamageTarget.Zombie)
            {
                // A grounded zombie starts as Critical, but the body-part branches below may
                // overwrite it.
                if ((victim as Controller_Enemy).IsOnGround())
                {
                    damageInfo.DamageType = EEnemyDamageType.Critical;
                }
            }

            // Head checks run in order: close range, then an enemy at one hit point, then an
            // accuracy roll; e.g. with a factor of 0.8, about 20% of rolls fall into the random
            // tiers.
            if (hit.collider.gameObject.tag == HEAD_TAG)
            {
                if (wasCriticalShotgunRange)
                {
                    damageInfo.DamageType = EEnemyDamageType.CriticalShotgun;
                }
                else if (ctrlEnemy != null && ctrlEnemy.HitPoints == 1)
                {
                    damageInfo.DamageType = EEnemyDamageType.CriticalHeavy;
                }
                else if (Random.value > accuracyFactor)
                {
                    // Each Random.value is a fresh roll, giving Heavy 1/2, Basic 1/4 and BasicAlt
                    // 1/4 within this branch.
                    if (Random.value < 0.5f)
                    {
                        damageInfo.DamageType = EEnemyDamageType.Heavy;
                    }
                    else if (Random.value < 0.5f)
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
                // An enemy at one hit point gets Headshot; otherwise the split is Heavy 1/2, Basic
                // 1/4, BasicAlt 1/4.
                if (ctrlEnemy != null && ctrlEnemy.HitPoints == 1)
                {
                    damageInfo.DamageType = EEnemyDamageType.Headshot;
                }
                else if (Random.value < 0.5f)
                {
                    damageInfo.DamageType = EEnemyDamageType.Heavy;
                }
                else if (Random.value < 0.5f)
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
                // A close hit is always Leg; otherwise the chances are Leg 1/2, Heavy 1/4, Basic
                // 1/8 and BasicAlt 1/8.
                if (wasCriticalShotgunRange || Random.value < 0.5f)
                {
                    damageInfo.DamageType = EEnemyDamageType.Leg;
                }
                else if (Random.value < 0.5f)
                {
                    damageInfo.DamageType = EEnemyDamageType.Heavy;
                }
                else if (Random.value < 0.5f)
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
                // These tags keep the default Basic, or Critical from the grounded check.
                if (hit.collider.gameObject.tag == ENEMY_TAG)
                {
                    Debug.Log("Why did we hit ENEMY_TAG and not some other collider!?");
                }
            }

            // Any hit on a body-part, enemy or NPC tag that gets this far stops the bullet and
            // inflicts damage.
            stopBullet = true;
            InflictDamage(damageInfo);
        }

        return stopBullet;
    }

    protected override DamageInfo GetDamageInfo()
    {
        // Each hit gets a new DamageInfo; ShotID ties together the hits of one shot, which the NPC
        // check above compares.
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
