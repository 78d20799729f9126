/// <summary>
/// Two game modes; Story is zero and so the default value.
/// </summary>
public enum EGameMode
{
	Story,
	Survival
}
