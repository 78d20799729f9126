/*
 * Weapon types, serialized by number so their order matters; Invalid is zero, and melee has a
 * general entry plus chop, stab and swing variants.
 */
using UnityEngine;
using Enums = System.Enum;
using System;

[Serializable]
public enum EWeaponType
{
  Invalid,

  Melee,

  MeleeChop,

  MeleeStab,

  MeleeSwing,

  Handgun,

  Shotgun,

  Automatic,

  DualAutomatic,

  Rifle,

  Bow,

  FlameThrower,

  Minigun,

  Chainsaw,

  Grenade,

  Molotov,

  SupportVehicle,

  SniperRifle_Crossbow,

  Crossbow,

  GrenadeLauncher
}
