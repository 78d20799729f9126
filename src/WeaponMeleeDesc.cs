/*
 * Asset description for melee weapons, holding head-smash and decapitate flags, the melee bone
 * name, per-level damage and critical rows, and a death override. Instantiate builds an
 * initialized WeaponMelee from it.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Desc/Item/Weapon/Melee Weapon")]
public class WeaponMeleeDesc : WeaponDesc
{
    [System.Serializable]
    public class AttributeData
    {
        public int Damage = 1;
        public int Critical = 5;
    }

    public bool m_smashHead;
    public bool m_decapitateHead;
    public string m_meleeBone;
    /// <summary>
    /// Five rows by default, indexed by the weapon's LevelIdx.
    /// </summary>
    public AttributeData[] Attributes = new AttributeData[5];
    public EDeathType m_deathOverride = EDeathType.Struggle;

    public override Item Instantiate(ICharacter owner)
    {
        WeaponMelee weapon = new WeaponMelee();
        weapon.Initialize(this, owner);
        return weapon;
    }

    public string MeleeBone
    {
        get { return m_meleeBone; }
    }
}
