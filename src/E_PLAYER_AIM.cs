// AimState parameter values for the runner animator: straight is the plain run with no aim; the
// runner faces +x, so right of it is forward and left of it is backward.
public static class E_PLAYER_AIM
{
	public const int STRAIGHT = 0;
	public const int RIGHT = 1;
	public const int LEFT = 2;
}
