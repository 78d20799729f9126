// Stand-in for the Fyber ads SDK (FyberPlugin). Nothing reaches the network: every request reports an ad as
// available at once, and a started ad reports itself as watched to the end (rewarded video: "CLOSE_FINISHED").
// FyberPlugin.Location is part of the game's tree (src/FyberPlugin/Location.cs). A world reset drops the callbacks.
using System;

namespace FyberPlugin
{
	public enum AdFormat
	{
		OFFER_WALL,
		REWARDED_VIDEO,
		INTERSTITIAL
	}

	public enum AdStatus
	{
		RESULT_OK
	}

	public class Settings
	{
	}

	public class Fyber
	{
		public static Fyber With(string appId)
		{
			return new Fyber();
		}

		public Fyber WithSecurityToken(string securityToken)
		{
			return this;
		}

		public Settings Start()
		{
			return new Settings();
		}
	}

	public static class FyberCallback
	{
		public static event Action<string> NativeError;
		public static event Action<Ad> AdAvailable;
		public static event Action<AdFormat> AdNotAvailable;
		public static event Action<RequestError> RequestFail;
		public static event Action<Ad> AdStarted;
		public static event Action<AdResult> AdFinished;
		public static event Action<VirtualCurrencyResponse> VirtualCurrencySuccess;
		public static event Action<VirtualCurrencyErrorResponse> VirtualCurrencyError;

		static FyberCallback()
		{
			UnityEngine.Engine.WorldReset += () => { NativeError = null; AdAvailable = null; AdNotAvailable = null; RequestFail = null; AdStarted = null; AdFinished = null; VirtualCurrencySuccess = null; VirtualCurrencyError = null; };
		}

		internal static void OnAdAvailable(Ad ad)
		{
			AdAvailable?.Invoke(ad);
		}

		internal static void OnAdStarted(Ad ad)
		{
			AdStarted?.Invoke(ad);
		}

		internal static void OnAdFinished(AdResult result)
		{
			AdFinished?.Invoke(result);
		}
	}

	public class Ad
	{
		internal Ad(AdFormat format)
		{
			AdFormat = format;
		}

		public AdFormat AdFormat { get; }

		/// <summary>
		/// Both callbacks fire inside this call, before Start returns, whereas the Fyber SDK shows
		/// the ad and reports back later, so a handler for AdFinished runs before the caller's next
		/// line.
		/// </summary>
		public void Start()
		{
			FyberCallback.OnAdStarted(this);
			string message = AdFormat == AdFormat.REWARDED_VIDEO ? "CLOSE_FINISHED" : "ReasonUserClosedAd";
			FyberCallback.OnAdFinished(new AdResult(AdFormat, AdStatus.RESULT_OK, message));
		}
	}

	public class AdResult
	{
		internal AdResult(AdFormat format, AdStatus status, string message)
		{
			AdFormat = format;
			Status = status;
			Message = message;
		}

		public AdFormat AdFormat { get; }
		public AdStatus Status { get; }
		public string Message { get; }
	}

	public class RequestError
	{
		public string Description { get; }
	}

	public class VirtualCurrencyResponse
	{
		public double DeltaOfCoins { get; }
		public string LatestTransactionId { get; }
		public string CurrencyId { get; }
		public string CurrencyName { get; }
	}

	public class VirtualCurrencyErrorResponse
	{
		public string Type { get; }
		public string Code { get; }
		public string Message { get; }
	}

	public class InterstitialRequester
	{
		public static InterstitialRequester Create()
		{
			return new InterstitialRequester();
		}

		public void Request()
		{
			FyberCallback.OnAdAvailable(new Ad(AdFormat.INTERSTITIAL));
		}
	}

	public class RewardedVideoRequester
	{
		public static RewardedVideoRequester Create()
		{
			return new RewardedVideoRequester();
		}

		/// <summary>
		/// The notifyUser flag is ignored here; in the Fyber SDK it decides whether the user is
		/// told when the video completes.
		/// </summary>
		public RewardedVideoRequester NotifyUserOnCompletion(bool notifyUser)
		{
			return this;
		}

		public void Request()
		{
			FyberCallback.OnAdAvailable(new Ad(AdFormat.REWARDED_VIDEO));
		}
	}
}
