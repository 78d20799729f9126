/*
 * Rewards rescues. BeginBoost caches the SamaritanBoostDesc and, when its health bonus is
 * positive, subscribes a rescue handler. That handler heals the player and adds the XP bonus to
 * the game's experience. EndBoost unsubscribes under the same condition.
 */
using UnityEngine;
using System;
using LitJson;

[System.Serializable]
public class SamaritanBoost : Boost {

    private SamaritanBoostDesc desc;


    public override void BeginBoost() {
        desc = Desc as SamaritanBoostDesc;

        if (desc == null) {
            return;
        }

        if (desc.CivSaveHealthBonus > 0) {
            Game.Instance().OnRescueEvent += HealthBoost_OnRescueEvent;
        }
    }

    /// <summary>
    /// Fires only while subscribed, which BeginBoost allows only for a positive CivSaveHealthBonus.
    /// </summary>
    void HealthBoost_OnRescueEvent() {
        Debug.Log("Bez bonusu XP: " + Game.Instance().PlayerExperience);
        int healthCount = 0;
        healthCount += desc.CivSaveHealthBonus;

        int xpCount = 0;
        xpCount += desc.CivSaveXPBonus;

        if (healthCount > 0) {
            Game.Instance().Player.AddHP(healthCount);
            Debug.Log("Samaritan HEALTH boost up!!!");
        }

        // XP goes straight onto the game's running total rather than through a pickup call.
        if (xpCount > 0) {
            Game.Instance().PlayerExperience += xpCount;
            Debug.Log("Samaritan XP boost up!!!");
            Debug.Log("XP: " + Game.Instance().PlayerExperience);
        }



    }

    public override void EndBoost() {
        if (desc == null) {
            return;
        }
        if (desc.CivSaveHealthBonus > 0) {
            Game.Instance().OnRescueEvent -= HealthBoost_OnRescueEvent;
        }
    }
}
