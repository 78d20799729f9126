/// <summary>
/// DamageType subtype with no members of its own.
/// </summary>
public class WeaponDamageType : DamageType
{
}
