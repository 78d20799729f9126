using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// Tossed decoy that spawns an NPC on landing and pulls the player's chasers onto it.
/// </summary>
public class TossedDecoyBehavior : TossedItemBehavior
{
	public Controller_NPC	m_npc;

	//-------------------------------------------------------------------------------------------------
	void Awake()
	{
		// Hidden until landing so the NPC doesn't act while held or in flight.
		m_npc.GameObject.SetActive(false);
	}

	//-------------------------------------------------------------------------------------------------
	public override void LandOnGround()
	{
		Controller_Runner player = Game.Instance().Player;

		m_npc.GameObject.SetActive(true);
		// Unparented so it stays put when the tossed object is destroyed.
		m_npc.transform.parent = null;
		
		// set position
		m_npc.transform.position = new Vector3(transform.position.x, player.Position.y, transform.position.z + 1.0f);
		// set rotation
		m_npc.transform.rotation = Quaternion.LookRotation(Vector3.forward, Vector3.up);
		// set scale
		m_npc.transform.localScale = Vector3.one;

		// taunt the zombies chasing the player
		List<IActor> enemies = Game.Instance().SpawnManager.ActiveEnemies;
		for(int i = 0; i < enemies.Count; ++i)
		{
			// if no awareness, can't be taunted
			if(enemies[i].AwarenessManager == null)
			{
				continue;
			}
			// if no target, can't be taunted
			if(enemies[i].AwarenessManager.Target == null)
			{
				continue;
			}
			// if we're not targeting the player, don't taunt
			if(enemies[i].AwarenessManager.Target.IsPlayer == false)
			{
				continue;
			}

			// Only enemies currently targeting the player are retargeted; other targets are left
			// alone.
			enemies[i].AwarenessManager.ChangeTarget(m_npc);
		}

		// Called last so the base explosion and timed destroy follow the retargeting.
		base.LandOnGround();
	}
}
