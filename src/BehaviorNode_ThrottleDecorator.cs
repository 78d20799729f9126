/*
 * Limits how often its first child may succeed to MaxTimes within a sliding window of PerSeconds.
 * Each success stores a timestamp, and stamps as old as the window are dropped on every tick.
 * While the window is full, the node returns Fail without ticking the child. With UseInitialDelay,
 * the window is prefilled with MaxTimes copies of the current time when the tree's start frame
 * differs from this node's, so the first run must wait PerSeconds.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BehaviorNode_ThrottleDecorator : BehaviorNode_BaseDecorator
{

    public int MaxTimes;
    public float PerSeconds;
    public bool UseInitialDelay;

    private List<float> TimeStamps = new List<float>();
    private int LastActiveTickFrame;
    private ETaskStatus LastStatus;

    public override string DisplayName
    {
        get
        {
            return "Throttle Decorator";
        }
    }

    public override ETaskStatus Tick(BehaviorTree tree, Pawn pawn)
    {
        float actualTime = Time.time;
        if(UseInitialDelay)
        {
            if(LastActiveTickFrame != tree.LastActiveTickFrame || tree.LastActiveTickFrame == 0)
            {
                TimeStamps.Clear();
                for(int i = 0; i < MaxTimes; i++)
                {
                    TimeStamps.Add(actualTime);
                }
            }
        }

        // Walks backwards so RemoveAt does not shift entries still to be checked. With MaxTimes 2
        // and PerSeconds 5, stamps at 1 and 3 seen at time 6.5 lose the 1, leaving one stamp, so
        // the child may run.
        for(int i = TimeStamps.Count-1; i >= 0; i--)
        {
            float TimeVal = TimeStamps[i];
            float differenceInSeconds = actualTime - TimeVal;
            if(differenceInSeconds >= PerSeconds)
            {
                TimeStamps.RemoveAt(i);
            }
        }
        // Fail is the default when the window is full or there is no usable child.
        Status = ETaskStatus.Fail;
        if(TimeStamps.Count < MaxTimes && Children.Count > 0)
        {
            BehaviorNode_Base Node = Children[0] as BehaviorNode_Base;
            if(Node)
            {
                Status = Node.Tick(tree, pawn);
            }
        }

        if(Status == ETaskStatus.Success)
        {
            TimeStamps.Add(actualTime);
        }

        // The frame is only recorded when the previous result was not Running, that is, at the
        // start of a new run.
        if(LastStatus!= ETaskStatus.Running)
        {
            LastActiveTickFrame = Time.frameCount;
        }
        LastStatus = Status;
        return Status;
    }
}
