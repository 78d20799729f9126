/*
 * Carries the crossed checkpoint to handlers of the checkpoint-crossing event.
 */
using System;

public class CheckPointEventArgs : EventArgs
{
    public CheckPointEventArgs(Trigger_CheckPoint checkPoint)
    {
        CheckPoint = checkPoint;
    }

    public Trigger_CheckPoint CheckPoint { get; private set; }
}
