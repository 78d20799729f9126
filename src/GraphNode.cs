/// <summary>
/// A node in an editor graph with two ordered connector lists, Parents and Children. A null entry
/// is an empty connector slot. Linking keeps both sides in step: the Disconnect methods null the
/// matching slot on the other node, and the Remove methods delete it and refill an emptied list
/// with one null slot. Most changes recompute Size from the name length and the slot count.
/// Connector rectangles and hit tests derive from Position, Size and the layout constants.
/// </summary>
public class GraphNode : UnityEngine.ScriptableObject
{
	[UnityEngine.HideInInspector]
	public UnityEngine.Vector2 Position;
	[UnityEngine.HideInInspector]
	public UnityEngine.Vector2 Size;
	public static UnityEngine.Vector2 DefaultSize = new UnityEngine.Vector2(160f, 80f);
	public const int ConnectorSize = 8;
	public const int Border = 3;
	public const int TitleHeight = 24;
	public const int LineHeight = 16;
	[UnityEngine.HideInInspector]
	public System.Collections.Generic.List<GraphNode> Parents = new System.Collections.Generic.List<GraphNode>();
	[UnityEngine.HideInInspector]
	public System.Collections.Generic.List<GraphNode> Children = new System.Collections.Generic.List<GraphNode>();
	public string Comment = string.Empty;

	public virtual string DisplayName
	{
		get { return "Graph Node"; }
	}

	public virtual int MaxParents
	{
		// A negative maximum means no limit on parent connectors; MaxChildren follows the same
		// rule.
		get { return -1; }
	}

	public virtual int MaxChildren
	{
		get { return -1; }
	}

	public bool HasParents
	{
		get { return Parents != null && Parents.Count > 0; }
	}

	public bool HasChildren
	{
		get { return Children != null && Children.Count > 0; }
	}

	public bool CanAddParent
	{
		// True while below the limit, or always when MaxParents is negative. If the list is null,
		// nothing can be added.
		get { return Parents != null && (Parents.Count < MaxParents || MaxParents < 0); }
	}

	public bool CanAddChild
	{
		get { return Children != null && (Children.Count < MaxChildren || MaxChildren < 0); }
	}

	public virtual bool ShouldDrawContainerNoFocus
	{
		get { return true; }
	}

	public void AddParent(GraphNode parent)
	{
		// A real node that is already present is rejected. Null is always accepted, so several
		// empty slots can coexist.
		if (CanAddParent && (!Parents.Contains(parent) || parent == null))
		{
			Parents.Add(parent);
			ResizeForContents();
		}
	}

	public void AddChild(GraphNode child)
	{
		if (CanAddChild && (!Children.Contains(child) || child == null))
		{
			Children.Add(child);
			ResizeForContents();
		}
	}

	public void SetParent(int index, GraphNode parent)
	{
		// Writes only within range. It does not touch the other node's list and does not resize.
		if (Parents != null && index >= 0 && index < Parents.Count)
		{
			Parents[index] = parent;
		}
	}

	public void SetChild(int index, GraphNode child)
	{
		if (Children != null && index >= 0 && index < Children.Count)
		{
			Children[index] = child;
		}
	}

	public void InsertParent(int index, GraphNode parent)
	{
		if (CanAddParent && (!Parents.Contains(parent) || parent == null))
		{
			Parents.Insert(index, parent);
			ResizeForContents();
		}
	}

	public void InsertChild(int index, GraphNode child)
	{
		if (CanAddChild && (!Children.Contains(child) || child == null))
		{
			Children.Insert(index, child);
			ResizeForContents();
		}
	}

	public void DisconnectParent(int index)
	{
		if (Parents != null && index >= 0 && index < Parents.Count)
		{
			GraphNode parent = Parents[index];
			if (parent != null)
			{
				// Only the first slot on the parent that points here is cleared. This node keeps
				// its own slot as a null placeholder, so slot counts and layout stay the same.
				int childIndex = parent.Children.IndexOf(this);
				if (childIndex >= 0)
				{
					parent.Children[childIndex] = null;
				}
			}
			Parents[index] = null;
		}
	}

