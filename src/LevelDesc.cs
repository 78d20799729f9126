/*
 * Asset of level start options: custom animation path, standing start, camera and input locks,
 * minimum Y.
 */
using UnityEngine;


[CreateAssetMenu(menuName = "Desc/Level")]
public class LevelDesc : Desc
{
    [ResourcePathString]
    public string m_startCustomAnim;

    public bool m_startStanding = false;
    public bool m_startLockCamera = false;
    public bool m_startLockInput = false;
    public float m_minimumYPosition;
}
