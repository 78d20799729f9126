/*
 * A projectile stuck to an enemy is removed when that enemy is suspended: Start subscribes to the
 * parent Controller_Enemy, and the handler unsubscribes before destroying the projectile.
 */
using UnityEngine;

public class AttachingProjectile : MonoBehaviour
{
    Controller_Enemy Enemy;

    void Start()
    {
        this.Enemy = this.GetComponentInParent<Controller_Enemy>();
        if (this.Enemy != null)
        {
            this.Enemy.OnSuspendActor += OnSuspendActor;
        }
    }    
    void OnSuspendActor()
    {
        if (this.Enemy != null)
        {
            this.Enemy.OnSuspendActor -= OnSuspendActor;
        }
        Destroy(this.gameObject);
    }
}
