/// <summary>
/// Empty base type that WeaponDamageType derives from.
/// </summary>
public class DamageType
{
}
