using System;
using GameAnalyticsSDK.Wrapper;

namespace GameAnalyticsSDK.Events
{
    /// <summary>
    /// This static class takes care of adding events to the queue using a simplified interface
    /// </summary>
    public static class GA_Business
    {
        /// <summary>
        /// Add a business event to the event queue
        /// </summary>
        /// <param name="currency">The currency amount for the purchase (uses ISO 4217 currency format)</param>
        /// <param name="amount">The amount id of the transaction (Smallest unit of currency, e.g. US$ in cents)</param>
        /// <param name="itemType">The type of the item (such as Gold, SWORD, POTION)</param>
        /// <param name="itemId">The id of the item (e.g. Gold #002, Excalibur, HealthPotion)</param>
        /// <param name="cartType">The type of shop or cart this is taking place in (e.g. "MainMenu, "InGameShop5")</param>
        /// <param name="receipt">Receipt (Android).</param>
        /// <param name="signature">Signature (Android).</param>
        public static void NewEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
        {
            // The store name is fixed here. The receipt goes before the store name and the
            // signature after it, unlike this method's own parameter order.
            GA_Wrapper.AddBusinessEventWithReceipt(currency, amount, itemType, itemId, cartType, receipt, "google_play", signature);
        }

        /// <summary>
        /// Add a business event to the event queue
        /// </summary>
        /// <param name="currency">The currency amount for the purchase (uses ISO 4217 currency format)</param>
        /// <param name="amount">The amount id of the transaction (Smallest unit of currency, e.g. US$ in cents)</param>
        /// <param name="itemType">The type of the item (such as Gold, SWORD, POTION)</param>
        /// <param name="itemId">The id of the item (e.g. Gold #002, Excalibur, HealthPotion)</param>
        /// <param name="cartType">The type of shop or cart this is taking place in (e.g. "MainMenu, "InGameShop5")</param>
        public static void NewEvent(string currency, int amount, string itemType, string itemId, string cartType)
        {
            // Sends no receipt, signature or store name, unlike the method above.
            GA_Wrapper.AddBusinessEvent(currency, amount, itemType, itemId, cartType);
        }
        
    }

    /// <summary>
    /// This static class takes care of adding events to the queue using a simplified interface
    /// </summary>
    public static class GA_Design
    {
        /// <summary>
        /// This event is used for custom events of which the number of variations are none
        /// </summary>
        /// <param name="eventName">The event name (at least 2 characters long, 32 max, A-Z, 0-9, _-()! allowed. first char [A-z])</param>
        /// <param name="eventValue">The value of type float to track with this event [optional]</param>
        public static void NewEvent(string eventName, float eventValue)
        {
            // Both overloads share one path. A value of 0 still counts as present and is sent with
            // the event.
            CreateNewEvent(eventName, eventValue);
        }

        /// <summary>
        /// This event is used for custom events of which the number of variations are none
        /// </summary>
        /// <param name="eventName">The event name (at least 2 characters long, 32 max, A-Z, 0-9, _-()! allowed. first char [A-z])</param>
        public static void NewEvent(string eventName)
        {
            // A null value, not 0, picks the call that sends no value.
            CreateNewEvent(eventName, null);
        }

        /// <summary>
        /// Create a new design events
        /// </summary>
        /// <param name="eventName">The event name (at least 2 characters long, 32 max, A-Z, 0-9, _-()! allowed. first char [A-z])</param>
        private static void CreateNewEvent(string eventName, float? eventValue)
        {
            // HasValue tells a missing value from a zero one, so 0 is sent rather than dropped.
            if (eventValue.HasValue)
                GA_Wrapper.AddDesignEvent(eventName, eventValue.Value);
            else
                GA_Wrapper.AddDesignEvent(eventName);
        }

    }

    /// <summary>
    /// This static class takes care of adding events to the queue using a simplified interface
    /// </summary>
    public static class GA_Error
    {
        /// <summary>
        /// Add an user error event to the event queue
        /// </summary>
        /// <param name="severity">Error severity (e.g. error, warning)</param>
        /// <param name="message">Optional; more detailed reason for the progression end to occur (e.g. KilledByBat) - 8192 chars max</param>
        public static void NewEvent(GAErrorSeverity severity, string message)
        {
            CreateNewEvent(severity, message);
        }

        /// <summary>
        /// Create a new error event
        /// </summary>
        /// <param name="severity">Error severity (e.g. error, warning)</param>
        /// <param name="message">Optional; more detailed reason for the progression end to occur (e.g. KilledByBat) - 8192 chars max</param>
        private static void CreateNewEvent(GAErrorSeverity severity, string message)
        {
            // Severity and message pass through unchanged. The 8192 character limit in the summary
            // is not checked here.
            GA_Wrapper.AddErrorEvent(severity, message);
        }

    }

