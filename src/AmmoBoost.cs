/*
 * Applies an AmmoBoostDesc to the player's ranged weapons. BeginBoost subscribes a handler to the
 * game's weapon-start event, the handler adds ammo and clip bonuses by slot, and EndBoost
 * unsubscribes it. BeginBoost must run first, because it sets the desc field that both the handler
 * and EndBoost read.
 */
using UnityEngine;

[System.Serializable]
public class AmmoBoost : Boost
{
    AmmoBoostDesc desc;

    public override void BeginBoost()
    {
        desc = Desc as AmmoBoostDesc;
        // A Desc of any other type leaves desc null, so no handler is attached and EndBoost also
        // does nothing.
        if (desc == null)
        {
            return;
        }

        Game.Instance().OnPlayerWeaponStartEvent += AmmoBoost_OnPlayerWeaponStartEvent;
    }

    void AmmoBoost_OnPlayerWeaponStartEvent(WeaponBehaviour obj)
    {
        WeaponRangedBehaviour wpn = obj as WeaponRangedBehaviour;
        if (wpn != null)
        {
            switch (wpn.RangedWeapon.EquipmentSlot)
            {
                case EEquipmentSlot.PrimaryWeapon:
                    {
                        wpn.RangedWeapon.BonusAmmo += desc.ExtraPrimaryAmmo;
                        wpn.RangedWeapon.BonusClipSize += desc.ExtraPrimaryClipSize;
                        Game.Instance().Player.m_accessoryDropIncrease += desc.AccessoryDropChance;
                    }
                    break;
                case EEquipmentSlot.SpecialWeapon:
                    {
                        wpn.RangedWeapon.BonusAmmo += desc.ExtraSpecialAmmo;
                        wpn.RangedWeapon.BonusClipSize += desc.ExtraSpecialClipSize;
                    }
                    break;
            }

            // This checks the weapon's total clip bonus, so a bonus from any source triggers the
            // reload, even for slots this boost skips.
            if (wpn.RangedWeapon.BonusClipSize > 0)
            {
                wpn.RangedWeapon.Reload(wpn.RangedWeapon.ClipSize);
            }
        }
    }

    public override void EndBoost()
    {
        if (desc == null)
        {
            return;
        }

        Game.Instance().OnPlayerWeaponStartEvent -= AmmoBoost_OnPlayerWeaponStartEvent;
    }

}
