using UnityEngine;



/// <summary>
/// Removes only this component, not the GameObject, once the actor in WaitOnTarget broadcasts its
/// death.
/// </summary>
public class EnemyWaitOnDeath : MonoBehaviour
{
    public IActor WaitOnTarget;

    private bool m_started;

    private void Start()
    {
        GlobalMessenger.AddListener<IActor>( BroadcastMessages.ENEMY_DEATH, OnDeath );
        m_started = true;
    }

    private void OnEnable()
    {
        if(m_started)
        {
            GlobalMessenger.AddListener<IActor>( BroadcastMessages.ENEMY_DEATH, OnDeath );
        }
    }

    private void OnDisable()
    {
        GlobalMessenger.RemoveListener<IActor>( BroadcastMessages.ENEMY_DEATH, OnDeath );
    }

    private void OnDeath( IActor DeadEnemy )
    {
        if(DeadEnemy == WaitOnTarget)
        {
            Destroy(this);
        }
    }
}
