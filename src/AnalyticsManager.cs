/*
 * Provides a persistent singleton that forwards each call to every registered analytics back end
 * in list order. Start subscribes to game event broadcasts, registers the GameAnalytics and Unity
 * Analytics back ends, and then initializes them.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnalyticsManager : SingletonMonoBehaviour<AnalyticsManager>
{
  
    List<AnalyticsImpl> m_analyticsPackages = new List<AnalyticsImpl>();
    
    protected override bool IsPersistent()
    {
        return true;
    }

    void Start() 
    {
        if (SingletonMonoBehaviour<GameEventManager>.Instance != null)
        {
            // Removing the handler before adding it keeps a repeated Start from subscribing twice;
            // without a GameEventManager instance, no game events are routed.
            SingletonMonoBehaviour<GameEventManager>.Instance.BroadcastGameEvent -= HandleEvents;
            SingletonMonoBehaviour<GameEventManager>.Instance.BroadcastGameEvent += HandleEvents;
        }

        m_analyticsPackages.Add(new AnalyticsImpl_GameAnalytics());
        m_analyticsPackages.Add(new AnalyticsImpl_UnityAnalytics());

        
        
        Initialize();
    }

    private void Initialize()
    {
        foreach (AnalyticsImpl impl in m_analyticsPackages)
        {
            impl.Initialize();
        }
        
    }

    void OnApplicationPause(bool willPaused) 
    {

    }

    void OnApplicationFocus(bool hasFocus) 
    {

    }

    /// <summary>
    /// These forwarders take no data, so each back end decides what to enqueue or post.
    /// </summary>
    public void EnqueueEvent() 
    {
        foreach (AnalyticsImpl impl in m_analyticsPackages)
        {
            impl.EnqueueEvent();
        }
    }

    public void PostEvents()
    {
        foreach (AnalyticsImpl impl in m_analyticsPackages)
        {
            impl.PostEvents();
        }
    }

    public void EnqueueAndPost()
    {
        foreach (AnalyticsImpl impl in m_analyticsPackages)
        {
            impl.EnqueueAndPost();
        }
    }

    /// <summary>
    /// Each event goes to every back end, and each back end filters by type itself.
    /// </summary>
    private void HandleEvents(GameEvent gameEvent)
    {
        foreach (AnalyticsImpl impl in m_analyticsPackages)
        {
            impl.HandleEvents(gameEvent);
        }
        
    }
    
 

}
