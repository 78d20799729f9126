/*
 * A status-effect prop whose break sends OnNearbyExplosion to every destructible within
 * m_ExplosionRadius, so the neighbours break after a distance-based delay and can chain further.
 * While active, it pulses the second material of its first mesh between white and gray. Its Update
 * replaces the base one, so only the pulse and the delayed-break countdown run.
 */
using UnityEngine;

public class Destructible_Explosion : Destructible_StatusEffect
{
    Material m_sign;

    /// <summary>
    /// Unlike the base, this does not call Reset on enable; only the parent's ResetEvent restores
    /// the prop.
    /// </summary>
    protected override  void OnEnable()
    {
                //  parent is needed to start collider after destructible has fallen.  We can't have both in the sam prefab.
        m_enviroPrefab = GetComponentInParent<ScrollingEnvironmentPrefab>();
        if (m_enviroPrefab != null)
        {
            m_enviroPrefab.ResetEvent -= Reset;
            m_enviroPrefab.ResetEvent += Reset;
        }
    }

    protected override void Start()
    {
        base.Start();

        if (m_meshes.Count > 0)
        {
            if (m_meshes[0] != null)
            {
                if (m_meshes[0].GetComponent<Renderer>().materials.Length > 1)
                {
                    // This material is the one pulsed while the prop is active.
                    m_sign = m_meshes[0].GetComponent<Renderer>().materials[1];
                }
            }
        }
    }

	protected override void Update () 
    {
        if ((m_active) && (m_sign))
        {
            // t runs from 0 to 1 and back each second. At 0.25 seconds it is 0.5, halfway between
            // white and gray.
            var t = Mathf.PingPong(Time.time * 2f, 1f);
            var color = Color.Lerp(Color.white, Color.gray, t);
            m_sign.color = color;
        }
	    if (m_timeBeforeDestruction > 0)
        {
            m_timeBeforeDestruction -= Time.deltaTime;

            if (m_timeBeforeDestruction <= 0.0f)
            {
                ActivateDestruction();
            }
        }
	}

    public override void ActivateDestruction(RaycastHit hit)
    {
        // A prop already broken sends no second blast to its neighbours.
        if (m_destroyed)
        {
            return;
        }

        base.ActivateDestruction(hit);

        var colliders = Physics.OverlapSphere(transform.position, m_ExplosionRadius);
        for (int i = 0; i < colliders.Length; ++i)
        {
            if (colliders[i].gameObject.GetComponent<Destructible>() != null)
            {
                // Each destructible in range receives the damage trigger's object as the blast
                // source, so its delay is measured from that trigger.
                colliders[i].gameObject.SendMessage("OnNearbyExplosion", m_damageTrigger.gameObject, SendMessageOptions.DontRequireReceiver);
            }
        }


        m_active = false;
    }

    public override void Hit(GameObject Object)
    {
        base.Hit(Object);
    }

    public override void Hit(GameObject Object, GameObject trigger)
    {
        // Tells the hit object about a blast from this trigger before the shared status-effect
        // handling.
        Object.SendMessage("OnNearbyExplosion", trigger, SendMessageOptions.DontRequireReceiver);
        base.Hit(Object, trigger);
    }
}
