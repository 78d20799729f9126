/*
 * Removes itself once the actor in WaitOnTarget is broadcast through ENEMY_DEATH, and listens only
 * while enabled.
 */
using UnityEngine;



public class EnemyWaitOnDeath : MonoBehaviour
{
    public IActor WaitOnTarget;

    private void OnEnable()
    {
        GlobalMessenger.AddListener<IActor>( BroadcastMessages.ENEMY_DEATH, OnDeath );
    }

    private void OnDisable()
    {
        GlobalMessenger.RemoveListener<IActor>( BroadcastMessages.ENEMY_DEATH, OnDeath );
    }

    private void OnDeath( IActor DeadEnemy )
    {
        if(DeadEnemy == WaitOnTarget)
        {
            // Destroys only this component, not its GameObject.
            Destroy(this);
        }
    }
}
