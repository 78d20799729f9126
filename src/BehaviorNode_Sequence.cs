/*
 * Runs child nodes in order and succeeds only when every child succeeds. A child that succeeds
 * moves the node to the next child within the same tick, while Running keeps ActiveChildIndex so
 * the next Tick resumes at that child. Fail or Exiting from a child ends the sequence with that
 * status. An Idle node restarts at the first child, and a node with no children fails at once.
 * SelectChild is a separate stepping path that moves to the next child and fails past the end.
 */
using UnityEngine;
using System;

[Serializable]
public class BehaviorNode_Sequence : BehaviorNode_Composite
{
    public override string DisplayName
    {
        get
        {
            return "Sequence";
        }
    }

    public override ETaskStatus Tick(BehaviorTree tree, Pawn pawn)
    {
        if (Children.Count <= 0)
        {
            return ETaskStatus.Fail;
        }

        if (Status == ETaskStatus.Idle)
        {
            Status = ETaskStatus.Running;
            ActiveChildIndex = 0;
        }

        // Keeps looping while children succeed, so several children that finish at once all
        // complete in a single tick.
        bool repeatOrShortCircuit = true;
        ETaskStatus updateResult = ETaskStatus.Success;
        while (repeatOrShortCircuit)
        {
            repeatOrShortCircuit = false;
            // Reset on each pass, so an index out of range or a child that is not a
            // BehaviorNode_Base counts as Success and is skipped.
            updateResult = ETaskStatus.Success;

            if (ActiveChildIndex >= 0 && ActiveChildIndex < Children.Count)
            {
                BehaviorNode_Base activeChild = Children[ActiveChildIndex] as BehaviorNode_Base;
                if (activeChild != null)
                {
                    updateResult = activeChild.Tick(tree, pawn);
                } 
            }

            switch (updateResult)
            {
                case ETaskStatus.Success:
                    ActiveChildIndex = ActiveChildIndex + 1;
                    if (ActiveChildIndex >= Children.Count)
                    {
                        // Clamped back to the last child, e.g. with 3 children the index goes 3 →
                        // 2 and the sequence reports Success.
                        ActiveChildIndex = Children.Count - 1;
                        Status = ETaskStatus.Success;
                    }
                    else
                    {
                        Status = ETaskStatus.Running;
                        repeatOrShortCircuit = true;
                    }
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

        base.Tick(tree, pawn);
        return Status;
    }

    /// <summary>
    /// Moves to the next child; from Idle it starts at -1 so the first step lands on 0, and
    /// stepping past the last child sets Fail.
    /// </summary>
    public virtual void SelectChild()
    {
        if (Status == ETaskStatus.Idle)
        {
            ActiveChildIndex = -1;
        }
        ActiveChildIndex = ActiveChildIndex + 1;
        if (ActiveChildIndex >= Children.Count)
        {
            Status = ETaskStatus.Fail;
        }
        else
        {
            Status = ETaskStatus.Running;
        }
    }
}
