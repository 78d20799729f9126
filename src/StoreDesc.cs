/*
 * Asset listing the item descriptors offered in the shop, created from the Desc/Store menu.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(menuName = "Desc/Store")]
public class StoreDesc : Desc 
{
	public List<ItemDesc> m_shopItems = new List<ItemDesc> ();
}
