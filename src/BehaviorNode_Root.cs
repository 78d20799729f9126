using System;

// The entry of a behaviour tree (BehaviorTreeData.Root): each tick runs its first child and
// reports that child's status; a tree without a child fails.
[Serializable]
public class BehaviorNode_Root : BehaviorNode_Base
{
	public override ETaskStatus Tick(BehaviorTree tree, Pawn pawn)
	{
		BehaviorNode_Base child = Children.Count > 0 ? Children[0] as BehaviorNode_Base : null;
		Status = child != null ? child.Tick(tree, pawn) : ETaskStatus.Fail;
		return base.Tick(tree, pawn);
	}
}
