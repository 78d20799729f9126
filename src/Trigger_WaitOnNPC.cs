/*
 * Holds the player idle and aiming backward on entry until the assigned NPC is within
 * m_RequiredDistance or dead. Start caches the two transforms that Update compares each frame.
 */
using UnityEngine;

public class Trigger_WaitOnNPC : Trigger_Base 
{
	public Controller_NPC m_NPC;
	private Transform m_NPCTransform;

	public float m_RequiredDistance = 2.0f;

    private void Start()
    {
        m_NPCTransform = m_NPC.transform;
        m_Player = Game.Instance().Player;
        m_PlayerTransform = Game.Instance().Player.transform;
    }
    
	public override void PlayerEnter()
	{
        m_Player.MovementOverride(EPlayerMovement.Idle);
        m_Player.AimState = AimingType.BackwardAim;
    }

	void Update()
	{
		// Reacts to any active movement override, not only one set by this trigger.
		if (m_Player.MoveOverride)
		{
			float distance = Vector3.Distance(m_NPCTransform.position, m_PlayerTransform.position);
			if (distance < m_RequiredDistance || m_NPC.IsDead)
			{
				m_Player.ClearMovementOverride();
			}
		}
	}
}
