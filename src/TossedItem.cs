/*
 * Throwable accessory. After the base equip creates the hidden hand instance, it keeps that
 * instance's TossedItemBehavior and shows it in a hand with Enable. Toss or Fall then hands off to
 * the behaviour, which spawns a flying copy. Throw tuning values are read from the TossedItemDesc.
 */
using UnityEngine;

public class TossedItem : Accessory
{
	public TossedItemBehavior m_tossedItemBehavior = null;

	//-------------------------------------------------------------------------------------------------
	public float Distance
	{
        // The desc leaves these at -1 unless the asset sets them.
        get { return ((TossedItemDesc)Desc).m_distance; }
	}

	//-------------------------------------------------------------------------------------------------
	public float UpwardsThrust
	{
		get { return ((TossedItemDesc)Desc).m_upwardThrust; }
	}

	//-------------------------------------------------------------------------------------------------
	public float ExplosiveRadius
	{
		// Copied by TossedItemBehavior onto a Destructible_StatusEffect explosion at throw time.
		get { return ((TossedItemDesc)Desc).m_radius; }
	}

	//-------------------------------------------------------------------------------------------------
	public override void Initialize(ItemDesc desc, ICharacter owner)
	{
		base.Initialize(desc, owner);
    }

	//-------------------------------------------------------------------------------------------------
	public override void OnEquipped()
	{
		base.OnEquipped();

		// Looked up on the instance the base OnEquipped created; if it's missing, Enable, Toss and
		// Fall do nothing.
		m_tossedItemBehavior = m_accessoryBehavior.GetComponent<TossedItemBehavior>();
        
        if (m_tossedItemBehavior != null)
		{
			m_tossedItemBehavior.m_accessory = this;
		}
	}

	//-------------------------------------------------------------------------------------------------
	public void Enable()
	{
		if(m_tossedItemBehavior != null)
		{
			// Holds the item in the hand opposite the weapon, so a right-handed weapon puts it in
			// the left hand.
			Transform hand = Game.Instance().Player.CurrentWeapon.RightHanded == true ? m_leftHand : m_rightHand;

			// instantiate and parent, set reference
			m_tossedItemBehavior.transform.parent = hand;
			m_tossedItemBehavior.transform.localPosition = Vector3.zero;
			m_tossedItemBehavior.transform.localRotation = Quaternion.identity;

			// show
			m_tossedItemBehavior.gameObject.SetActive(true);
			
		}
	}

	//-------------------------------------------------------------------------------------------------
	public void Toss(Vector3 target)
	{
		if(m_tossedItemBehavior != null)
		{
			m_tossedItemBehavior.Toss(target);

			// The thrown copy already exists at this point, and this keeps the held instance
			// hidden.
			if(m_tossedItemBehavior.gameObject != null)
			{
				m_tossedItemBehavior.gameObject.SetActive(false);
			}
		}
	}

	//-------------------------------------------------------------------------------------------------
	public void Fall(Vector3 target)
	{
		if(m_tossedItemBehavior != null)
		{
			m_tossedItemBehavior.Fall(target);

			if(m_tossedItemBehavior.gameObject != null)
			{
				m_tossedItemBehavior.gameObject.SetActive(false);
			}
		}
	}
}
