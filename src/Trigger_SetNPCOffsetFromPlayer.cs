/*
 * Copies m_offsetFromPlayer onto any entering collider tagged NPC that has a Controller_NPC. Other
 * colliders are ignored, and the trigger can fire repeatedly.
 */
using UnityEngine;

public class Trigger_SetNPCOffsetFromPlayer : Trigger_Base 
{
    public Vector3 m_offsetFromPlayer;

    public override void OtherEnter(Collider Other)
	{
		if("NPC" != Other.tag) return;
		
		if(Other.gameObject.GetComponent<Controller_NPC>() != null)
			Other.gameObject.GetComponent<Controller_NPC>().m_offsetFromPlayer = m_offsetFromPlayer;
	}
}
