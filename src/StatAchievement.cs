/*
 * Base for achievements that recompute their progress whenever GameData raises OnCheckStats. The
 * handler is empty here, and subclasses override it. GameServiceID returns GooglePlayID whatever
 * the platform.
 */
using UnityEngine;
using CYRETIX;

public class StatAchievement : Achievement 
{
    public string AchievementID = string.Empty;
    public string GameCenterID = string.Empty;
    public string GooglePlayID = string.Empty;
    public string GameCircleID = string.Empty;

    public override string ID
    {
        get
        {
            return AchievementID;
        }
    }

    public override string GameServiceID
    {
        get
        {
            return GooglePlayID;
            
        }
    }

    public override void Initialize(GameObject owner)
    {
        // Each Initialize call adds another subscription, so calling it twice makes the handler
        // run twice per check.
        GameData.Instance.OnCheckStats += Data_OnCheckStats;
    }

    protected virtual void Data_OnCheckStats()
    {
    }
}
