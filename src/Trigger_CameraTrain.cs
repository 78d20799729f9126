/*
 * On player entry, resets the camera, then applies m_newOffset once, m_duration seconds later,
 * from Update.
 */
using UnityEngine;

public class Trigger_CameraTrain : Trigger_Base
{
	public Vector3 m_newOffset;
	public float m_duration = 0;
	
	private SideScrollingCamera m_camera;
	private float m_newOffsetStartTime = 0;
	private bool m_triggerActive = false;
	
	void Update()
	{
		if( m_triggerActive )
		{			
			// The comparison is strict. For example, with a duration of 2 and entry at time 10,
			// the offset applies on the first frame after time 12.
			if( Time.time - m_newOffsetStartTime > m_duration )
			{
				m_triggerActive = false;
				m_camera.OffsetCamera(m_newOffset);				
			}
		}
	}
	
	public override void PlayerEnter()
	{
		m_camera = Game.Instance().m_camera;
		m_camera.ResetCamera();
		
		m_triggerActive = true;
		m_newOffsetStartTime = Time.time;
	}
}
