/*
 * When the player first enters, and a player exists, this turns global awareness on or off to
 * match EnableAwareness.
 */
using UnityEngine;

public class Trigger_Awareness : Trigger_Base
{
	public bool EnableAwareness = true;
	
	public override void PlayerEnter()
	{
		if (Game.Instance().Player != null)
		{
			AwarenessManager.AwarenessEnabled = EnableAwareness;
		}
	}
}
