/*
 * On entry, gives the player a locked position, per-axis lock flags and a locked rotation. The
 * position is the turn location, or this trigger's own position when none is set. When
 * m_useCameraZoom is set, the camera also zooms.
 */
using UnityEngine;

public class Trigger_Turn: Trigger_Base {

	[SerializeField] bool m_lockPositionX = false;
	[SerializeField] bool m_lockPositionZ = false;
	[SerializeField] Vector3 m_rotation;
    [SerializeField] Transform m_turnLocation;
	[SerializeField] Vector3 m_cameraZoom = new Vector3(.2f, .22f, 2.6f);
    [SerializeField] bool m_useCameraZoom = true;

    public override void PlayerEnter()
	{
        if (m_turnLocation == null)
        {
            m_Player.m_lockedPosition = transform.position;
        }
        else
        {
            m_Player.m_lockedPosition = m_turnLocation.position;
        }

		m_Player.m_lockPositionX = m_lockPositionX;
		m_Player.m_lockPositionZ = m_lockPositionZ;
		m_Player.m_lockedRotation = m_rotation;
        if (m_useCameraZoom)
		    Game.Instance().m_camera.ZoomCamera(m_cameraZoom);
	}

	/// <summary>
	/// The empty override replaces the base class's exit handling, so leaving this trigger does
	/// nothing.
	/// </summary>
	protected override void OnTriggerExit(Collider other) {}

}
