/*
 * Physics side of a throwable. The hidden instance in the hand clones itself on Toss or Fall, and
 * the clone flies under gravity until it reaches the ground plane. Landing calls LandOnGround,
 * which subclasses override; the base version fires Explosion and destroys the object two seconds
 * later. Rigidbody gravity doubles as the in-flight flag that Update checks.
 */
using UnityEngine;

public class TossedItemBehavior : AccessoryBehavior
{
	public 	Destructible	Explosion;

	Transform 	m_transform;
	Rigidbody 	m_rigidbody;

	//-------------------------------------------------------------------------------------------------
	public TossedItem m_tossedItem{ get{ return (TossedItem)m_accessory; } }

	//-------------------------------------------------------------------------------------------------
	void Start()
	{
		m_transform = transform;

		// add proper components
		if(GetComponent<Rigidbody>() == null)
		{
			// A Rigidbody added here starts frozen, while one already on the prefab keeps its own
			// settings.
			gameObject.AddComponent<Rigidbody>();

			GetComponent<Rigidbody>().useGravity = true;
			GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
		}

		// get rigid body
		m_rigidbody = GetComponent<Rigidbody>();
	}

	//-------------------------------------------------------------------------------------------------
	public void Toss(Vector3 target)
	{
		TossInternal(true, target);
	}

	//-------------------------------------------------------------------------------------------------
	public void Fall(Vector3 target)
	{
		TossInternal(false, target);
	}

	//-------------------------------------------------------------------------------------------------
	void TossInternal(bool WithForce, Vector3 target)
	{

        // Unity's overloaded equality makes these checks true once the component or object has
        // been destroyed.
        if (this == null)
        {
            //Sanity check
            Debug.LogWarning("Tossed Item is null");
            return;

        }

        if (gameObject == null)
        {
            //Sanity check
            Debug.LogWarning("Tossed Item is null");
            return;
        }

        // The thrown object is a copy; the hand instance is hidden at the end and stays for later
        // throws.
        GameObject tossedItem = Instantiate<GameObject>(gameObject);

        TossedItemBehavior tossedItemBehavior = tossedItem.GetComponent<TossedItemBehavior>();
		tossedItemBehavior.Owner = Game.Instance().Player;

		// get the hand
		AccessoryDesc.AccessoryHand hand = m_accessory.HandPlacement;
        
		// Default follows the current ranged weapon, so a right-handed one throws from the left
		// hand; without a ranged weapon it stays Default and the left hand is used.
		if(hand == AccessoryDesc.AccessoryHand.Default)
		{
			WeaponRanged rangedWeapon = Game.Instance().Player.CurrentWeapon as WeaponRanged;
			if(rangedWeapon != null)
			{
				bool left = rangedWeapon.WeaponBehaviour.Desc.RightHanded;
				hand = left ? AccessoryDesc.AccessoryHand.Left : AccessoryDesc.AccessoryHand.Right;
			}
		}
		Transform hand_transform = m_accessory.m_leftHand;

		if(hand == AccessoryDesc.AccessoryHand.Right)
		{
			hand_transform = m_accessory.m_rightHand;
		}

		// set position
		tossedItem.transform.position = hand_transform.position;
		tossedItem.transform.rotation = Quaternion.identity;

		// show
		tossedItem.SetActive(true);

		// add RB
		if(tossedItem.GetComponent<Rigidbody>() == null)
		{
			tossedItem.gameObject.AddComponent<Rigidbody>();
		}

		// Gravity on and no constraints make the clone fall and enable its landing check in
		// Update; its Start finds this Rigidbody already present, so it only caches it.
		tossedItem.GetComponent<Rigidbody>().useGravity = true;
		tossedItem.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
		tossedItem.GetComponent<Rigidbody>().velocity = Vector3.zero;

		if(WithForce == true)
		{
			// calculate throw vector
			Vector3 diff = (target - transform.position);
			// E.g. a target 20 units away with thrust 4 clamps to 10, giving 11 along the
			// direction to the target plus 4 upward; a target 1 unit away still gets 4.
			float distance = diff.magnitude;
			
			// clamp distance to a proper range
			distance = Mathf.Clamp(distance, 3.0f, 10.0f);
			
			// With ForceMode.VelocityChange this vector is added straight to the velocity
			// regardless of mass.
			Vector3 force = diff.normalized * (distance + 1.0f) + new Vector3(0.0f, m_tossedItem.UpwardsThrust, 0.0f);
			
			// throw like hell
			tossedItem.GetComponent<Rigidbody>().AddForce(force, ForceMode.VelocityChange);
		}

		// Only status-effect explosions take the radius from the desc.
		if(tossedItemBehavior.Explosion is Destructible_StatusEffect)
		{
			(tossedItemBehavior.Explosion as Destructible_StatusEffect).m_ExplosionRadius = m_tossedItem.ExplosiveRadius;
		}

		gameObject.SetActive(false);
	}

	//-------------------------------------------------------------------------------------------------
	void Update()
	{
		if(m_rigidbody.useGravity == true)
		{
			// Lands at or below 0.1; turning gravity off afterwards makes this run only once.
			if(m_transform.position.y <= 0.1f)
			{
				LandOnGround();
				
				GetComponent<Rigidbody>().useGravity = false;
				GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;

				m_transform.position = new Vector3(m_transform.position.x, 0.0f, m_transform.position.z);

				// Snaps to height 0 and tweens the rotation to -90 degrees about X over 0.25
				// seconds.
				Go.to(m_transform, 0.25f, new GoTweenConfig().rotation(Quaternion.Euler(-90, 0, 0), false));
			}
		}
	}

	//-------------------------------------------------------------------------------------------------
	public virtual void LandOnGround()
	{
		if(Explosion != null)
		{
			Explosion.ActivateDestruction();
		}

		// The object is removed two seconds after landing.
		Destroy(gameObject, 2.0f);
	}
}
