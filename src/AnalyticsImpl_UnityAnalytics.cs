/*
 * Unity Analytics back end whose hooks only call the empty base; it does not override
 * HandleEvents, so routed game events reach the base no-op.
 */
using UnityEngine;

public class AnalyticsImpl_UnityAnalytics : AnalyticsImpl
{
    public AnalyticsImpl_UnityAnalytics() 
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
}
