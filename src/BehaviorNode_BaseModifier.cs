using System;

// A leaf that does its work at once: Execute's result is the node's Success or Fail.
[Serializable]
public abstract class BehaviorNode_BaseModifier : BehaviorNode_Base
{
	public abstract bool Execute(Pawn pawn);

	public override ETaskStatus Tick(BehaviorTree tree, Pawn pawn)
	{
		Status = Execute(pawn) ? ETaskStatus.Success : ETaskStatus.Fail;
		return Status;
	}
}