	public void DisconnectChild(int index)
	{
		if (Children != null && index >= 0 && index < Children.Count)
		{
			GraphNode child = Children[index];
			if (child != null)
			{
				int parentIndex = child.Parents.IndexOf(this);
				if (parentIndex >= 0)
				{
					child.Parents[parentIndex] = null;
				}
			}
			Children[index] = null;
		}
	}

	public void RemoveParent(int index)
	{
		if (Parents != null && index >= 0 && index < Parents.Count)
		{
			GraphNode parent = Parents[index];
			if (parent != null)
			{
				// List.Remove drops only the first matching entry on the other node. That node
				// then gets a placeholder if its list empties, and it resizes.
				parent.Children.Remove(this);
				parent.GuaranteeMinimumChildren();
				parent.ResizeForContents();
			}
			Parents.RemoveAt(index);
			// Refills an emptied list with one null slot, so the node keeps showing at least one
			// parent connector.
			GuaranteeMinimumParents();
			ResizeForContents();
		}
	}

	public void RemoveChild(int index)
	{
		if (Children != null && index >= 0 && index < Children.Count)
		{
			GraphNode child = Children[index];
			if (child != null)
			{
				child.Parents.Remove(this);
				child.GuaranteeMinimumParents();
				child.ResizeForContents();
			}
			Children.RemoveAt(index);
			GuaranteeMinimumChildren();
			ResizeForContents();
		}
	}

	public void GuaranteeMinimumConnectors()
	{
		GuaranteeMinimumParents();
		GuaranteeMinimumChildren();
	}

	private void GuaranteeMinimumParents()
	{
		if (Parents != null && Parents.Count == 0)
		{
			// This goes through AddParent, so nothing is added when MaxParents is zero.
			AddParent(null);
		}
	}

	private void GuaranteeMinimumChildren()
	{
		if (Children != null && Children.Count == 0)
		{
			AddChild(null);
		}
	}

	public void SanitizeParents(System.Collections.Generic.List<GraphNode> allNodes)
	{
		if (Parents == null)
		{
			return;
		}
		// Iterating backwards keeps indices valid while removing. A link survives only if the
		// parent is non-null, lists this node as a child, and is in allNodes. Placeholders and
		// one-sided links are therefore dropped.
		for (int i = Parents.Count - 1; i >= 0; i--)
		{
			GraphNode parent = Parents[i];
			if (parent == null || !parent.Children.Contains(this) || !allNodes.Contains(parent))
			{
				Parents.RemoveAt(i);
			}
		}
		if (MaxParents >= 0)
		{
			// Trims entries past the limit from the end. For example, MaxParents 2 with 4 entries
			// removes indices 3 and then 2 through RemoveParent, which also unlinks the other
			// side.
			for (int i = Parents.Count - 1; i >= MaxParents; i--)
			{
				RemoveParent(i);
			}
		}
		GuaranteeMinimumParents();
		ResizeForContents();
	}

	public void SanitizeChildren(System.Collections.Generic.List<GraphNode> allNodes)
	{
		if (Children == null)
		{
			return;
		}
		// Applies the same three checks as SanitizeParents, to the child side.
		for (int i = Children.Count - 1; i >= 0; i--)
		{
			GraphNode child = Children[i];
			if (child == null || !child.Parents.Contains(this) || !allNodes.Contains(child))
			{
				Children.RemoveAt(i);
			}
		}
		if (MaxChildren >= 0)
		{
			for (int i = Children.Count - 1; i >= MaxChildren; i--)
			{
				RemoveChild(i);
			}
		}
		GuaranteeMinimumChildren();
		ResizeForContents();
	}

	public void ClearParents()
	{
		if (Parents != null)
		{
			// Removing from the end keeps indices valid. For example, clearing [A, B] with no
			// limit ends as two null slots: the last RemoveParent adds one placeholder, and the
			// AddParent below adds another.
			for (int i = Parents.Count - 1; i >= 0; i--)
			{
				RemoveParent(i);
			}
			AddParent(null);
		}
	}

