using System;

// Base of the nodes that wrap a single child, Children[0], and decide when it is ticked and what
// its result counts as.
[Serializable]
public abstract class BehaviorNode_BaseDecorator : BehaviorNode_Base
{
}
