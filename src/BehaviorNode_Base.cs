using System;

// A node of a pawn's behaviour tree. Tick runs the node once and reports its status; once the node
// has finished, the base Tick re-arms everything below it to Idle, so a Sequence or a TimeOut that is
// run again starts over, also where a child was cut off while it was still running.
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
		if (Status != ETaskStatus.Running)
		{
			RearmChildren();
		}
		return Status;
	}

	private void RearmChildren()
	{
		foreach (GraphNode node in Children)
		{
			BehaviorNode_Base child = node as BehaviorNode_Base;
			if (child != null && child.Status != ETaskStatus.Idle)
			{
				child.Status = ETaskStatus.Idle;
				child.RearmChildren();
			}
		}
	}
}
