/// <summary>
/// Weapon categories, with None at zero as the default value.
/// </summary>
public enum EWeaponCategory
{
  None,
  Primary,
  Secondary,
  Melee,
  Accessory
}
