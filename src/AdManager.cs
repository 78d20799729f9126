/*
 * Coordinates ad providers through a singleton that is found in the scene or created on first use.
 * The singleton persists across scene loads. Cache picks one provider at random and asks it to
 * fetch the "Default" zone. ShowVideo plays from that provider once it reports ready. Providers
 * report results back through the Notify methods, which raise the events and the callbacks stored
 * by the latest Cache or ShowVideo call. Cache must run before ShowVideo, because only Cache sets
 * CurrentSubsystem and a show attempt clears it again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;

public class AdManager : MonoBehaviour 
{
    public event System.Action OnVideoStartedEvent;
    public event System.Action<bool> OnVideoCompletedEvent;

    protected List<AdManagerSubsystem> Subsystems;
    protected AdManagerSubsystem CurrentSubsystem;

    public System.Action<bool> OnVideoCompletedCallback;
    public System.Action<bool> OnCacheCompletedCallback;

    private AudioSource[] activeSources;
    private float[] activeSourcesVolumes;

    /// <summary>
    /// The 1970 start keeps IsCoolingDown false until the first ad has actually been shown.
    /// </summary>
    System.DateTime LastAdWatched = new System.DateTime(1970, 1, 1);

    private static AdManager _instance;
    public static AdManager Instance
    {
        get
        {
            if (_instance == null)
            {
                // An AdManager already in the scene is reused before a new GameObject is created,
                // so the component is not duplicated.
                _instance = FindObjectOfType(typeof(AdManager)) as AdManager;
                
                if (_instance == null)
                {
                    _instance = new GameObject("AdManager", typeof(AdManager)).GetComponent<AdManager>();
                }
            }
            
            return _instance;
        }
    }

    void Awake()
    {
        // Awake runs before Start, so the list exists before Start adds the Fyber provider; a
        // Cache call in between finds it empty and leaves CurrentSubsystem as it was.
        Subsystems = new List<AdManagerSubsystem>();
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
       Subsystems.Add(new AdManagerSubsystem_Fyber(this));
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus == false)
        {
            // Returning from pause starts a fresh cache with no callback, replacing any callback
            // stored earlier.
            Cache();
        }
    }

    public bool IsCoolingDown()
    {
        // The cooldown is two minutes: an ad shown 90 seconds ago gives 1.5, so this returns true;
        // after 120 seconds it returns false.
        if ((System.DateTime.Now - LastAdWatched).TotalMinutes < 2)
        {
            return true;
        }
        return false;
    }

    public bool IsReadyToShowVideo()
    {
        if (CurrentSubsystem != null)
        {
            return CurrentSubsystem.IsReady("Default");
        }

       

        return false;
    }

    public void Cache(System.Action<bool> cacheCallback = null)
    {
        // Only the most recent caller is notified; an earlier callback is dropped even if its
        // request is still pending.
        OnCacheCompletedCallback = cacheCallback;

        if (Subsystems.Count > 0)
        {
            // The integer Random.Range excludes its upper bound, so with one provider the index is
            // always 0.
            CurrentSubsystem = Subsystems[Random.Range(0, Subsystems.Count)];
        }

        if (CurrentSubsystem != null)
        {
            if (CurrentSubsystem.CacheVideo("Default"))
            {
                
            }
        }
    }

    public void NotifyCacheFailure()
    {
        if (OnCacheCompletedCallback != null)
        {
            OnCacheCompletedCallback(false);
        }
    }
    public void NotifyCacheSuccess()
    {
        if (OnCacheCompletedCallback != null)
        {
            OnCacheCompletedCallback(true);
        }
    }

    public void ShowVideo(System.Action<bool> callbackFinished = null)
    {
        // The callback is replaced before any checks, so it is overwritten even when nothing gets
        // shown.
        OnVideoCompletedCallback = callbackFinished;

        if (CurrentSubsystem == null)
        {
            return;


        }

      
      

        if (CurrentSubsystem != null && CurrentSubsystem.IsReady("Default"))
        {
            if (CurrentSubsystem.ShowVideo("Default"))
            {
                // Only a successful start updates the cooldown clock.
                LastAdWatched = System.DateTime.Now;
            }
            else
            {
                UnityEngine.Debug.Log("Show Video Failed");
            }

            // This is cleared whether or not the show succeeded, so the next ShowVideo does
            // nothing until Cache runs again.
            CurrentSubsystem = null;
        }
    }



    public void NotifyVideoStarted()
    {
        AudioManager.Instance.SetAudioEnabledOverride(30.0f);
        if (OnVideoStartedEvent != null)
        {
            OnVideoStartedEvent();
        }
    }

    public void NotifyVideoCompleted(bool success)
    {
       
         
        // The audio override is cleared first; the event then fires before the per-call callback.
        AudioManager.Instance.ClearAudioEnableOverride();
       
        if (OnVideoCompletedEvent != null)
        {
            OnVideoCompletedEvent(success);
        }

        if (OnVideoCompletedCallback != null)
        {
            OnVideoCompletedCallback(success);
        }
    }
}
