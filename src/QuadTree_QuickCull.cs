/// <summary>
/// Culls the quad tree by distance. Each frame, cells whose XZ area meets a box of half-size
/// NodeSize around the main camera stay shown, and every other cell is hidden along with its
/// subtree.
/// </summary>
public class QuadTree_QuickCull : QuadTree
{
	public override void Start()
	{
		base.Start();
		if (Prebuilt)
		{
			ShowNode(m_Root);
		}
	}

	private void Update()
	{
		if (UnityEngine.Camera.main != null)
		{
			UnityEngine.Vector3 cameraPos = UnityEngine.Camera.main.transform.position;
			CheckNode(m_Root, cameraPos - UnityEngine.Vector3.one * NodeSize, cameraPos + UnityEngine.Vector3.one * NodeSize);
		}
	}

	private void CheckNode(QuadTree.QuadTreeNode n, UnityEngine.Vector3 mn, UnityEngine.Vector3 mx)
	{
		// Children are checked before this cell is marked visible. A cell outside the box is
		// hidden together with its whole subtree.
		if (AABBTest(n.Min, n.Max, mn, mx))
		{
			if (n.Children != null && n.Children.Length == 4)
			{
				CheckNode(n.Children[0], mn, mx);
				CheckNode(n.Children[1], mn, mx);
				CheckNode(n.Children[2], mn, mx);
				CheckNode(n.Children[3], mn, mx);
			}
			n.Visible = true;
		}
		else
		{
			HideNode(n);
		}
	}

	public void HideNode(QuadTree.QuadTreeNode n)
	{
		// Stopping at an already hidden cell is enough, because hiding always hides the whole
		// subtree.
		if (!n.Visible)
		{
			return;
		}
		n.Visible = false;
		if (n.Children != null && n.Children.Length == 4)
		{
			HideNode(n.Children[0]);
			HideNode(n.Children[1]);
			HideNode(n.Children[2]);
			HideNode(n.Children[3]);
		}
	}

	public void ShowNode(QuadTree.QuadTreeNode n)
	{
		n.Visible = true;
		if (n.Children != null && n.Children.Length == 4)
		{
			ShowNode(n.Children[0]);
			ShowNode(n.Children[1]);
			ShowNode(n.Children[2]);
			ShowNode(n.Children[3]);
		}
	}
}
