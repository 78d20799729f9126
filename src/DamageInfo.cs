using UnityEngine;

/// <summary>
/// Describes one damage event between attacker and victim, with the weapon and how the hit landed.
/// </summary>
public class DamageInfo
{
    /// <summary>
    /// Who is dealing the damage?
    /// </summary>
    public DamageTarget AttackerType
    {
        get; set;
    }

    /// <summary>
    /// The attacker
    /// </summary>
    public IActor Attacker
    {
        get; set;
    }

    /// <summary>
    /// Who is taking the damage?
    /// </summary>
    public DamageTarget VictimType
    {
        get; set;
    }

    /// <summary>
    /// The victim
    /// </summary>
    public GameObject Victim
    {
        get; set;
    }

    /// <summary>
    /// The weapon used to deal the damage
    /// </summary>
    public WeaponDesc WeaponDesc
    {
        get; set;
    }

    /// <summary>
    /// The type of weapon used.
    /// </summary>
    public EWeaponType WeaponType
    {
        get; set;
    }

    /// <summary>
    /// The type of enemy damage dealt
    /// </summary>
    public EEnemyDamageType DamageType
    {
        get; set;
    }

    /// <summary>
    /// The actual weapon category
    /// </summary>
    public EWeaponCategory WeaponCategory
    {
        get; set;
    }

    /// <summary>
    /// This amount of damage to apply
    /// </summary>
    public int DamageAmount
    {
        get; set;
    }

    /// <summary>
    /// True, if the victim was dismembered
    /// </summary>
    public bool Dismembered
    {
        get; set;
    }

    /// <summary>
    /// True, if we shot off the runners arm
    /// </summary>
    public bool LostArm
    {
        get; set;
    }

    /// <summary>
    /// True if the runner saved a civilian
    /// </summary>
    public bool SavedCivilian
    {
        get; set;
    }

    /// <summary>
    /// True if the victim died due to this damage.
    /// </summary>
    public bool VictimKilled
    {
        get; set;
    }

    /// <summary>
    /// Tracks which shot was fired for precise weapon accuracy
    /// </summary>
    public int ShotID
    {
        get; set;
    }

    /// <summary>
    /// Used for alt fire (critshots)
    /// </summary>
    public bool AltFire
    {
        get; set;
    }

    /// <summary>
    /// used to force a headshot
    /// </summary>
    public bool ForceHeadshot
    {
        get; set;
    }

    /// <summary>
    /// Was this a headshot?
    /// </summary>
    public bool IsHeadshot
    {
        // A headshot needs both a ranged weapon and a critical or headshot damage type, unless
        // ForceHeadshot is set, which counts without a weapon.
        get
        {
            bool isShot = false;
            // The ranged cast fails for melee weapons, so a melee critical is never a headshot
            // unless forced.
            if (WeaponDesc != null && WeaponDesc as WeaponRangedDesc != null)
            {
                isShot = true;
            }

            bool damageIsHeadshot = (DamageType == EEnemyDamageType.Critical ||
                DamageType == EEnemyDamageType.CriticalHeavy ||
                DamageType == EEnemyDamageType.Headshot ||
                DamageType == EEnemyDamageType.HeadshotShotgun);

            return (isShot && damageIsHeadshot) || ForceHeadshot;
        }
    }

    /// <summary>
    /// Was this melee damage?
    /// </summary>
    public bool IsMelee
    {
        // A melee hit needs both a melee weapon and a melee-style damage type; with no WeaponDesc
        // it is always false.
        get
        {
            bool isMelee = false;
            if(WeaponDesc != null && WeaponDesc as WeaponMeleeDesc != null)
            {
                isMelee = true;
            }

            // Critical and Headshot types also count as melee here, so a melee weapon hit of
            // either kind is both melee and, if forced, a headshot.
            bool damageIsMelee = (DamageType == EEnemyDamageType.Critical ||
                DamageType == EEnemyDamageType.CriticalHeavy ||
                DamageType == EEnemyDamageType.Headshot ||
                DamageType == EEnemyDamageType.CriticalMelee ||
                DamageType == EEnemyDamageType.Melee ||
                DamageType == EEnemyDamageType.MeleeDecapitate ||
                DamageType == EEnemyDamageType.Punch);

            return isMelee && damageIsMelee;
        }
    }
}
