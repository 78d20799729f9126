/*
 * Base for ad providers: it keeps the owning AdManager for result callbacks, and each zone
 * operation returns false unless a subclass overrides it.
 */
using UnityEngine;

public abstract class AdManagerSubsystem
{
    protected AdManager Owner;
    
    protected AdManagerSubsystem(AdManager owner)
    {
        Owner = owner;
    }

    public virtual bool IsReady(string zone)
    {
        return false;
    }

    public virtual bool CacheVideo(string zone)
    {
        return false;
    }

    public virtual bool ShowVideo(string zone)
    {
        return false;
    }
}
