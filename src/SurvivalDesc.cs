using System;
using UnityEngine;
[CreateAssetMenu(menuName = "Desc/Survival")]
public class SurvivalDesc : Desc 
{
    /// <summary>
    /// Reroll price in coins and the wait before a free reroll, split across hours and minutes.
    /// </summary>
    public int RerollCost = 3000; // coins
    public int RerollHours = 12; // hours    
    /// <summary>
    /// Defaults to zero, so the reroll wait is whole hours unless set in the asset.
    /// </summary>
    public int RerollMinutes ; // minutes
    public int WatchAdValue = 1000;
    public MissionSetDesc[] MissionSets;
    public InventoryDesc StartingInventory;

    /// <summary>
    /// Float rates give fractional rewards per unit, e.g. 0.5 xp per destructible means two
    /// destructibles earn 1 xp.
    /// </summary>
    public float XP_Destructibles       = 0.5f;      /* xp per destructible */
    public int XP_SaveCivilian          = 5;        /* xp for saving a civilian */
    public int XP_KillFrenzy            = 25;       /* xp for a kill frenzy */
    public int XP_KillStreak            = 15;       /* xp for a kill streak */
    public int XP_SharpShooter          = 10;       /* xp for sharpshooting */
    public int XP_BeatDown              = 10;       /* xp for a beat down */
    public float XP_Distance            = 0.5f;      /* xp for runnning */
    public float XP_ZombieKill          = 2.5f;     /* xp for any zombie kill*/
    public int Cash_ZombieKill = 5;        /* coins for any zombie kill*/
    public float Cash_Distance          = 0.5f;         /* coins for runnning */        

    /// <summary>
    /// Same split of hours and minutes as the coin reroll, but for the reroll unlocked by watching
    /// an ad.
    /// </summary>
    public int RerollMinutesAd;
    [Header("Episodes for Ads")]
    public int RerollHoursAd = 24;

    /// <summary>
    /// Fixed sizes are only the default length; a shorter array in the asset gives fewer levels or
    /// days.
    /// </summary>
    public int[] ExperiencePerLevel = new int[10];

    public int[] DailyRewards = new int[7];

    [Header("NAG SCREEN")]
    public int NagHoursInterval = 12;   // Only happens again after this amount of hours
    public int NagMinPlays = 3;         // Only shows after this many plays
    public int FacebookConnectValue = 1000;
    public int RateUsValue = 300;    
    /// <summary>
    /// Forced ads start only after this many free plays, then come once every ForcedAdPlayRate
    /// journeys.
    /// </summary>
    public int ForcedAdFreePlays = 20;  // how many plays needed to allow forced ads
    public int ForcedAdPlayRate = 5;    // How many journeys before you have to see another forced advertisement

    [Header("STORE INFO")]
    public string urlStoreIOS = "www.google.com";
    public string urlStoreGoogle = "www.google.com";
    public string urlStorePC = "www.google.com";
}
[Serializable]
public class SurvivalDescBiome
{
    public EnvironmentDesc Desc;
    public string Label;
    public string Icon;
    public string RequiredScene;
}
