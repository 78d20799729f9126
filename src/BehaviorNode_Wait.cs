/*
 * Action that stays Running until the summed frame deltas exceed time, then succeeds. ActionEnter
 * restarts the countdown for each run.
 */
using UnityEngine;


[System.Serializable]
public class BehaviorNode_Wait : BehaviorNode_BaseAction
{
    //Time to wait.
    public float time = 1;
    float timeRemaining;
    float lastDelta = 0;

    public override string DisplayName
    {
        get
        {
            return "Wait";
        }
    }

    public override void ActionEnter(Pawn pawn) {
        timeRemaining = time;
        Status = ETaskStatus.Running;
    }

    public override ETaskStatus ActionUpdate(Pawn pawn) {

        // lastDelta starts at 0 only once and is never set back, so later runs rely on ActionEnter
        // for the reset.
        if (lastDelta == 0)
        {//First update. Reset remaining time to initial time.
            timeRemaining = time;
        }

        if (Status == ETaskStatus.Running)
        {
            lastDelta = Time.deltaTime;
            timeRemaining -= lastDelta;

            // The test is strictly below zero: with time 1 and 0.5s frames it goes 0.5, 0, -0.5
            // and succeeds on the third update.
            if (timeRemaining < 0)
            {
                Status = ETaskStatus.Success;
            }
        }

        return Status;
    }

    public override void ActionExit(Pawn pawn) {
    }
}
