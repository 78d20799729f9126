/*
 * Editor asset listing Resources paths with a count each; ObjectPool preloads that many instances
 * of each path.
 */
using UnityEngine;

[System.Serializable]
public class ResourceCount
{
	[ResourcePathString]
	public string m_path;
	public int m_count;
}

/// <summary>
/// Closes the generic list over ResourceCount so it can be a serialized field.
/// </summary>
[System.Serializable]
public class ResourceCountList : SortableList<ResourceCount>
{
}

[CreateAssetMenu]
public class ResourceList : ScriptableObject
{
	[SerializeField]
	ResourceCountList m_resources = new ResourceCountList();

	//-------------------------------------------------------------------------------------------------
	public ResourceCountList Resources
	{
		get { return m_resources; }
	}
}
