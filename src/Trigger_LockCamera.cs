/*
 * On entry, locks or unlocks the shared side-scrolling camera according to m_lockCamera, fetching
 * the camera each time.
 */
using UnityEngine;

public class Trigger_LockCamera : Trigger_Base {

	
	
	SideScrollingCamera m_camera;
    public bool m_lockCamera = false;

	public override void PlayerEnter()
	{
		m_camera = Game.Instance().m_camera;
        if (m_lockCamera)
		    m_camera.Lock();
        else
            m_camera.Unlock();
	}
}
