/// <summary>
/// NPC death variants, with Default at zero as the unset value.
/// </summary>
public enum ENPCDeathType
{
  Default,
  Struggle,
  Running,
  Headshot
}
