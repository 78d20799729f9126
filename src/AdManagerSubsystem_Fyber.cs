/*
 * Adapts the Fyber SDK as an ad provider. The constructor starts the SDK and subscribes to its
 * static callbacks. CacheVideo requests an ad, and OnAdAvailable stores the result and reports
 * cache success to the owner. ShowVideo starts a stored ad and drops the reference so that it
 * plays only once. OnAdStarted and OnAdFinished forward playback start and the outcome to the
 * owner. For readiness and showing, zone "Default" means rewarded video and any other zone means
 * interstitial; for caching, only the exact zone "Interstitial" requests an interstitial.
 */
using System;
using UnityEngine;

using FyberPlugin;

public class AdManagerSubsystem_Fyber : AdManagerSubsystem
{  
    private Ad m_rewardedVideoAd;
    private Ad m_interstitialAd;

    public AdManagerSubsystem_Fyber(AdManager owner) : base(owner)
    { 
        string appID = "YOUR_FYBER_APP_ID";
        string securityToken = "YOUR_FYBER_SECURITY_TOKEN";


        FyberPlugin.Settings settings = Fyber.With(appID)                // mandatory: Set your Application ID
                          .WithSecurityToken(securityToken)         // optional:  If provided by Fyber as a means of server to server communication it should be set here
                          .Start();


        FyberCallback.NativeError += this.OnNativeExceptionReceivedFromSDK;

        FyberCallback.AdAvailable += OnAdAvailable;
        FyberCallback.AdNotAvailable += OnAdNotAvailable;
        FyberCallback.RequestFail += OnRequestFail;

        FyberCallback.AdStarted += OnAdStarted;
        FyberCallback.AdFinished += OnAdFinished;

        FyberCallback.VirtualCurrencySuccess += this.OnCurrencyResponse;
        FyberCallback.VirtualCurrencyError += this.OnCurrencyErrorResponse;
    }

    /// <summary>
    /// The finalizer removes every handler added by the constructor.
    /// </summary>
    ~AdManagerSubsystem_Fyber()
    {
        FyberCallback.NativeError -= this.OnNativeExceptionReceivedFromSDK;

        FyberCallback.AdAvailable -= OnAdAvailable;
        FyberCallback.AdNotAvailable -= OnAdNotAvailable;
        FyberCallback.RequestFail -= OnRequestFail;

        FyberCallback.AdStarted -= OnAdStarted;
        FyberCallback.AdFinished -= OnAdFinished;

        FyberCallback.VirtualCurrencySuccess -= this.OnCurrencyResponse;
        FyberCallback.VirtualCurrencyError -= this.OnCurrencyErrorResponse;
    }

    public override bool IsReady(string zone)
    {
        // Any zone other than "Default", including misspellings, checks the interstitial slot.
        if (zone == "Default")
        {
            if (m_rewardedVideoAd != null)
            {
                return true;
            }
        }
        else
        {
            if (m_interstitialAd != null)
            {
                return true;
            }
        }

        return false;
    }

    

    public override bool CacheVideo(string zone)
    {
          
        // Every zone except "Interstitial", including "Default", requests a rewarded video. The
        // true return only means a request was sent; the outcome arrives later through
        // OnAdAvailable, OnAdNotAvailable or OnRequestFail.
        if (zone == "Interstitial")
        {
            InterstitialRequester.Create()
                                  .Request();
        }
        else
        {
            RewardedVideoRequester.Create()
                                  .NotifyUserOnCompletion(false)
                                  .Request();
        }

        return true;
    }

    public override bool ShowVideo(string zone)
    {
        if (zone == "Default")
        {
            if (m_rewardedVideoAd != null)
            {
                m_rewardedVideoAd.Start();

                // The reference is dropped right after starting, so IsReady stays false until a
                // new request succeeds.
                m_rewardedVideoAd = null;
                return true;
            }
        }
        else
       {
            if (m_interstitialAd != null)
            {
                m_interstitialAd.Start();

                m_interstitialAd = null;
                return true;
            }
       }

        return false;
    }

