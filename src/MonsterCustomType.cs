/// <summary>
/// Enum of custom behaviours: NONE = 0, then STRUGGLE_AFTER_TAKEDOWN, DIVE, TAKEDOWN and TAKE_PUNCH
/// numbered 1 to 4.
/// </summary>
public enum MonsterCustomType
{
    NONE = 0,
    STRUGGLE_AFTER_TAKEDOWN,
    DIVE,
    TAKEDOWN,
    TAKE_PUNCH
}
