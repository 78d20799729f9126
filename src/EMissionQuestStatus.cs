/// <summary>
/// Quest completion states, where JustCompleted is kept apart from plain Complete.
/// </summary>
public enum EMissionQuestStatus
{
	NotComplete,
	Complete,
	JustCompleted
}
