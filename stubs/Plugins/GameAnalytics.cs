// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK, GameAnalyticsSDK.Wrapper). Nothing is sent: each event
// is written as one log line, e.g. "GameAnalytics: design survival:gear:x 1". The GA_* helpers that call
// GA_Wrapper are part of the game's tree (src/GameAnalyticsSDK/Events).
using System.Globalization;
using GameAnalyticsSDK.Wrapper;

namespace GameAnalyticsSDK
{
	public enum GAErrorSeverity
	{
		Undefined = 0,
		Debug = 1,
		Info = 2,
		Warning = 3,
		Error = 4,
		Critical = 5
	}

	public enum GAProgressionStatus
	{
		Undefined = 0,
		Start = 1,
		Complete = 2,
		Fail = 3
	}

	public enum GAResourceFlowType
	{
		Undefined = 0,
		Source = 1,
		Sink = 2
	}

	public static class GameAnalytics
	{
		public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
		{
			GA_Wrapper.AddBusinessEvent(currency, amount, itemType, itemId, cartType);
		}

		public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
		{
			GA_Wrapper.AddResourceEvent(flowType, currency, amount, itemType, itemId);
		}

		public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, int score)
		{
			GA_Wrapper.AddProgressionEventWithScore(progressionStatus, progression01, null, null, score);
		}

		public static void NewDesignEvent(string eventName, float eventValue)
		{
			GA_Wrapper.AddDesignEvent(eventName, eventValue);
		}

		public static void NewErrorEvent(GAErrorSeverity severity, string message)
		{
			GA_Wrapper.AddErrorEvent(severity, message);
		}
	}
}

namespace GameAnalyticsSDK.Wrapper
{
	public static class GA_Wrapper
	{
		public static void AddBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
		{
			Log("business " + itemType + ":" + itemId + " " + amount + " " + currency + " " + cartType);
		}

		/// <summary>
		/// The receipt and signature are dropped and only the store is logged, whereas the
		/// GameAnalytics SDK sends them on for receipt validation.
		/// </summary>
		public static void AddBusinessEventWithReceipt(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string store, string signature)
		{
			Log("business " + itemType + ":" + itemId + " " + amount + " " + currency + " " + cartType + " " + store);
		}

		public static void AddResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
		{
			Log("resource " + flowType + ":" + currency + ":" + itemType + ":" + itemId + " " + Number(amount));
		}

		public static void AddProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03)
		{
			Log("progression " + Progression(progressionStatus, progression01, progression02, progression03));
		}

		public static void AddProgressionEventWithScore(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int score)
		{
			Log("progression " + Progression(progressionStatus, progression01, progression02, progression03) + " " + score);
		}

		/// <summary>
		/// No check is made on the event name, whereas the GameAnalytics SDK rejects malformed
		/// event ids and sends nothing for them.
		/// </summary>
		public static void AddDesignEvent(string eventName, float eventValue)
		{
			Log("design " + eventName + " " + Number(eventValue));
		}

		public static void AddDesignEvent(string eventName)
		{
			Log("design " + eventName);
		}

		public static void AddErrorEvent(GAErrorSeverity severity, string message)
		{
			Log("error " + severity + " " + message);
		}

		static string Progression(GAProgressionStatus status, string p1, string p2, string p3)
		{
			string id = status + ":" + p1;
			if (!string.IsNullOrEmpty(p2))
				id += ":" + p2;
			if (!string.IsNullOrEmpty(p3))
				id += ":" + p3;
			return id;
		}

		static string Number(float value)
		{
			return value.ToString(CultureInfo.InvariantCulture);
		}

		static void Log(string text)
		{
			UnityEngine.Debug.Log("GameAnalytics: " + text);
		}
	}
}
