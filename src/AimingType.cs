// Values of the runner animator's AimState parameter, as Controller_Runner.FindTarget sets them.
public static class AimingType
{
	public const int None = 0;
	public const int ForwardAim = 1;
	public const int BackwardAim = 2;
}
