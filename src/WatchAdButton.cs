/*
 * Drives a rewarded-video button. The button starts disabled and shows the reward as a US-dollar
 * amount. After an optional delay, it subscribes to the ad manager, checks for internet and asks
 * for an ad to be cached, and the cache result enables the button. Clicking shows the video, and a
 * successful view grants and records the cash reward. The object deactivates when a video starts
 * and after any completion callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Globalization;

public class WatchAdButton : MonoBehaviour
{
	public Button Button;
	public Text Cost;
	
	public float StartUpDelay = 1.5f;
	
	[NonSerialized]
	public bool HasInternetCheckFinished;
	[NonSerialized]
	public bool HasInternet;
	[NonSerialized]
	public bool Started;
	
	protected AdManager AdManager;
	
	/// <summary>
	/// True only when the internet check succeeded, an ad manager is held and it reports a video
	/// ready.
	/// </summary>
	public bool ReadyToShowVideo
	{
		get 
		{
			return HasInternet 
				&& AdManager != null 
				&& AdManager.IsReadyToShowVideo();
		}
	}
	
	protected virtual void Start()
	{
		if (Button == null)
		{
			Button = GetComponent<Button>();
		}
		
		if (Button != null)
		{
			Button.interactable = false;
		}
		
		if (Cost != null)
		{
			// Currency format with no decimals; for example, a value of 150 becomes "$150" and is
			// shown as "+ $150".
			string text = SingletonMonoBehaviour<GameData>.Instance.WatchAdValue.ToString("C0", CultureInfo.CreateSpecificCulture("en-US"));
			Cost.text = "+ " + text;
		}

		// Start-up is skipped if it already ran or while the ad manager is cooling down, which
		// leaves the button non-interactive.
		if (!Started && !global::AdManager.Instance.IsCoolingDown())
		{
			if (StartUpDelay > 0f)
			{
				Invoke("StartUp", StartUpDelay);
			}
			else
			{
				StartUp();
			}
		}
	}
	
	public void StartUp()
	{
		Started = true;
		// global:: reaches the AdManager type's static instance, which the field of the same name
		// would otherwise hide.
		AdManager = global::AdManager.Instance;
		
		if (AdManager != null)
		{
			AdManager.OnVideoStartedEvent += AdManager_OnVideoStartedEvent;
		}

		StartCoroutine(NetworkHelp.CheckInternetConnection(FoundInternet));
	}

	void OnDestroy()
	{
		// Cancels a pending delayed StartUp so it cannot run after destruction, then unsubscribes
		// from the video-started event.
		if (IsInvoking("StartUp"))
		{
			CancelInvoke("StartUp");
		}

		if (AdManager != null)
		{
			AdManager.OnVideoStartedEvent -= AdManager_OnVideoStartedEvent;
		}
	}
    
	protected virtual void AdManager_OnVideoStartedEvent()
	{
		gameObject.SetActive(false);
		SingletonMonoBehaviour<GameData>.Instance.PlayerData.TouchAdPlay();
	}
	
	public void FoundInternet(bool hasInternet)
	{
		HasInternet = hasInternet;
		HasInternetCheckFinished = true;
		
		if (global::AdManager.Instance)
		{
			AdManager.Cache(AdCacheComplete);
		}
	}
	
	protected virtual void AdCacheComplete(bool success)
	{
		if (success)
		{
			Button.interactable = true;
		}
		else
		{
			// After a failed cache, an earlier video may still be ready, so the ready check
			// decides.
			Button.interactable = ReadyToShowVideo;
		}
	}

	public virtual void OnClicked()
	{
		if (AdManager != null)
		{
			AdManager.ShowVideo(OnVideoCompleted);
		}
	}
	
	protected virtual void OnVideoCompleted(bool success)
	{
		if (success)
		{
			// The reward is read once and used for the analytics event, the on-screen cash gain
			// and the stored reward record.
			int reward = SingletonMonoBehaviour<GameData>.Instance.WatchAdValue;
			
	        Game.Instance().SendResourceEarnedEvent(
	            reward, 
	            "coin", 
	            "reward", 
				"watch_ad");
	        UIPlayerBar.StaticGainCash(reward);
	
	        RewardData claimData = new RewardData();
	        claimData.Cash = reward;
        	SingletonMonoBehaviour<GameData>.Instance.Rewards.Add(claimData);
		}
		
		// Deactivates the button whether or not the video succeeded.
		gameObject.SetActive(false);
	}
}
