/*
 * Makes the player walk while aiming backward once they enter. Update counts m_delay down by frame
 * time, and at zero it clears the override, resets aiming, sets movement to Move and removes this
 * component.
 */
using UnityEngine;

public class Trigger_IntroChapter2 : Trigger_Base
{

	public float m_delay = 2.0f;
	
	bool m_active = false;

    public override void PlayerEnter()
    {
        m_Player.MovementOverride(EPlayerMovement.Walk);
        m_Player.AimState = AimingType.BackwardAim;
        m_active = true;
    }
    
	void Update()
    {
        if (m_active && m_delay > 0)
        {
            m_delay -= Time.deltaTime;
			
			if (m_delay <= 0)
			{
				m_Player.ClearMovementOverride();
                m_Player.AimState = AimingType.None;
                m_Player.Movement = MovementType.Move;
                Destroy(this);
			}
        }
    }
}
