/// <summary>
/// Equipment slots; None and NULL both alias Invalid, so all equal zero.
/// </summary>
public enum EEquipmentSlot
{
  Invalid,
  PrimaryWeapon,
  SpecialWeapon,
  MeleeWeapon,
  Accessory,
  Boost,
  Skin,
  PrimaryAmmo,
  SecondaryAmmo,
  Cash,
  Health,
  AccessoryPickup,
  None = Invalid,
  NULL = Invalid
}
