/// <summary>
/// Builds the quad tree. During pruning, it gathers each cell's own objects under a new GameObject
/// at the cell center, with one LODGroup over all their renderers. Both LOD levels use the same
/// renderers, so the group stays fully drawn until its screen height falls below ScreenPercentage,
/// and is culled after that.
/// </summary>
public class QuadTree_LODGroup : QuadTree
{
	public float ScreenPercentage = 0.01f;

	public override void Start()
	{
		base.Start();
	}

	private void Update()
	{
	}

	protected override void CleanTree()
	{
		CleanNode(m_Root);
	}

	protected override int CleanNode(QuadTree.QuadTreeNode n)
	{
		// base.CleanNode recurses through this override, so child cells are grouped before their
		// parent.
		int count = base.CleanNode(n);
		if (count > 0 && n.Objs != null && n.Objs.Count > 0)
		{
			UnityEngine.GameObject group = new UnityEngine.GameObject();
			group.transform.position = n.Center;
			group.transform.parent = gameObject.transform;
			System.Collections.Generic.List<UnityEngine.Renderer> renderers = new System.Collections.Generic.List<UnityEngine.Renderer>();
			foreach (UnityEngine.GameObject obj in n.Objs)
			{
				// Reparenting through transform.parent keeps each object's world position and
				// moves it under the group.
				obj.transform.parent = group.transform;
				renderers.AddRange(obj.GetComponentsInChildren<UnityEngine.Renderer>());
			}
			// Removes LODGroups already on the moved objects or their children, so only the new
			// group controls these renderers. Destroy takes effect at the end of the frame.
			UnityEngine.LODGroup[] existingGroups = group.GetComponentsInChildren<UnityEngine.LODGroup>();
			foreach (UnityEngine.LODGroup existing in existingGroups)
			{
				UnityEngine.Object.Destroy(existing);
			}
			if (renderers.Count > 0)
			{
				UnityEngine.Renderer[] rendererArray = renderers.ToArray();
				UnityEngine.LODGroup lodGroup = group.AddComponent<UnityEngine.LODGroup>();
				lodGroup.SetLODS(new UnityEngine.LOD[]
				{
					new UnityEngine.LOD(1f, rendererArray),
					new UnityEngine.LOD(ScreenPercentage, rendererArray)
				});
				lodGroup.RecalculateBounds();
			}
		}
		return count;
	}
}
