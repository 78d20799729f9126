/*
 * Serializable record of a prefab resource path, its width (default 40), exit depth and single-use
 * flag.
 */
using UnityEngine;

[System.Serializable]
public class ChunkInfo
{
		[ResourcePathString]
		public string m_prefabPath;
		public int m_prefabWidth = 40;
		public int m_prefabExitDepth;

    public bool m_singleUse;
}
