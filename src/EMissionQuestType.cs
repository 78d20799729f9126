/// <summary>
/// Top-level mission quest kinds; Distance is zero and so the default.
/// </summary>
public enum EMissionQuestType
{
	Distance,
	Kill,
	Save,
	Upgrade,
	Chaos,
	Money,
	Amazing,
}
