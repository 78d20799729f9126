using System;

// Base of the nodes that run several children in their own order, such as BehaviorNode_Sequence.
[Serializable]
public abstract class BehaviorNode_Composite : BehaviorNode_Base
{
}
