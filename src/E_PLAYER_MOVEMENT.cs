// Movement parameter values for the runner animator (see EPlayerMovement).
public static class E_PLAYER_MOVEMENT
{
	public const int RUN = 2;
}
