/*
 * Grants extra rewards while a boost is active by hooking game events. BeginBoost reads the
 * ExperienceBoostDesc and subscribes a handler only for each bonus that is positive. EndBoost
 * undoes those same subscriptions and the distance multiplier change. Kill bonuses are added to
 * player experience, while rescue and destructible bonuses go through the cash pickup path.
 * BeginBoost must run before EndBoost, because EndBoost relies on the descriptor that BeginBoost
 * caches.
 */
using UnityEngine;

[System.Serializable]
public class ExperienceBoost : Boost
{
    /// <summary>
    /// Cached in BeginBoost. If Desc is not an ExperienceBoostDesc it stays null, and then both
    /// BeginBoost and EndBoost return without doing anything.
    /// </summary>
    ExperienceBoostDesc desc;
	public ExperienceBoost () : base ()
    {
    }
    public override void BeginBoost()
    {
        desc = Desc as ExperienceBoostDesc;
        if (desc == null)
        {
            return;
        }

        if (desc.KillExperienceBonus > 0 || desc.MeleeKillExperienceBonus > 0 || desc.HeadshotExperienceBonus > 0)
            Game.Instance().OnPlayerKillEvent += ExperienceBoost_OnPlayerKillEvent;
        if (desc.DestructableExperienceBonus > 0)
            Game.Instance().OnDestructibleDestroyedEvent += ExperienceBoost_OnDestructibleDestroyedEvent;
        if (desc.CivSaveExperienceBonus > 0)
            Game.Instance().OnRescueEvent += ExperienceBoost_OnRescueEvent;
        // The bonus is added rather than assigned, so EndBoost can subtract the same amount and
        // several boosts can stack. For example, a multiple of 1 with a 0.5 bonus becomes 1.5
        // until EndBoost runs.
        if (desc.DistanceExperienceBonus > 0)
            Game.Instance().DistanceCashMulitple += desc.DistanceExperienceBonus;

    }

    void ExperienceBoost_OnRescueEvent()
    {
        int Sum = 0;
        Sum += desc.CivSaveExperienceBonus;
        if (Sum > 0)
        {
            Game.Instance().OnPickUpCash(Sum);
        }
    }

    void ExperienceBoost_OnDestructibleDestroyedEvent(Destructible obj)
    {
        int Sum = 0;
        Sum += desc.DestructableExperienceBonus;
        if (Sum > 0)
        {
            Game.Instance().OnPickUpCash(Sum);
        }
    }

    void ExperienceBoost_OnPlayerKillEvent(Controller_Enemy killed, DamageInfo damageType)
    {
        int Sum = 0;
        // Bonuses stack: with Headshot 5, Kill 10 and Melee 3, a melee headshot yields 18 and a
        // plain kill yields 10.
        if (damageType.IsHeadshot)
        {
            Sum += desc.HeadshotExperienceBonus;
        }
        Sum += desc.KillExperienceBonus;
        if (damageType.IsMelee)
        {
            Sum += desc.MeleeKillExperienceBonus;
        }
        if (Sum > 0)
        {
            Game.Instance().PlayerExperience += Sum;
        }
    }

    public override void EndBoost()
    {
        if (desc == null)
        {
            return;
        }

        // Uses the same conditions as BeginBoost, so each removal matches a subscription made
        // there.
        if (desc.KillExperienceBonus > 0 || desc.MeleeKillExperienceBonus > 0 || desc.HeadshotExperienceBonus > 0)
            Game.Instance().OnPlayerKillEvent -= ExperienceBoost_OnPlayerKillEvent;
        if (desc.DestructableExperienceBonus > 0)
            Game.Instance().OnDestructibleDestroyedEvent -= ExperienceBoost_OnDestructibleDestroyedEvent;
        if (desc.CivSaveExperienceBonus > 0)
            Game.Instance().OnRescueEvent -= ExperienceBoost_OnRescueEvent;
        if (desc.DistanceExperienceBonus > 0)
            Game.Instance().DistanceCashMulitple -= desc.DistanceExperienceBonus;
    }
}
