/*
 * Each physics step a touched collider stays inside, pushes it with an OnPush message, except
 * destructibles that can only be shot.
 */
using UnityEngine;

public class PushTrigger : DamageTrigger
{

	void OnTriggerStay(Collider other)
	{
		if(TouchedObjects.Contains(other.gameObject))
		{
			CollideWithObject(other.gameObject);
		}
    }
	
	public override void CollideWithObject( GameObject Object ) 
	{
		Destructible destructible = Object.GetComponent<Destructible>();
		if(destructible != null
		   && destructible.PhysicsSettings.Behavior == DestructablePhysics.DestructablePhysicsBehavior.CanOnlyBeShot)
			return;

		// Receivers without an OnPush handler are skipped without error.
		Object.SendMessage("OnPush",this.gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
