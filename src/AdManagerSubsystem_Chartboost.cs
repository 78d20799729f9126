/*
 * A provider that is never ready and never shows anything; CacheVideo returns true without
 * requesting an ad or notifying the owner.
 */
using UnityEngine;

public class AdManagerSubsystem_Chartboost : AdManagerSubsystem
{
    public AdManagerSubsystem_Chartboost(AdManager owner) : base(owner)
    { }
   

    public override bool IsReady(string zone)
    {
        return false;
    }

    public override bool CacheVideo(string zone)
    {
        if (IsReady(zone) == false)
        {
        }

        // Because nothing is requested, a caller's cache callback never fires through this
        // provider.
        return true;
    }

   

    public override bool ShowVideo(string zone)
    {
        return false;
    }
    
}
