/*
 * Accessory subtype whose two overrides only call the Accessory versions, giving power-ups a
 * distinct type for subclasses such as ChainsawAccessory.
 */
using UnityEngine;


public class PowerUp : Accessory
{
	//-------------------------------------------------------------------------------------------------
	public override void Initialize(ItemDesc desc, ICharacter owner)
	{
		base.Initialize(desc, owner);
	}

	//-------------------------------------------------------------------------------------------------
	public override void OnEquipped()
	{
		base.OnEquipped();
	}
	
}