    /// <summary>
    /// This static class takes care of adding events to the queue using a simplified interface
    /// </summary>
    public static class GA_Progression
    {
        /// <summary>
        /// Add a progression event to the event queue
        /// </summary>
        /// <param name="progressionStatus">Progress status (e.g. an user starts a specific level)</param>
        /// <param name="progression01">First part in the user progression status (e.g. Dungeon3)</param>
        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01)
        {
            // Unused tiers go as null, and a null score picks the call that sends no score.
            CreateEvent(progressionStatus, progression01, null, null,null);
        }

        /// <summary>
        /// Add a progression event to the event queue
        /// </summary>
        /// <param name="progressionStatus">Progress status (e.g. an user starts a specific level)</param>
        /// <param name="progression01">First part in the user progression status (e.g. Dungeon3)</param>
        /// <param name="progression02">Second part in the user progression status (e.g. Level2 - optional)</param>
        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02)
        {
            // Tier three and the score are left null.
            CreateEvent(progressionStatus, progression01, progression02, null, null);
        }

        /// <summary>
        /// Add a progression event to the event queue
        /// </summary>
        /// <param name="progressionStatus">Progress status (e.g. an user starts a specific level)</param>
        /// <param name="progression01">First part in the user progression status (e.g. Dungeon3)</param>
        /// <param name="progression02">Second part in the user progression status (e.g. Level2 - optional)</param>
        /// <param name="progression03">Third part in the user progression status (e.g. FireLevel - optional)</param>
        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03)
        {
            CreateEvent(progressionStatus, progression01, progression02, progression03, null);
        }

        /// <summary>
        /// Add a progression event to the event queue
        /// </summary>
        /// <param name="progressionStatus">Progress status (e.g. an user starts a specific level)</param>
        /// <param name="progression01">First part in the user progression status (e.g. Dungeon3)</param>
        /// <param name="score">Optional; numeric value to post attached to the progression fail/complete status on the progression event (e.g. 34349 - optional)</param>
        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, int score)
        {
            // Tiers two and three are null even though a score is given, so a score can sit on a
            // single-tier event.
            CreateEvent(progressionStatus, progression01, null, null, score);
        }

        /// <summary>
        /// Add a progression event to the event queue
        /// </summary>
        /// <param name="progressionStatus">Progress status (e.g. an user starts a specific level)</param>
        /// <param name="progression01">First part in the user progression status (e.g. Dungeon3)</param>
        /// <param name="progression02">Second part in the user progression status (e.g. Level2 - optional)</param>
        /// <param name="score">Optional; numeric value to post attached to the progression fail/complete status on the progression event (e.g. 34349 - optional)</param>
        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, int score)
        {
            CreateEvent(progressionStatus, progression01, progression02, null, score);
        }

        /// <summary>
        /// Add a progression event to the event queue
        /// </summary>
        /// <param name="progressionStatus">Progress status (e.g. an user starts a specific level)</param>
        /// <param name="progression01">First part in the user progression status (e.g. Dungeon3)</param>
        /// <param name="progression02">Second part in the user progression status (e.g. Level2 - optional)</param>
        /// <param name="progression03">Third part in the user progression status (e.g. FireLevel - optional)</param>
        /// <param name="score">Optional; numeric value to post attached to the progression fail/complete status on the progression event (e.g. 34349 - optional)</param>
        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int score)
        {
            CreateEvent(progressionStatus, progression01, progression02, progression03, score);
        }
        
        /// <summary>
        /// Every overload ends here. Score is nullable so that 0 is still sent as a real score.
        /// Only a null score sends none.
        /// </summary>
        private static void CreateEvent(GAProgressionStatus progressionStatus,string progression01 ,string progression02 ,string progression03, int? score)
        {
            if (score.HasValue)
                GA_Wrapper.AddProgressionEventWithScore(progressionStatus, progression01, progression02, progression03, score.Value);
            else
                GA_Wrapper.AddProgressionEvent(progressionStatus, progression01, progression02, progression03);
        }
    }

    /// <summary>
    /// This static class takes care of adding events to the queue using a simplified interface
    /// </summary>
    public static class GA_Resource
    {
        /// <summary>
        /// Add a resource event to the event queue (e.g. "Coins", 500, "Shop", "CoinBag")
        /// </summary>
        /// <param name="flowType">Resource flow type (e.g. GAResourceFlowType.Source)</param>
        /// <param name="currency">The currency used (e.g. Gold)</param>
        /// <param name="amount">The integer amount of the transaction (e.g. 500)</param>
        /// <param name="itemType">The item type for the event (e.g. Shop)</param>
        /// <param name="itemId">The item id in the event (e.g. CoinBag)</param>
        public static void NewEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            // Amount is a float here and is passed on as is. Nothing rounds it to the integer the
            // summary describes.
            GA_Wrapper.AddResourceEvent(flowType, currency, amount, itemType, itemId);
        }
    }
}
