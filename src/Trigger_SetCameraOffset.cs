/*
 * Moves the side-scrolling camera to a new offset on entry, eased over a duration with a curve
 * when the duration is positive. It can also retarget where the camera looks. When m_resetDelay is
 * positive, Update resets the camera that many seconds after entry.
 */
using UnityEngine;

public class Trigger_SetCameraOffset : Trigger_Base
{

    SideScrollingCamera m_camera;
    public Vector3 m_newOffset;

    public float m_newOffsetDuration;
    public AnimationCurve m_newOffsetCurve;

    public bool m_useLookOffset;
    public Vector3 m_newLookOffset;

    public float m_resetDelay;

    private bool m_active;
    private float m_startTime;

    void Update()
    {
        // A zero or negative reset delay leaves the new offset in place indefinitely.
        if (m_active && m_resetDelay > 0)
            if (Time.time - m_startTime > m_resetDelay)
            {
                m_camera.ResetCamera();
                m_active = false;
            }
    }

    public override void PlayerEnter()
    {
        m_camera = Game.Instance().m_camera;
        // Turns the configured target into a change from the current follow offset, and the field
        // holds that change afterwards. For example, a target of (0, 3, -8) with a follow offset
        // of (0, 2, -10) passes (0, 1, 2).
        m_newOffset -= m_camera.m_followOffset;

        //Move the camera.
        if (m_newOffsetDuration > 0)
        {
            m_camera.OffsetCamera(m_newOffset, m_newOffsetDuration, m_newOffsetCurve);
        }
        else
        {
            m_camera.OffsetCamera(m_newOffset);
        }
        
        if (m_useLookOffset)
        {
            m_camera.LookAt(m_newLookOffset); 
        }

        m_active = true;
        m_startTime = Time.time;
    }
}
