/// <summary>
/// Builds a spatial grid over the renderers under this transform, so they can be shown or hidden in
/// groups. Unless Prebuilt is set, Start runs four steps in order. It gathers objects and their
/// shared bounds. It splits those bounds in X and Z until each cell's diagonal is at most NodeSize.
/// It files each object into the deepest cell that alone overlaps it. It then prunes empty
/// subtrees. Setting a cell's Visible activates or deactivates only that cell's own objects. Y is
/// carried along but never tested, so cells behave as columns.
/// </summary>
public class QuadTree : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Chooses what OnDrawGizmos draws: cell outlines, markers above objects, or both.
	/// FlatVolumesOnly draws outlines at y 0; VolumesOnly draws them at full height.
	/// </summary>
	public enum EQuadTreeDebugMode
	{
		Off,
		All,
		ActorsOnly,
		FlatVolumesOnly,
		VolumesOnly,
	}
	[System.Serializable]
	public class QuadTreeNode
	{
		public UnityEngine.Vector3 Min;
		public UnityEngine.Vector3 Max;
		public UnityEngine.Vector3 Center;
		public QuadTree.QuadTreeNode[] Children;
		public System.Collections.Generic.List<UnityEngine.GameObject> Objs;
		/// <summary>
		/// Starts true, and the setter acts only on a change. The first hide deactivates the
		/// objects, and repeated sets of the same value do nothing.
		/// </summary>
		private bool _Visible = true;
		public bool Visible
		{
			get { return _Visible; }
			set
			{
				if (_Visible == value)
				{
					return;
				}
				if (Objs != null)
				{
					for (int i = 0; i < Objs.Count; i++)
					{
						if (Objs[i] != null)
						{
							Objs[i].SetActive(value);
						}
					}
				}
				_Visible = value;
			}
		}
		public bool IsLeaf
		{
			// Children is null for cells that were never split and for cells pruned by CleanNode.
			get { return Children == null; }
		}
		public QuadTreeNode(UnityEngine.Vector3 mn, UnityEngine.Vector3 mx)
		{
			Min = mn;
			Max = mx;
			// The center is the midpoint; Min (0,0,0) and Max (60,10,40) give (30,5,20).
			Center = (mx - mn) * 0.5f + mn;
		}
	}
	public bool Recursive = true;
	public float NodeSize = 30f;
	public bool AddToLeavesOnly;
	[UnityEngine.HideInInspector]
	public bool Prebuilt;
	/// <summary>
	/// The bounds start as a unit cube at the origin, and EnumerateChildren only grows them. The
	/// root therefore always covers (-1,-1,-1) to (1,1,1).
	/// </summary>
	protected UnityEngine.Vector3 m_Min = -UnityEngine.Vector3.one;
	protected UnityEngine.Vector3 m_Max = UnityEngine.Vector3.one;
	protected System.Collections.Generic.List<UnityEngine.GameObject> m_ObjList = new System.Collections.Generic.List<UnityEngine.GameObject>();
	public QuadTree.EQuadTreeDebugMode DebugMode;
	public QuadTree.QuadTreeNode m_Root;

	public virtual void Start()
	{
		if (!Prebuilt)
		{
			// The order matters. BuildTree needs the bounds from EnumerateChildren, and CleanTree
			// needs the objects that AddChildren files.
			EnumerateChildren();
			BuildTree();
			AddChildren();
			CleanTree();
			Prebuilt = true;
		}
	}

	public virtual void Reset()
	{
		m_Min = -UnityEngine.Vector3.one;
		m_Max = UnityEngine.Vector3.one;
		m_Root = null;
		m_ObjList = new System.Collections.Generic.List<UnityEngine.GameObject>();
		Prebuilt = false;
	}

	protected void EnumerateChildren()
	{
		// Scans only descendants; the tree's own object is not included.
		foreach (UnityEngine.Transform child in transform)
		{
			EnumerateChildren(child.gameObject);
		}
	}

	protected void EnumerateChildren(UnityEngine.GameObject o)
	{
		// Objects without a Renderer widen the bounds by their position but are not added to the
		// list. With Recursive false, only direct children are scanned.
		UnityEngine.Vector3 min = o.transform.position;
		UnityEngine.Vector3 max = o.transform.position;
		UnityEngine.Renderer renderer = o.GetComponent<UnityEngine.Renderer>();
		if (renderer != null)
		{
			min = renderer.bounds.min;
			max = renderer.bounds.max;
		}
		m_Min = UnityEngine.Vector3.Min(min, m_Min);
		m_Max = UnityEngine.Vector3.Max(max, m_Max);
		if (renderer != null)
		{
			m_ObjList.Add(o);
		}
		if (Recursive)
		{
			foreach (UnityEngine.Transform child in o.transform)
			{
				EnumerateChildren(child.gameObject);
			}
		}
	}

	protected void BuildTree()
	{
		m_Root = new QuadTree.QuadTreeNode(m_Min, m_Max);
		BuildNode(m_Root);
	}

	protected void BuildNode(QuadTree.QuadTreeNode n)
	{
		// Splits while the squared XZ diagonal exceeds NodeSize squared. With NodeSize 30, a 60 by
		// 40 area (diagonal about 72) splits into 30 by 20 cells (about 36). Those split into 15
		// by 10 cells (about 18), which stop.
		if (new UnityEngine.Vector2(n.Max.x - n.Min.x, n.Max.z - n.Min.z).sqrMagnitude > NodeSize * NodeSize)
		{
			// Quadrant 0 is low X and low Z, 1 is low X and high Z, 2 is high X and high Z, and 3
			// is high X and low Z. Each keeps the parent's full Y range.
			n.Children = new QuadTree.QuadTreeNode[4];
			n.Children[0] = new QuadTree.QuadTreeNode(n.Min, new UnityEngine.Vector3(n.Center.x, n.Max.y, n.Center.z));
			n.Children[1] = new QuadTree.QuadTreeNode(new UnityEngine.Vector3(n.Min.x, n.Min.y, n.Center.z), new UnityEngine.Vector3(n.Center.x, n.Max.y, n.Max.z));
			n.Children[2] = new QuadTree.QuadTreeNode(new UnityEngine.Vector3(n.Center.x, n.Min.y, n.Center.z), n.Max);
			n.Children[3] = new QuadTree.QuadTreeNode(new UnityEngine.Vector3(n.Center.x, n.Min.y, n.Min.z), new UnityEngine.Vector3(n.Max.x, n.Max.y, n.Center.z));
			BuildNode(n.Children[0]);
			BuildNode(n.Children[1]);
			BuildNode(n.Children[2]);
			BuildNode(n.Children[3]);
		}
	}

	protected void AddChildren()
	{
		foreach (UnityEngine.GameObject obj in m_ObjList)
		{
			UnityEngine.Vector3 min = obj.transform.position;
			UnityEngine.Vector3 max = obj.transform.position;
			if (obj.GetComponent<UnityEngine.Renderer>() != null)
			{
				min = obj.GetComponent<UnityEngine.Renderer>().bounds.min;
				max = obj.GetComponent<UnityEngine.Renderer>().bounds.max;
			}
			AddChildToNode(m_Root, obj, min, max);
		}
	}

	protected void AddChildToNode(QuadTree.QuadTreeNode n, UnityEngine.GameObject o, UnityEngine.Vector3 mn, UnityEngine.Vector3 mx)
	{
		if (!n.IsLeaf)
		{
			if (AddToLeavesOnly)
			{
				// In leaf mode, only the pivot position is tested and the first matching quadrant
				// wins, so a pivot on a shared edge goes to the lower index. A pivot outside all
				// four goes to quadrant 3, so every object ends in a leaf.
				UnityEngine.Vector3 pos = o.transform.position;
				if (AABBTest(n.Children[0].Min, n.Children[0].Max, pos, pos))
				{
					AddChildToNode(n.Children[0], o, mn, mx);
				}
				else if (AABBTest(n.Children[1].Min, n.Children[1].Max, pos, pos))
				{
					AddChildToNode(n.Children[1], o, mn, mx);
				}
				else if (AABBTest(n.Children[2].Min, n.Children[2].Max, pos, pos))
				{
					AddChildToNode(n.Children[2], o, mn, mx);
				}
				else
				{
					AddChildToNode(n.Children[3], o, mn, mx);
				}
				return;
			}
			// Otherwise an object goes down only if its bounds touch exactly one quadrant.
			// Touching edges count, so a box that crosses or rests on a center line stays in this
			// node's own list.
			if (AABBTest(n.Children[0].Min, n.Children[0].Max, mn, mx))
			{
				if (!AABBTest(n.Children[1].Min, n.Children[1].Max, mn, mx) && !AABBTest(n.Children[2].Min, n.Children[2].Max, mn, mx) && !AABBTest(n.Children[3].Min, n.Children[3].Max, mn, mx))
				{
					AddChildToNode(n.Children[0], o, mn, mx);
					return;
				}
			}
			else if (AABBTest(n.Children[1].Min, n.Children[1].Max, mn, mx))
			{
				if (!AABBTest(n.Children[2].Min, n.Children[2].Max, mn, mx) && !AABBTest(n.Children[3].Min, n.Children[3].Max, mn, mx))
				{
					AddChildToNode(n.Children[1], o, mn, mx);
					return;
				}
			}
			else if (AABBTest(n.Children[2].Min, n.Children[2].Max, mn, mx))
			{
				if (!AABBTest(n.Children[3].Min, n.Children[3].Max, mn, mx))
				{
					AddChildToNode(n.Children[2], o, mn, mx);
					return;
				}
			}
			else if (AABBTest(n.Children[3].Min, n.Children[3].Max, mn, mx))
			{
				AddChildToNode(n.Children[3], o, mn, mx);
				return;
			}
		}
		// Objs is created on first use, so cells without objects keep it null.
		if (n.Objs == null)
		{
			n.Objs = new System.Collections.Generic.List<UnityEngine.GameObject>();
		}
		n.Objs.Add(o);
	}

	protected virtual void CleanTree()
	{
		CleanNode(m_Root);
	}

	/// <summary>
	/// Returns the object count of the subtree and drops the children of any node whose subtree is
	/// empty. A node holding objects only in itself keeps its empty children.
	/// </summary>
	protected virtual int CleanNode(QuadTree.QuadTreeNode n)
	{
		int count = n.Objs != null ? n.Objs.Count : 0;
		if (n.Children != null)
		{
			count += CleanNode(n.Children[0]);
			count += CleanNode(n.Children[1]);
			count += CleanNode(n.Children[2]);
			count += CleanNode(n.Children[3]);
			if (count == 0)
			{
				n.Children = null;
			}
		}
		return count;
	}

	protected bool AABBTest(UnityEngine.Vector3 mn1, UnityEngine.Vector3 mx1, UnityEngine.Vector3 mn2, UnityEngine.Vector3 mx2)
	{
		// Tests overlap on X and Z only, and touching edges count as overlap.
		if (mx1.x < mn2.x)
		{
			return false;
		}
		if (mx1.z < mn2.z)
		{
			return false;
		}
		if (mn1.x > mx2.x)
		{
			return false;
		}
		if (mn1.z > mx2.z)
		{
			return false;
		}
		return true;
	}

	private void OnDrawGizmos()
	{
		if (m_Root != null && DebugMode != QuadTree.EQuadTreeDebugMode.Off)
		{
			DrawGizmosNode(m_Root, 0);
		}
	}

	private void DrawGizmosNode(QuadTree.QuadTreeNode n, int d)
	{
		// At play time, hidden cells and their subtrees are skipped.
		if (UnityEngine.Application.isPlaying && !n.Visible)
		{
			return;
		}
		// The color shows depth: red for the root, then orange, yellow, magenta, blue, green, and
		// white from depth 6 on.
		switch (d)
		{
		case 0:
			UnityEngine.Gizmos.color = UnityEngine.Color.red;
			break;
		case 1:
			UnityEngine.Gizmos.color = new UnityEngine.Color(1f, 0.5f, 0f);
			break;
		case 2:
			UnityEngine.Gizmos.color = UnityEngine.Color.yellow;
			break;
		case 3:
			UnityEngine.Gizmos.color = UnityEngine.Color.magenta;
			break;
		case 4:
			UnityEngine.Gizmos.color = UnityEngine.Color.blue;
			break;
		case 5:
			UnityEngine.Gizmos.color = UnityEngine.Color.green;
			break;
		default:
			UnityEngine.Gizmos.color = UnityEngine.Color.white;
			break;
		}
		if (DebugMode != QuadTree.EQuadTreeDebugMode.ActorsOnly)
		{
			if (DebugMode == QuadTree.EQuadTreeDebugMode.VolumesOnly)
			{
				// Outlines widen in X and narrow in Z by 0.2 per level, which offsets edges shared
				// between levels.
				UnityEngine.Gizmos.DrawWireCube(n.Center, new UnityEngine.Vector3(n.Max.x - n.Min.x + 0.2f * d, n.Max.y - n.Min.y, n.Max.z - n.Min.z - 0.2f * d));
			}
			else
			{
				UnityEngine.Gizmos.DrawWireCube(new UnityEngine.Vector3(n.Center.x, 0f, n.Center.z), new UnityEngine.Vector3(n.Max.x - n.Min.x + 0.2f * d, 0f, n.Max.z - n.Min.z - 0.2f * d));
			}
		}
		if (DebugMode != QuadTree.EQuadTreeDebugMode.VolumesOnly && DebugMode != QuadTree.EQuadTreeDebugMode.FlatVolumesOnly && n.Objs != null)
		{
			foreach (UnityEngine.GameObject obj in n.Objs)
			{
				UnityEngine.Gizmos.DrawLine(obj.transform.position, obj.transform.position + UnityEngine.Vector3.up * 20f);
				UnityEngine.Gizmos.DrawCube(obj.transform.position + UnityEngine.Vector3.up * 20f, UnityEngine.Vector3.one);
			}
		}
		if (n.Children != null && n.Children.Length == 4)
		{
			if (n.Children[0] != null)
			{
				DrawGizmosNode(n.Children[0], d + 1);
			}
			if (n.Children[1] != null)
			{
				DrawGizmosNode(n.Children[1], d + 1);
			}
			if (n.Children[2] != null)
			{
				DrawGizmosNode(n.Children[2], d + 1);
			}
			if (n.Children[3] != null)
			{
				DrawGizmosNode(n.Children[3], d + 1);
			}
		}
	}
}
