/// <summary>
/// Values for SideScrollingCamera.UICameraMode, the "Mode" integer of the camera's UI animator.
/// </summary>
public static class GameCamera
{
	public static class UIMode
	{
		/// <summary>
		/// The view of the menus before a run; a reload-and-play start sets the same value.
		/// </summary>
		public const int Menu = 1;
	}
}
