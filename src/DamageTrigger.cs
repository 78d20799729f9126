using System.Collections.Generic;
using UnityEngine;

// A trigger volume that hurts what it touches (a blast, a vehicle's bumper, a burning prop's
// area). Each object is handled once per activation, when it first enters: it goes into
// TouchedObjects and CollideWithObject runs for it. By default a trigger under a
// Destructible_StatusEffect lets that prop hit the object; any other trigger sends the object
// OnNearbyExplosion, which reads m_weaponType and m_knockbackDistance from this trigger.
public class DamageTrigger : MonoBehaviour
{
	public EWeaponType m_weaponType;
	public float m_knockbackDistance;

	protected List<GameObject> TouchedObjects = new List<GameObject>();

	void OnEnable()
	{
		TouchedObjects.Clear();
	}

	void OnTriggerEnter(Collider other)
	{
		GameObject touched = other.gameObject;
		if (TouchedObjects.Contains(touched))
		{
			return;
		}
		TouchedObjects.Add(touched);
		CollideWithObject(touched);
	}

	public virtual void CollideWithObject(GameObject Object)
	{
		Destructible_StatusEffect source = GetComponentInParent<Destructible_StatusEffect>();
		if (source != null)
		{
			// The prop's own body is not a victim of its own blast.
			if (Object != source.gameObject)
			{
				source.Hit(Object, gameObject);
			}
		}
		else
		{
			Object.SendMessage("OnNearbyExplosion", gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}
}
