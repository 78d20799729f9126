/*
 * Melee weapon item whose damage and critical values come from its description's attribute row for
 * the current level plus bonuses that can be changed at runtime.
 */
using UnityEngine;

public class WeaponMelee : Weapon
{
    public int CriticalOverride { get; set; }
    public WeaponMeleeDesc WeaponMeleeDesc { get; protected set; }
    public int DamageBonus { get; set; }
    public int CriticalBonus { get; set; }
    public int Damage { get { return Attributes.Damage + DamageBonus; } }
    public int Critical { get { return Attributes.Critical + CriticalBonus; } }

    public WeaponMeleeDesc.AttributeData Attributes
    {
        get
        {
            // Returns null when LevelIdx is at or past the array length. Damage and Critical read
            // this row directly, so they need a level inside the array.
            if ( LevelIdx < WeaponMeleeDesc.Attributes.Length)
                return WeaponMeleeDesc.Attributes[LevelIdx];
            return null;
        }
    }

    public override void Initialize(ItemDesc desc, ICharacter owner)
    {
        base.Initialize(desc, owner);
        // The cast throws if the description is not a WeaponMeleeDesc; the typed description is
        // stored after base initialization.
        WeaponMeleeDesc = (WeaponMeleeDesc)desc;
    }

    public override void PostInit()
    {
        
    }
}
