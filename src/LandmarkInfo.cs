/// <summary>
/// A landmark: chunks placed in order, and the episode whose unlock makes it eligible (none: always).
/// </summary>
[System.Serializable]
public class LandmarkInfo
{
	public EpisodeDesc EpisodeDesc;
	public ChunkInfo[] m_chunks = new ChunkInfo[0];
}
