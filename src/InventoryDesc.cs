/*
 * Describes an inventory as a Unity asset, made from the editor's Desc/Inventory menu. It holds a
 * title, a currency amount, default equipment and typed item lists. AllItems merges these lists
 * into one list of item descriptions.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Serialization;



[CreateAssetMenu(menuName = "Desc/Inventory")]
public class InventoryDesc : Desc
{
	public string						m_title;
	public int							m_currency;
	public bool							StartWithSecondary;
	public List<ItemEntry>				m_items = new List<ItemEntry>();
	public WeaponRangedDesc				DefaultWeapon;
	public WeaponRangedDesc				DefaultWeapon2;
	public WeaponMeleeDesc				DefaultWeaponMelee;
	public AccessoryDesc				DefaultAccessory;
	public SkinDesc						DefaultCharacter;

	public List<WeaponDesc>				Weapons = new List<WeaponDesc>();
	public List<AccessoryDesc>			Accessories = new List<AccessoryDesc>();
	/// <summary>
	/// Data saved under the old field name "BoostDesc" still loads into this list.
	/// </summary>
	[FormerlySerializedAs("BoostDesc")]
	public List<BoostDesc>				Boosts = new List<BoostDesc>();
	public List<SkinDesc>				Characters = new List<SkinDesc>();



	/// <summary>
	/// Builds a new list on each call, so callers never share it. Entries from m_items go first,
	/// with their quantities dropped. Then come Weapons, Accessories, Boosts and Characters, in
	/// that order. Duplicates are kept, and the Default* fields are not included.
	/// </summary>
	public void AllItems( out List<ItemDesc> results )
	{
		results = new List<ItemDesc>();
		foreach( ItemEntry item in m_items )
		{
			results.Add( item.m_desc );
		}
		foreach( WeaponDesc i in Weapons )
			results.Add( i );
		foreach( AccessoryDesc i in Accessories )
			results.Add( i );
		foreach( BoostDesc i in Boosts )
			results.Add( i );
		foreach( SkinDesc i in Characters )
			results.Add( i );
	}
}
