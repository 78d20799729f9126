/*
 * Immediately offsets the game camera by m_newOffset when the player first enters.
 */
using UnityEngine;

public class Trigger_CameraObstacleStart : Trigger_Base
{
	public Vector3 m_newOffset;
	
	private SideScrollingCamera m_camera;
	
	
	public override void PlayerEnter()
	{
		m_camera = Game.Instance().m_camera;		
		m_camera.OffsetCamera(m_newOffset);
	}
}
