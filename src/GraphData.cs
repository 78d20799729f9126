/*
 * Serializable graph of ScriptableObject nodes that have parent and child slots, plus
 * free-floating comments. Nodes are created by type, connected slot to slot, picked by point,
 * removed, and cleaned of null entries. CopyInto clones each node and then rewires the clones'
 * links through an old-to-new map, so copied links point at the copied nodes.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class GraphData
{
    public List<GraphNode> Nodes = new List<GraphNode>();
    public List<GraphComment> Comments = new List<GraphComment>();

    public virtual bool AllowCircularReference { get { return false; } }

    public virtual void CopyInto(GraphData newCopy)
    {
        var mapping = new Dictionary<GraphNode, GraphNode>();

        newCopy.Nodes = new List<GraphNode>();

        foreach(var node in this.Nodes)
        {
            var nodeCopy = UnityEngine.Object.Instantiate(node);
            newCopy.Nodes.Add(nodeCopy);
            mapping[node] = nodeCopy;
        }

        // This second pass runs only after every clone exists, because a link can point to a node
        // later in the list. Empty slots are re-added as null, so each clone keeps its slot count
        // and slot positions.
        for (int i = 0; i < newCopy.Nodes.Count; i++)
        {
            var oldNode = this.Nodes[i];
            var newNode = newCopy.Nodes[i];

            newNode.Parents.Clear();
            newNode.Children.Clear();

            foreach (var parent in oldNode.Parents)
            {
                if (parent != null)
                {
                    newNode.Parents.Add(mapping[parent]);
                }
                else
                {
                    newNode.Parents.Add(null);
                }
            }

            foreach (var child in oldNode.Children)
            {
                if (child != null)
                {
                    newNode.Children.Add(mapping[child]);
                }
                else
                {
                    newNode.Children.Add(null);
                }
            }
        }
        
        // The list is new, but it holds the same GraphComment objects, so editing a comment in the
        // copy also edits it in the source.
        newCopy.Comments = new List<GraphComment>(this.Comments);
    }

    public bool ConnectNodes(GraphNode parent, int parentNodeChildIndex, GraphNode child, int childNodeParentIndex)
    {
        // Rejects null ends, self-links and out-of-range slot indices. Both slots must already
        // exist; for example, a parent with two child slots accepts index 0 or 1. Whatever already
        // occupies either slot is disconnected first.
        if(parent != null && child != null && parent != child && parentNodeChildIndex >= 0 && parentNodeChildIndex < parent.Children.Count && childNodeParentIndex >= 0 && childNodeParentIndex < child.Parents.Count)
        {
            bool canConnect = true;

            if(canConnect)
            {
                // Disconnect existing nodes at the location first
                parent.DisconnectChild(parentNodeChildIndex);
                child.DisconnectParent(childNodeParentIndex);

                // Now actually connect them
                parent.SetChild(parentNodeChildIndex, child);
                child.SetParent(childNodeParentIndex, parent);

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the first node, in list order, whose rectangle contains the point, edges included.
    /// When nodes overlap, later nodes in the list are never reached.
    /// </summary>
    public GraphNode PickNode(Vector2 pos)
    {
        foreach (GraphNode node in Nodes)
        {
            if (node != null)
            {
                float left = node.Position.x;
                float top = node.Position.y;
                float right = left + node.Size.x;
                float bottom = top + node.Size.y;

                if (pos.x >= left && pos.y >= top && pos.x <= right && pos.y <= bottom)
                {
                    return node;
                }
            }
        }

        return null;
    }

    public GraphNode AddNode(Type nodeType)
    {
        // The as cast gives null when the created object is not a GraphNode, and in that case
        // nothing is added.
        GraphNode newNode = ScriptableObject.CreateInstance(nodeType) as GraphNode;
        if (newNode != null)
        {
            Nodes.Add(newNode);
            return newNode;
        }

        return null;
    }

    public void RemoveNode(GraphNode node)
    {
        if (node != null)
        {
            node.ClearParents();
            node.ClearChildren();
            Nodes.Remove(node);
        }
    }

    public virtual void SanitizeNodes()
    {
        if (Nodes != null)
        {
            // Walks backwards so that RemoveAt does not shift entries that are still to be
            // visited.
            for (int i = Nodes.Count - 1; i >= 0; i--)
            {
                GraphNode node = Nodes[i];

                if(node != null)
                {
                    node.SanitizeParents(Nodes);
                    node.SanitizeChildren(Nodes);
                }
                else
                {
                    Nodes.RemoveAt(i);
                }
            }
        }
    }
}
