/*
 * Awards the perk's special rounds to the player's secondary weapon ammo before the base class
 * handles the perk reward.
 */
using UnityEngine;
using Rust;

public class DualAuto9 : DualAutomatic 
{
    protected override void RewardRangedPerk(WeaponRangedPerkDesc rangedPerk, Transform rewardTransform)
    {
        Debug.Log("Dual Auto 9 Perk: Offering Special Ammo");
        Game.Instance().Player.AwardAmmo(rangedPerk.SpecialPerkRounds, AmmoLocation.SecondaryWeapon);
        base.RewardRangedPerk(rangedPerk, rewardTransform);
    }
}
