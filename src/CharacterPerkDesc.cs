/*
 * Asset of perk settings: boolean flags grouped under Events and Rewards, plus integer distance
 * and ammo amounts, all defaulting to off or zero. Instantiate builds a WeaponRangedPerk
 * initialized with this desc and the given owner.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Desc/Item/Perk/CharacterPerk")]
public class CharacterPerkDesc : PerkDesc
{
    /// <summary>
    /// Header attributes only group these fields in the Unity inspector.
    /// </summary>
    [Header("Events")]
    public bool ZombieKill = false;
    public bool ZombieBodyShot = false;
    public bool ZombieHeadShot = false;
    public bool ZombieMeleeKill = false;
    public bool ZombieMeleeCritical = false;
    public bool ZombieMeleeDamage = false;
    public bool CivilianSave = false;
    public bool CivilianKill = false;
    public bool DestructibleDestroyed = false;
    public bool PlayerTakeDamage = false;
    public bool Sharpshooter = false;
    public bool KillStreak = false;
    public bool KillFrenzie = false;

    [Header("Rewards")]
    public bool HealthOnDistance = false;
    public bool IncreasedStruggleMax = false;
    public bool ReloadAtMaxSpeed = false;
    public int BonusDistance = 0;
    public int PrimaryAmmo = 0;
    public int SpecialAmmo = 0;

    public override Item Instantiate(ICharacter owner)
    {
        Boost instance = new WeaponRangedPerk();
        instance.Initialize(this, owner);
        return instance;
    }
}
