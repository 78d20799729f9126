/*
 * Event data holding a hit-point snapshot; the setters are protected, so values come from the
 * constructor or a subclass.
 */
using System;

public class HealthChangedEventArgs : EventArgs
{
    public HealthChangedEventArgs(int currentHitPoints, int maxHitPoints)
    {
        this.CurrentHitPoints = currentHitPoints;
        this.MaxHitPoints = maxHitPoints;
    }

    public int CurrentHitPoints
    {
        get;
        protected set;
    }

    public int MaxHitPoints
    {
        get;
        protected set;
    }
}
