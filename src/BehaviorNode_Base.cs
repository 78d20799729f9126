using System;

// A node of a pawn's behaviour tree. Tick runs the node once and reports its status; the base
// Tick re-arms every finished node below this one to Idle, so a Sequence or a TimeOut that is run
// again starts over instead of resuming where it ended.
[Serializable]
public class BehaviorNode_Base : GraphNode
{
	public enum ETaskStatus
	{
		Idle,
		Running,
		Success,
		Fail,
		Exiting
	}

	public ETaskStatus Status { get; set; }
	public int ActiveChildIndex { get; set; }

	public virtual ETaskStatus Tick(BehaviorTree tree, Pawn pawn)
	{
		RearmFinishedChildren();
		return Status;
	}

	protected void RearmFinishedChildren()
	{
		foreach (GraphNode node in Children)
		{
			BehaviorNode_Base child = node as BehaviorNode_Base;
			if (child != null && child.Status != ETaskStatus.Idle && child.Status != ETaskStatus.Running)
			{
				child.Status = ETaskStatus.Idle;
				child.RearmFinishedChildren();
			}
		}
	}
}
