/*
 * Adds a status-effect payload to a destructible. When it breaks it may slow time, activates its
 * damage trigger for m_dmgTriggerLife seconds, and turns its collider off unless a Rigidbody needs
 * it for falling. Hit applies the effect to actors and spreads it to contagious props with the
 * same effect. Those props then break after a distance-scaled delay through OnCatchEffect. Reset
 * hides the trigger again and sets m_active back to true.
 */
using UnityEngine;

public class Destructible_StatusEffect : Destructible
{
    public DamageTrigger m_damageTrigger;
    [HideInInspector]
    public bool m_active = true;
    public EStatusEffect m_statusEffect;
    public bool m_contagious = true;
    /// <summary>
    /// Seconds of delay for each unit of distance when this prop catches the effect from a
    /// neighbour.
    /// </summary>
    public float m_delayToTakeEffect = 0.1f;
    public float m_ExplosionRadius = 10.0f;
    /// <summary>
    /// Seconds the damage trigger stays active after a break.
    /// </summary>
    public float m_dmgTriggerLife = 1.0f;

    [ResourcePathString] 
    public string m_explosionAnimation;

    public bool m_shakeCamera = false;
    public bool m_slowTime = false;
    public float slowTimeScale = 0.15f;
    public float slowTimeDuration = 0.25f;
    public float slowTimeDelay = 0.5f;

    protected override void Start()
    {
        base.Start();
    }

    public override void ActivateDestruction(RaycastHit hit)
    {
        if (m_destroyed)
        {
            return;
        }

        base.ActivateDestruction(hit);

        if(m_slowTime)
        {
            StartCoroutine(Game.Instance().Player.SlomoManager.SlowTime(slowTimeScale,slowTimeDuration,slowTimeDelay));
        }

        // Without a Rigidbody, the collider goes off even on a stage that is not the last.
        if (!m_rigidbody && GetComponent<Collider>())
        {
            GetComponent<Collider>().enabled = false;
        }

        if (m_damageTrigger != null)
        {
            m_damageTrigger.gameObject.SetActive(true);
        }

        // Hides the trigger after m_dmgTriggerLife seconds. It is scheduled even when
        // m_damageTrigger is null, in which case it does nothing.
        Invoke("DeactivateTrigger", m_dmgTriggerLife);
    }

    public virtual void Hit(GameObject Object)
    {
        Destructible_StatusEffect otherDestructible = Object.GetComponent<Destructible_StatusEffect>();
        // The effect spreads only to props that have the same effect and are marked contagious.
        if(otherDestructible != null && 
            otherDestructible.m_statusEffect == this.m_statusEffect && otherDestructible.m_contagious)
        {
            otherDestructible.OnCatchEffect(gameObject);
        }

        IActor actor = Object.GetComponentInParent<IActor>();
        if (actor != null)
        {
            actor.TakeStatusEffect(m_statusEffect);

            // A burning actor's fire is credited to the owner of the thrown item carrying this
            // prop, if there is one.
            StatusEffect_Fire fire = actor.GameObject.GetComponent<StatusEffect_Fire>();
            if (fire != null)
            {
                TossedItemBehavior tib = GetComponentInParent<TossedItemBehavior>();
                if (tib != null)
                {
                    fire.SetSource(tib.Owner, m_damageTrigger.m_weaponType);
                }
            }
        }
    }

    public virtual void Hit(GameObject Object, GameObject trigger)
    {
        Hit(Object);
    }

    private void DeactivateTrigger()
    {
        if (m_damageTrigger != null)
        {
            m_damageTrigger.gameObject.SetActive(false);
        }
    }

    public override void Reset()
    {
        base.Reset();
        m_active = true;

        if (m_damageTrigger != null)
        {
            m_damageTrigger.gameObject.SetActive(false);
        }
    }

    public void OnCatchEffect(GameObject Source)
    {
        // Example: a source 5 units away with the default 0.1 gives 0.5 seconds. A source at zero
        // distance breaks the prop immediately.
        m_timeBeforeDestruction = Vector3.Distance(Source.transform.position, transform.position) * m_delayToTakeEffect;

        if (m_timeBeforeDestruction <= 0.0f)
        {
            ActivateDestruction();
        }
    }

    void OnDrawGizmosSelected()
    {   
        Gizmos.DrawWireSphere(transform.position, m_ExplosionRadius);
    }

  
}
