/*
 * Abstract base for accessory commands, with a flag for using an accessory pickup.
 */
using UnityEngine;

public abstract class AccessoryCommand : Command
{
	public bool UseAccessoryPickup = false;
}