    public void OnNativeExceptionReceivedFromSDK(string message)
    {
        Debug.LogError(message);
    }

    /// <summary>
    /// A newer ad of the same format replaces the stored one.
    /// </summary>
    void OnAdAvailable(Ad ad)
    {
        switch (ad.AdFormat)
        {
            case AdFormat.REWARDED_VIDEO:
                m_rewardedVideoAd = ad;
                break;
            case AdFormat.INTERSTITIAL:
                m_interstitialAd = ad;
                break;
            case AdFormat.OFFER_WALL:
                break;
        }
        
        // Success is reported for every format, including an offer wall, which stores nothing.
        Owner.NotifyCacheSuccess();
    }

    void OnAdNotAvailable(AdFormat adFormat)
    {
        switch (adFormat)
        {
            case AdFormat.REWARDED_VIDEO:
                m_rewardedVideoAd = null;
                break;
            case AdFormat.INTERSTITIAL:
                m_interstitialAd = null;
                break;
            case AdFormat.OFFER_WALL:
                break;
        }
        // Clearing the matching slot makes IsReady false before the owner learns of the failure.
        Owner.NotifyCacheFailure();
    }

    void OnRequestFail(RequestError error)
    {
        Debug.Log("OnRequestError: " + error.Description);

        Owner.NotifyCacheFailure();
    }

    void OnAdStarted(Ad ad)
    {
        switch (ad.AdFormat)
        {
            case AdFormat.REWARDED_VIDEO:
                // The slot is cleared again when the SDK reports the start, whichever path started
                // the ad.
                m_rewardedVideoAd = null;
                break;
            case AdFormat.INTERSTITIAL:
                m_interstitialAd = null;
                break;
        }

       Owner.NotifyVideoStarted();
    }

    /// <summary>
    /// Formats other than rewarded video and interstitial notify nothing, so the owner's completion
    /// callback and audio override stay pending.
    /// </summary>
    void OnAdFinished(AdResult result)
    {
        switch (result.AdFormat)
        {
            case AdFormat.REWARDED_VIDEO:
                Debug.Log("rewarded video closed with result: " + result.Status + "and message: " + result.Message);
                // Only the exact message "CLOSE_FINISHED" counts as a completed rewarded video;
                // any other message reports false.
                if (result.Message == "CLOSE_FINISHED")
                {
                    Owner.NotifyVideoCompleted(true);
                }
                else
                {
                    Owner.NotifyVideoCompleted(false);
                }
                break;
            case AdFormat.INTERSTITIAL:
                Debug.Log("interstitial closed with result: " + result.Status + "and message: " + result.Message);
                // An interstitial reports true only when the status is OK and the user clicked the
                // ad; a plain close reports false.
                if (result.Status == AdStatus.RESULT_OK && result.Message == "ReasonUserClickedOnAd")
                {
                    Owner.NotifyVideoCompleted(true);
                }
                else
                {
                    Owner.NotifyVideoCompleted(false);
                }
                 
                break;
        }
    }

    #region Currency

    /// <summary>
    /// The currency handlers only log and grant nothing themselves.
    /// </summary>
    public void OnCurrencyResponse(VirtualCurrencyResponse response)
    {
        Debug.Log("Delta of coins: " + response.DeltaOfCoins + ". Transaction ID: " + response.LatestTransactionId + ".\n" + "Curreny ID: " + response.CurrencyId
                                     + ". Currency Name: " + response.CurrencyName);
    }

    public void OnCurrencyErrorResponse(VirtualCurrencyErrorResponse vcsError)
    {
        Debug.Log(string.Format("Delta of coins request failed.\nError Type: {0}\nError Code: {1}\nError Message: {2}",
                                vcsError.Type, vcsError.Code, vcsError.Message));
    }
    #endregion Currency
}
