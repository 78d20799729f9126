/*
 * Asset that holds AmmoBoost's per-slot ammo and clip bonuses and its drop-chance increase.
 * Instantiate returns an AmmoBoost initialized with this desc and the owner.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Desc/Item/Boost/AmmoBoost")]
public class AmmoBoostDesc : BoostDesc
{
    public int ExtraPrimaryAmmo = 0;
    public int ExtraSpecialAmmo = 0;
    public int ExtraPrimaryClipSize = 0;
    public int ExtraSpecialClipSize = 0;
    public float AccessoryDropChance = 0.0f;
    public override Item Instantiate(ICharacter owner)
    {
        Boost instance = new AmmoBoost();
        instance.Initialize(this, owner);
        return instance;
    }

}
