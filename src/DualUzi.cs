/*
 * Adds a lucky-rounds perk to the dual automatic: the reward sets a round count, each shot spends
 * one, and while the perk is active, damaged destructibles that have a random pickup give cash.
 */
using UnityEngine;

public class DualUzi : DualAutomatic
{
    public int LuckyRounds;
    private bool Lucky;
    public override void FireWeapon(Vector3 target)
    {
        // E.g. with 3 rounds, shots one to three count down to 0 and the fourth clears Lucky
        // before firing.
        if (LuckyRounds > 0)
            LuckyRounds--;
        else
        {
            Lucky = false;
        }

        base.FireWeapon(target);
    }

    protected override void HandleDamageEvent(DamageInfo damageInfo)
    {
        base.HandleDamageEvent(damageInfo);
        // Checked after the base handling has run.
        if (Lucky == true && damageInfo.VictimType == DamageTarget.Destructible)
        {
            PickupRandom randomPickupDrop = damageInfo.Victim.GetComponent(typeof(PickupRandom)) as PickupRandom;
            if (randomPickupDrop != null)
            {
                randomPickupDrop.ForceCashReward();
            }
        }
    }

    protected override void RewardRangedPerk(WeaponRangedPerkDesc rangedPerk, Transform rewardTransform)
    {
        Debug.Log("Dual Uzi Perk: Lucky Rounds");
        // Both are set before the base reward runs.
        LuckyRounds = rangedPerk.SpecialPerkRounds;
        Lucky = true;
        base.RewardRangedPerk(rangedPerk, rewardTransform);
    }
}
