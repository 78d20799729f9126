/// <summary>
/// Kinds of damage recipient, six in all, with Other as the catch-all.
/// </summary>
public enum DamageTarget
{
  Player,
  Zombie,
  Civilian,
  NPC,
  Destructible,
  Other
}
