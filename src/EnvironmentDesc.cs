/*
 * Asset that lists the chunk prefabs and landmark prefabs an environment spawns from.
 */
using UnityEngine;

[CreateAssetMenu( menuName = "Desc/Environment" )]
public class EnvironmentDesc : Desc
{
    public ChunkInfo[]      m_chunkPrefabs      = new ChunkInfo[0];
    public LandmarkInfo[]   m_landmarkPrefabs   = new LandmarkInfo[0];
}
