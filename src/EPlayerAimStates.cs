/// <summary>
/// Values of the runner's int AimState (FindTarget sets 1 forward, 2 backward, 3 both).
/// </summary>
public static class EPlayerAimStates
{
	public const int Idle = 0;
}
