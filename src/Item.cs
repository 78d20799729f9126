/*
 * Wraps an ItemDesc for one character, exposing its display, price and upgrade data while tracking
 * quantity, level and owner. Initialize must run first, since every Desc-based accessor
 * dereferences Desc. Subclasses hook into PostInit, OnEquipped and OnUnequipped.
 */
using System;
using UnityEngine;



[Serializable]
public class Item
{

	public		int	m_quantity = 1;
	public		string	m_param1 = string.Empty;

	/// <summary>
	/// Runtime-only flag, left out of serialized data.
	/// </summary>
	[NonSerialized]
	public		bool		NotOwned;


	private		int		_Level = 1;
	protected	ICharacter	m_owner;
	private		BoostDesc	_boostDesc;



	#region Accessors

	public ItemDesc Desc { get; protected set; }
	public EEquipmentSlot EquipmentSlot { get { return Desc.m_equipmentSlot; } }

	public string Name { get { return Desc.m_name; } }
	public string Icon { get { return Desc.m_iconPath; } }
	public string HudIcon { get { return Desc.m_hudIconPath; } }
	public int	PriceHard { get { return Desc.m_priceHardCurrency; } }
	public int	PriceSoft { get { return Desc.m_priceSoftCurrency; } }
	public int StackPriceSoft { get { return Desc.m_priceStackSoftCurrency; } }
	public bool Stackable { get { return Desc.m_stackable; } }
	public bool Locked { get { return Desc.m_locked; } }
	public bool Placeholder { get { return Desc.m_placeholder; } }

	public CommandSequence CommandSequence { get { return Desc.UseCommand; } }

	public int Quantity { get { return m_quantity; } set { m_quantity = value; } }

	public int Level { get { return _Level; } set { _Level = value; } }
	/// <summary>
	/// Zero-based form of Level, so Level 1 gives index 0.
	/// </summary>
	public int LevelIdx { get { return _Level - 1; } }
	/// <summary>
	/// The number of LevelCosts entries, but never below 1. The default array of 4 gives 4, and an
	/// empty array still gives 1.
	/// </summary>
	public int MaxLevel { get { return Mathf.Max( Desc.LevelCosts.Length, 1 ); } }

	/// <summary>
	/// Reads the cost stored at index Level - 1. For example, Level 2 with MaxLevel 4 returns
	/// LevelCosts[1].Cost. Once Level reaches MaxLevel it returns 0.
	/// </summary>
	public int NextLevelCost { get { if( Level < MaxLevel ) return Desc.LevelCosts[ Level - 1 ].Cost; return 0; } }
	public string TypeName
	{
		// Removes every "Weapon" substring from the slot's enum name and upper-cases what remains.
		get { return Desc.m_equipmentSlot.ToString().Replace("Weapon", string.Empty).ToUpper(); }
	}

	public BoostDesc BoostDesc
	{
		get
		{
			// Loaded lazily from Resources on first access and then cached. If the load finds
			// nothing it returns null, and the load is tried again on the next access.
			if( _boostDesc == null )
			{
				_boostDesc = Resources.Load<BoostDesc>( Desc.MaxLevelBoost.BoostPath );
			}
			return _boostDesc;
		}
	}

	#endregion



	#region Public methods



	public virtual void Initialize(ItemDesc desc, ICharacter owner)
	{
		Desc = desc;
		this.m_owner = owner;
	}

	public virtual void PostInit() {}



	/// <summary>
	/// Happens after the item has been equipped to a character
	/// </summary>
	public virtual void OnEquipped()
	{
	}

	/// <summary>
	/// Happens after the item has been unequipped
	/// </summary>
	public virtual void OnUnequipped()
	{
	}



	#endregion
}
