/*
 * Tossed item that arms on landing and fires its Explosion once an Enemy-tagged collider stays in
 * its trigger.
 */
using UnityEngine;

public class ProximityTossedItemBehavior : TossedItemBehavior
{
    public bool WaitingOnCollision;
    /// <summary>
    /// The base landing is skipped, so there is no explosion on landing and no timed destroy from
    /// here.
    /// </summary>
    public override void LandOnGround()
    {        
        WaitingOnCollision = true;        
    }

    void OnTriggerStay(Collider Collider)
    {
        if (WaitingOnCollision && Collider.tag == "Enemy" && Explosion != null)
        {
            Debug.Log("Explosion");
            Explosion.ActivateDestruction();
            WaitingOnCollision = false;
        }
    }
}
