/// <summary>
/// Purchase outcomes; Completed aliases Success, so both equal zero and compare equal.
/// </summary>
public enum EPurchaseResult
{
	Success,
	FailedPlayerLevelLocked,
	FailedInsufficientFunds,
	Failed,
	Completed = Success
}
