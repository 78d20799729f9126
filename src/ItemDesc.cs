/*
 * Defines an item type as a Unity asset. It holds the item's name, icons, slot, prices, stacking,
 * upgrade costs and max-level boost. Instantiate turns it into a runtime Item bound to an owner.
 */
using System;

using UnityEngine;
using UnityEngine.Serialization;



[CreateAssetMenu(menuName = "Desc/Item/Item")]
public class ItemDesc : Desc
{
	[Serializable]
	public class LevelCost
	{
		public int	Cost;
		public int	LevelRequirement;
	}
	public string		m_description;
	public string		m_name;
	public bool			m_locked;
	public bool			m_placeholder;
	[ResourcePathString]
	public string		m_iconPath;
	/// <summary>
	/// Data saved under the old name "m_whiteIconPath" still loads here.
	/// </summary>
	[ResourcePathString, FormerlySerializedAs("m_whiteIconPath")]
	public string		m_hudIconPath;
	[ResourcePathString]
	public string		m_ammoIconPath;
	[ResourcePathString]
	public string		m_upgradeIconPath;
	public EEquipmentSlot	m_equipmentSlot;
	public CommandSequence	UseCommand;

	/// <summary>
	/// Still serialized, only hidden from the inspector.
	/// </summary>
	[HideInInspector]
	public int			m_priceHardCurrency;
	public int			m_priceSoftCurrency;
	public bool			m_stackable;
	public float			m_ammoIconStack = 50;
	public float			m_ammoIconHeight = 80;
	public float			m_ammoIconWidth = 180;

	public int			m_priceStackSoftCurrency = 10;
	public int			m_startCount = 1;
	/// <summary>
	/// Sets how many upgrade levels the item has. Item.MaxLevel uses its length, and
	/// Item.NextLevelCost indexes it by Level - 1.
	/// </summary>
	public LevelCost[]	LevelCosts = new LevelCost[ 4 ];
	public MaxLevelBoostData MaxLevelBoost = new MaxLevelBoostData();

	/// <summary>
	/// Factory that builds a base Item bound to this description and the given owner. Overrides can
	/// return subclasses instead.
	/// </summary>
	public virtual Item Instantiate(ICharacter owner)
	{
		Item NewItem = new Item();
		NewItem.Initialize( this, owner );
		return NewItem;
	}
}
