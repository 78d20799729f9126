/*
 * Boost that attaches a handler to the game's weapon-start event in BeginBoost and detaches it in
 * EndBoost. Both steps happen only when its Desc is a CharacterPerkDesc.
 */
using UnityEngine;

[System.Serializable]
public class CharacterPerk : Boost
{
    CharacterPerkDesc desc;

    public override void BeginBoost()
    {
        desc = Desc as CharacterPerkDesc;
        // desc stays null for other desc types, and EndBoost relies on that to skip the
        // unsubscribe.
        if (desc == null)
        {
            return;
        }

        Game.Instance().OnPlayerWeaponStartEvent += WeaponBoost_OnPlayerWeaponStartEvent;
    }

    public override void EndBoost()
    {
        if (desc == null)
        {
            return;
        }

        Game.Instance().OnPlayerWeaponStartEvent -= WeaponBoost_OnPlayerWeaponStartEvent;
    }

    void WeaponBoost_OnPlayerWeaponStartEvent(WeaponBehaviour obj)
    {
    }

    void WeaponRangedBoost_OnPlayerDamageEvent(ref int damage, DamageType damageType)
    {
    }

}