	public void ClearChildren()
	{
		if (Children != null)
		{
			for (int i = Children.Count - 1; i >= 0; i--)
			{
				RemoveChild(i);
			}
			AddChild(null);
		}
	}

	public void Translate(UnityEngine.Vector2 delta, bool recursive = false)
	{
		if (recursive)
		{
			// The visited set makes a node reachable through several parents move only once.
			System.Collections.Generic.HashSet<GraphNode> visitedNodes = new System.Collections.Generic.HashSet<GraphNode>();
			TranslateRecursive(delta, visitedNodes);
		}
		else
		{
			Position += delta;
		}
	}

	public void TranslateRecursive(UnityEngine.Vector2 delta, System.Collections.Generic.HashSet<GraphNode> visitedNodes)
	{
		Position += delta;
		foreach (GraphNode child in Children)
		{
			if (child != null && !visitedNodes.Contains(child))
			{
				visitedNodes.Add(child);
				child.TranslateRecursive(delta, visitedNodes);
			}
		}
	}

	public virtual void ResizeForContents()
	{
		// Width is the larger of DefaultSize.x and 8 units per name character; "Graph Node" gives
		// 80, so the width stays 160. Height adds 20 per row of the longer list, so 3 children and
		// 1 parent give 80 + 60 = 140.
		Size.x = UnityEngine.Mathf.Max(DefaultSize.x, ConnectorSize * DisplayName.Length);
		int lines = 0;
		if (HasParents)
		{
			lines = UnityEngine.Mathf.Max(lines, Parents.Count);
		}
		if (HasChildren)
		{
			lines = UnityEngine.Mathf.Max(lines, Children.Count);
		}
		Size.y = DefaultSize.y + 20 * lines;
	}

	public UnityEngine.Rect GetParentConnectorRect(int index)
	{
		if (Parents != null && index >= 0 && index < Parents.Count)
		{
			// Parent connectors sit on the left edge, stacked LineHeight apart below the title;
			// index 2 is at Position.y + 24 + 32. An index out of range gives an empty rect at the
			// origin.
			return new UnityEngine.Rect(Position.x + Border, Position.y + TitleHeight + index * LineHeight, 9f, 9f);
		}
		return new UnityEngine.Rect(0f, 0f, 0f, 0f);
	}

	public UnityEngine.Rect GetChildConnectorRect(int index)
	{
		if (Children != null && index >= 0 && index < Children.Count)
		{
			// Child connectors mirror this on the right edge, inset by ConnectorSize plus Border
			// from the node's width.
			return new UnityEngine.Rect(Position.x + Size.x - ConnectorSize - Border, Position.y + TitleHeight + index * LineHeight, 9f, 9f);
		}
		return new UnityEngine.Rect(0f, 0f, 0f, 0f);
	}

	public bool GetParentIndexFromPos(UnityEngine.Vector2 pos, out int index)
	{
		// Reports the first connector whose rect contains pos. Index is 0 when nothing is hit, so
		// check the return value.
		index = 0;
		if (Parents != null)
		{
			for (int i = 0; i < Parents.Count; i++)
			{
				if (GetParentConnectorRect(i).Contains(pos))
				{
					index = i;
					return true;
				}
			}
		}
		return false;
	}

	public bool GetChildIndexFromPos(UnityEngine.Vector2 pos, out int index)
	{
		index = 0;
		if (Children != null)
		{
			for (int i = 0; i < Children.Count; i++)
			{
				if (GetChildConnectorRect(i).Contains(pos))
				{
					index = i;
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Recurses to the base type first, then appends each name with slashes, so the path runs from
	/// just below baseType down to type. For C : B : A with baseType A, the result is "B/C". If
	/// baseType is not an ancestor, the path starts at the root type.
	/// </summary>
	public static void GetClassHierarchy(System.Type type, System.Type baseType, ref string path)
	{
		if (type == null || type == baseType)
		{
			return;
		}
		if (type.BaseType != null)
		{
			GetClassHierarchy(type.BaseType, baseType, ref path);
		}
		if (path == null)
		{
			path = string.Empty;
		}
		if (path != string.Empty)
		{
			path = path + "/";
		}
		path = path + type.Name;
	}
}
