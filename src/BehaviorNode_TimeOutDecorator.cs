/*
 * Ticks its single child while a countdown from timeOut lasts and fails once the time runs out. A
 * lastDelta of 0 marks a fresh run: the countdown is reset, then each tick subtracts
 * Time.deltaTime. When the result is Success or Fail, lastDelta goes back to 0, so the next tick
 * starts a new countdown. Running and Exiting keep the countdown going across ticks. Any number of
 * children other than one gives Fail.
 */
using UnityEngine;

[System.Serializable]
public class BehaviorNode_TimeOutDecorator : BehaviorNode_BaseDecorator
{

    public float timeOut = 1;
    private float timeRemaining;
    private float lastDelta = 0;

    public override string DisplayName
    {
        get
        {
            return "Timeout Decorator";
        }
    }

    public override ETaskStatus Tick(BehaviorTree tree, Pawn pawn)
    {
        ETaskStatus updateResult = ETaskStatus.Fail;
        if (Children.Count != 1)
        {
            return ETaskStatus.Fail;
        }
        if (Status == ETaskStatus.Idle)
        {
            Status = ETaskStatus.Running;
        }
        if(lastDelta == 0)
        {
            timeRemaining = timeOut;//Reset timer on first update run.
        }
        lastDelta = Time.deltaTime;
        // With timeOut 1 and frames of 0.4s, the remaining time goes 0.6, 0.2, -0.2, so the third
        // tick fails without ticking the child.
        timeRemaining -= lastDelta;
        if (timeRemaining > 0)
        {
            ActiveChildIndex = 0;

            BehaviorNode_Base activeChild = Children[0] as BehaviorNode_Base;
            if (activeChild != null)
            {
                updateResult = activeChild.Tick(tree, pawn);
            }

            switch (updateResult)
            {
                case ETaskStatus.Success:
                    Status = ETaskStatus.Success;
                    break;
                case ETaskStatus.Running:
                    Status = ETaskStatus.Running;
                    break;
                case ETaskStatus.Fail:
                    Status = ETaskStatus.Fail;
                    break;
                case ETaskStatus.Exiting:
                    Status = ETaskStatus.Exiting;
                    break;
                default:
                    Debug.Log("Updating BTask returned something besides Running, Success, or Fail");
                    break;
            }
        }
        else
        {
            // The timeout fails without ticking the child, and the reset below then arms a fresh
            // countdown.
            Status = ETaskStatus.Fail;
        }

        base.Tick(tree, pawn);

        if(Status == ETaskStatus.Fail || Status == ETaskStatus.Success)
        {//Reset remaining time.
            lastDelta = 0;
        }

        return Status;
    }
}
