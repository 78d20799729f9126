/*
 * Power-up variant that, after the base equip has placed the prefab, finds a ChainsawBehavior on
 * the accessory instance and points it back at this item.
 */
using UnityEngine;

public class ChainsawAccessory : PowerUp
{
	public ChainsawBehavior m_chainsawBehavior = null;

	//-------------------------------------------------------------------------------------------------
	public override void Initialize(ItemDesc desc, ICharacter owner)
	{
		base.Initialize(desc, owner);
	}

	//-------------------------------------------------------------------------------------------------
	public override void OnEquipped()
	{
		base.OnEquipped();

		m_chainsawBehavior = m_accessoryBehavior.GetComponent<ChainsawBehavior>();
        if (m_chainsawBehavior == null)
        {
            // Falls back to the AccessoryBehavior itself when it is a ChainsawBehavior.
            m_chainsawBehavior = m_accessoryBehavior as ChainsawBehavior;
        }


        if (m_chainsawBehavior != null)
		{
			m_chainsawBehavior.m_accessory = this;
		}
		else
		{
			Debug.Log("No Chainsaw Behavior");
		}
	}
}
