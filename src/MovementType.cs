// Values of the runner animator's Movement parameter, as EPlayerMovement numbers them.
public static class MovementType
{
	public const int Idle = 0;
	public const int Move = 1;
	public const int Run = 2;
}
