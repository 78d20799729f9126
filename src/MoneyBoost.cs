/*
 * Turns a money boost description into live cash rewards. BeginBoost caches the MoneyBoostDesc and
 * subscribes handlers to the game's kill, destructible and rescue events, but only for bonuses
 * above zero. It also adds the distance multiple and head start to the game's running values. Each
 * handler sums its bonuses and passes a positive total to OnPickUpCash. EndBoost relies on the
 * desc cached by BeginBoost to unsubscribe.
 */
using UnityEngine;
using System;
using LitJson;

[System.Serializable]
public class MoneyBoost : Boost
{
    /// <summary>
    /// Set by BeginBoost and stays null if Desc is not a MoneyBoostDesc; the handlers read it each
    /// time they fire.
    /// </summary>
    private MoneyBoostDesc desc;


    public override void BeginBoost()
    {
        desc = Desc as MoneyBoostDesc;

        if( desc == null ) {
            return;
        }

        // Any one of the three kill bonuses being positive is enough to subscribe; the handler
        // then adds whichever apply.
        if( desc.KillCashBonus > 0 || desc.MeleeKillCashBonus > 0 || desc.HeadshotCashBonus > 0) {
            Game.Instance().OnPlayerKillEvent += MoneyBoost_OnPlayerKillEvent;
        }

        if( desc.DestructableCashBonus > 0 ) {
            Game.Instance().OnDestructibleDestroyedEvent += MoneyBoost_OnDestructibleDestroyedEvent;
        }

        if( desc.CivSaveCashBonus > 0 ) {
            Game.Instance().OnRescueEvent += MoneyBoost_OnRescueEvent;
        }

        if( desc.DistanceCashMulitple > 0 ) {
            Game.Instance().DistanceCashMulitple += desc.DistanceCashMulitple;
        }

        if( desc.DistanceHeadStart > 0 ) {
            Game.Instance().DistanceTraveled += desc.DistanceHeadStart;
        }

    }

    void MoneyBoost_OnRescueEvent()
    {
        int count = 0;
        count += desc.CivSaveCashBonus;

        if( count > 0 ) {
            Game.Instance().OnPickUpCash(count);
        }
    }

    void MoneyBoost_OnDestructibleDestroyedEvent( Destructible obj )
    {
        int count = 0;
        count += desc.DestructableCashBonus;

        if( count > 0 )
        {
            Game.Instance().OnPickUpCash(count);
        }
    }

    /// <summary>
    /// Example: a melee headshot with HeadshotCashBonus 5, KillCashBonus 10 and MeleeKillCashBonus
    /// 3 pays 18.
    /// </summary>
    void MoneyBoost_OnPlayerKillEvent( Controller_Enemy killed, DamageInfo damageType ) {
        int count = 0;

        if (damageType.IsHeadshot)
        {
            count += desc.HeadshotCashBonus;
        }

        count += desc.KillCashBonus;

        if (damageType.IsMelee) {
            count += desc.MeleeKillCashBonus;
        }

        if (count > 0) { 
            Game.Instance().OnPickUpCash(count);
        }
    }

    public override void EndBoost() {
        if( desc == null ) {
            return;
        }
        // Repeats BeginBoost's conditions so only the handlers that were added get removed.
        if( desc.KillCashBonus > 0 || desc.MeleeKillCashBonus > 0 || desc.HeadshotCashBonus > 0) {
            Game.Instance().OnPlayerKillEvent -= MoneyBoost_OnPlayerKillEvent;
        }

        if( desc.DestructableCashBonus > 0 ) {
            Game.Instance().OnDestructibleDestroyedEvent -= MoneyBoost_OnDestructibleDestroyedEvent;
        }

        if( desc.CivSaveCashBonus > 0 ) {
            Game.Instance().OnRescueEvent -= MoneyBoost_OnRescueEvent;
        }

        if( desc.DistanceCashMulitple > 0 ) {
            Game.Instance().DistanceCashMulitple -= desc.DistanceCashMulitple;
        }

    }

}
