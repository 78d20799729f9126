/*
 * Behavior tree graph data that finds its root as the first BehaviorNode_Root in Nodes and caches
 * it.
 */
using UnityEngine;
using System;

[Serializable]
public class BehaviorTreeData : GraphData
{
    private BehaviorNode_Root _root;

    public BehaviorNode_Root Root
    {
        get
        {
            // With no root node the getter returns null and searches again on the next access.
            // Once found, the cached root stays even if Nodes changes.
            if(_root == null)
            {
                foreach(GraphNode node in Nodes)
                {
                    _root = node as BehaviorNode_Root;
                    if(_root != null)
                    {
                        break;
                    }
                }
            }

            return _root;                    
        }
    }
}
