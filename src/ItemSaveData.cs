/*
 * Serializable record of one item's identifier, level, quantity, equipped state and signature.
 */
using System;

using UnityEngine;


[Serializable]
public class ItemSaveData
{
	public string				DescID;
	public int					Level;
	public int					Quantity;
	public bool					Equipped;
	public string				Signature;
}
