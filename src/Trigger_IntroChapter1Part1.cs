/*
 * Holds the player idle and aiming backward for m_delay seconds after entry. It then restores the
 * movement type saved on entry and destroys the whole trigger object, which also stops Update from
 * running again.
 */
using UnityEngine;

public class Trigger_IntroChapter1Part1 : Trigger_Base
{
    
    public float m_delay = 2.0f;
    private float m_startTime;

    private int m_PreviousMovement = 0;

    bool m_active = false;

    public override void PlayerEnter()
    {
        m_startTime = Time.time;
        // Saved before it is overwritten with Idle, so Update can put it back afterwards.
        m_PreviousMovement = m_Player.Movement;
        m_Player.Movement = MovementType.Idle;
        m_Player.AimState = AimingType.BackwardAim;
        m_Player.MovementOverride(EPlayerMovement.Idle);
        m_active = true;
    }
    
    void Update()
    {
        if (m_active && Time.time - m_startTime > m_delay)
        {
            m_Player.ClearMovementOverride();
            m_Player.Movement = m_PreviousMovement;
            Destroy(gameObject);
        }
    }
}
