using System;

// A leaf that can take several ticks: ActionEnter when a run starts, ActionUpdate on every tick
// (its result is the node's status), and ActionExit once the run has finished.
[Serializable]
public abstract class BehaviorNode_BaseAction : BehaviorNode_Base
{
	public abstract void ActionEnter(Pawn pawn);
	public abstract ETaskStatus ActionUpdate(Pawn pawn);
	public abstract void ActionExit(Pawn pawn);

	public override ETaskStatus Tick(BehaviorTree tree, Pawn pawn)
	{
		if (Status != ETaskStatus.Running)
		{
			Status = ETaskStatus.Running;
			ActionEnter(pawn);
		}
		Status = ActionUpdate(pawn);
		if (Status != ETaskStatus.Running)
		{
			ActionExit(pawn);
		}
		return Status;
	}
}
