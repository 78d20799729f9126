/*
 * Calls ActivateDestruction on each assigned Destructible. This fires either when the player first
 * enters and no other object is required, or when the required object itself enters.
 */
using UnityEngine;

public class Trigger_ActivateDestructable : Trigger_Base
{
	public GameObject RequireOtherObject;
	public Destructible[] Destructables = new Destructible[0];
	
	public override void PlayerEnter()
	{
		// Assigning a required object disables the player path, so only that object's entry fires.
		if (RequireOtherObject == null)
		{
			for (int i=0; i<Destructables.Length; i++)
			{
				if (Destructables[i] != null)
				{
					Destructables[i].ActivateDestruction();
				}
			}
		}
	}
	
	public override void OtherEnter (Collider Other)
	{
		if (Other.gameObject == RequireOtherObject)
		{
			for (int i=0; i<Destructables.Length; i++)
			{
				if (Destructables[i] != null)
				{
					Destructables[i].ActivateDestruction();
				}
			}
		}
	}
}
