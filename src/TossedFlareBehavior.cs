/*
 * Flare that on landing fires its Explosion and pulls nearby actors onto its DummyTarget child. It
 * doesn't call the base landing, so no timed destroy is set here.
 */
using UnityEngine;


public class TossedFlareBehavior : TossedItemBehavior
{
	//-------------------------------------------------------------------------------------------------
	public override void LandOnGround()
	{
		if(Explosion != null)
		{
			Explosion.ActivateDestruction();
		}

		IActor target = GetComponentInChildren<DummyTarget>();
		if(target != null)
		{
			// check ENEMIES, see if we hit an enemy within range of the tossed target
			Collider[] colliders = Physics.OverlapSphere(transform.position, 6.0f);
			// Every actor with an AwarenessManager within 6 units is retargeted unless it already
			// targets the dummy.
			for(int i = 0; i < colliders.Length; ++i)
			{
				IActor enemy = colliders[i].GetComponent(typeof(IActor)) as IActor;

				// SWITCH aggro off
				if(enemy != null)
				{
					if(enemy.AwarenessManager != null &&
					   enemy.AwarenessManager.Target != target)
					{
						// remove aggro
						enemy.AwarenessManager.Target = target;

						// Enemies also get a 3-second alert override and are put into the chase
						// state toward the flare.
						if(enemy is Controller_Enemy)
						{
							(enemy as Controller_Enemy).AlertDurationOverride = 3.0f;
							(enemy as Controller_Enemy).NextState = new EnemyState_Chase();
						}
					}
				}
			}
		}
	}
}
