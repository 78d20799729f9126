/*
 * Routes game events to the GameAnalytics SDK. HandleEvents chooses a post method by event type;
 * each method casts the event payload to its container and passes the fields to one SDK call. IAP
 * events become business events, earned and spent resources become resource events, and level
 * reached becomes a progression event. A fixed set of survival, episode, mission, menu and upgrade
 * events become design events, and every other type is ignored. The lifecycle overrides only call
 * the empty base.
 */
using System;
using UnityEngine;

public class AnalyticsImpl_GameAnalytics : AnalyticsImpl 
{
    public AnalyticsImpl_GameAnalytics() 
    { 
        
    }

    public override void Initialize() 
    {
        base.Initialize();
    }

    public override void OnAppResume() 
    {
        base.OnAppResume();
    }

    public override void EnqueueEvent() 
    {
        base.EnqueueEvent();
    }

    public override void PostEvents() 
    {
        base.PostEvents();
    }

    public override void EnqueueAndPost() 
    {
        base.EnqueueAndPost();
    }

    public override void HandleEvents(GameEvent gameEvent)
    {
        base.HandleEvents(gameEvent);

        switch (gameEvent.EventType)
        {
            case GameEventType.Analytics_IAP:
                PostBusinessEvent(gameEvent);
                break;
            case GameEventType.Analytics_ResourceEarned:
            case GameEventType.Analytics_ResourceSpent:
                PostResourceEvent(gameEvent);
                break;
            case GameEventType.Analytics_LevelReached:
                PostProgressionEvent(gameEvent);
                break;
            case GameEventType.Analytics_SurvivalStart:
            case GameEventType.Analytics_SurvivalEnd:
            case GameEventType.Analtyics_EpisodeStart:
            case GameEventType.Analytics_EpisodeEnd:
            case GameEventType.Analytics_MissionComplete:
            case GameEventType.Analytics_StoreEntry:
            case GameEventType.Analytics_OptionsEntry:
            case GameEventType.Analytics_ItemUpgrade:
                PostDesignEvent(gameEvent);
                break;

            default:
                break;
        }

    }

    private void PostBusinessEvent(GameEvent gameEvent)
    {
        // An explicit cast throws InvalidCastException if Data holds another type; a null Data
        // passes the cast and is skipped by the check below.
        AnalyticBusinessEventData data = (AnalyticBusinessEventData)gameEvent.Data;

        if (data != null)
        {
            int amount = data.Amount;
            string cartype = data.CartType;
            string currency = data.Currency;
            string itemType = data.ItemType;
            string itemId = data.ItemId;
            string receipt = data.Receipt;

            GameAnalyticsSDK.GameAnalytics.NewBusinessEvent(currency, amount, itemType, itemId, cartype);
        }
    }

    private void PostResourceEvent(GameEvent gameEvent)
    {
        AnalyticResourceEventData data = (AnalyticResourceEventData)gameEvent.Data;

        if (data != null)
        {
            float amount = data.Amount;
            string flow = data.Flow;
            string currency = data.Currency;
            string itemType = data.ItemType;
            string itemId = data.ItemId;


            // Enum.Parse throws on null or on an unknown name, so the IsDefined check only filters
            // numeric strings outside the enum, such as "99".
            GameAnalyticsSDK.GAResourceFlowType resourceFlow = (GameAnalyticsSDK.GAResourceFlowType)System.Enum.Parse(typeof(GameAnalyticsSDK.GAResourceFlowType), flow);

            if (System.Enum.IsDefined(typeof(GameAnalyticsSDK.GAResourceFlowType), resourceFlow))
            {
                GameAnalyticsSDK.GameAnalytics.NewResourceEvent(resourceFlow, currency, amount, itemType, itemId);
            }
        }
        
    }

    private void PostProgressionEvent(GameEvent gameEvent)
    {
        AnalyticProgressionEventData data = (AnalyticProgressionEventData)gameEvent.Data;

        if (data != null)
        {
            string eventName = data.EventName;
            int eventValue = data.EventValue;

            // Every progression event is sent with the Start status, whatever the event's name.
            GameAnalyticsSDK.GAProgressionStatus status = GameAnalyticsSDK.GAProgressionStatus.Start;

            GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(status, eventName, eventValue);
        }
    }

    private void PostDesignEvent(GameEvent gameEvent)
    {
        AnalyticDesignEventData data = (AnalyticDesignEventData)gameEvent.Data;

        if (data != null)
        {
            string eventName = data.EventName;
            float eventValue = data.EventValue;

            // Spaces are turned into underscores first so that the removals below also match names
            // written with spaces. For example, "Weapon Pistol Destroyed" becomes
            // "Weapon_Pistol_Destroyed", then "Pistol_Destroyed", then "Pistol", and finally
            // "pistol". The removals match anywhere in the name, not only at its ends.
            eventName = eventName.Replace(" ", "_");
            eventName = eventName.Replace("Weapon_", string.Empty);
            eventName = eventName.Replace("Boost_", string.Empty);
            eventName = eventName.Replace("Ammo_", string.Empty);
            eventName = eventName.Replace("Accessory_", string.Empty);
            eventName = eventName.Replace("Character_", string.Empty);
            eventName = eventName.Replace("_Destroyed", string.Empty);
            eventName = eventName.Replace("_Traveled", string.Empty);
            eventName = eventName.ToLower();

            GameAnalyticsSDK.GameAnalytics.NewDesignEvent(eventName, eventValue);
        }
    }

    private void PostErrorEvent(string severity, string message)
    {
        // Unknown names throw here, so the Info fallback is reached only for numeric strings that
        // lie outside the enum.
        GameAnalyticsSDK.GAErrorSeverity severityEnum = (GameAnalyticsSDK.GAErrorSeverity)System.Enum.Parse(typeof(GameAnalyticsSDK.GAErrorSeverity), severity);

        if (!System.Enum.IsDefined(typeof(GameAnalyticsSDK.GAErrorSeverity), severityEnum))
        {
            severityEnum = GameAnalyticsSDK.GAErrorSeverity.Info;
        }

        GameAnalyticsSDK.GameAnalytics.NewErrorEvent(severityEnum, message);
    }
}
