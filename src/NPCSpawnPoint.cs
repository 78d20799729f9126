/*
 * Gives a spawned Controller_NPC the configured starting behavior, moves it onto this point and
 * locks its Y to this point's height.
 */
using UnityEngine;

public class NPCSpawnPoint : SpawnPoint
{
	public ENPCBehavior m_initialBehavior = ENPCBehavior.Run;


	protected override void OnSpawn (IActor actor)
	{
		Controller_NPC npc = actor as Controller_NPC;
		if (npc != null)
		{
			npc.m_behavior = m_initialBehavior;
			
			npc.transform.position = transform.position;
			npc.LockedYPosition = transform.position.y;
		}
	}
}
