/*
 * Resets the game camera to its default view when the player first enters.
 */
using UnityEngine;

public class Trigger_CameraObstacleEnd : Trigger_Base
{	
	private SideScrollingCamera m_camera;
	
	public override void PlayerEnter()
	{
		m_camera = Game.Instance().m_camera;
		m_camera.ResetCamera();
	}
}
