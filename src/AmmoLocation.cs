/*
 * Enum naming where ammo is held, numbered 0 to 5 in declaration order.
 */
using UnityEngine;

public enum AmmoLocation
{
    CurrentReserve = 0,
    CurrentClip,
    PrimaryWeapon,
    SecondaryWeapon,
    Accessory,
    AccessoryPickup,
}
