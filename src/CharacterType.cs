/// <summary>
/// Enum with three values, Player, NPC and Dummy, numbered 0 to 2.
/// </summary>
public enum CharacterType
{
    Player,
    NPC,
    Dummy
}
