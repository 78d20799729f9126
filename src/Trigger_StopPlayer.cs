/*
 * On entry, locks player movement into an override and aims the player backward or forward. When
 * m_delay is positive, Update releases the lock, clears the override and the aiming after that
 * many seconds, and disables itself; otherwise the player stays stopped.
 */
using UnityEngine;

public class Trigger_StopPlayer : Trigger_Base {

    public bool m_faceBackward = true;
	public EPlayerMovement m_movementType = EPlayerMovement.Idle;
	public float m_delay = 0;
	
	bool m_active = false;
	float m_startTime = 0;

    public override void PlayerEnter()
    {
        m_Player.MovementLocked = true;
		m_Player.MovementOverride(m_movementType);

        if (m_faceBackward)
        {
            m_Player.AimState = AimingType.BackwardAim;
        }
        else
        {
            m_Player.AimState = AimingType.ForwardAim;
        }
        m_active = true;
		m_startTime = Time.time;
	}
    

	void Update()
	{
		if (m_active && m_delay > 0 && Time.time - m_startTime > m_delay)
		{
			m_Player.MovementLocked = false;
			m_Player.ClearMovementOverride();
            m_Player.AimState = AimingType.None;
			enabled = false;
		}
	}
}
