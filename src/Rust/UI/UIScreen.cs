using System.Collections;

namespace Rust.UI
{
	/// <summary>
	/// The root panel of a screen prefab; it fades in when it starts. Start does its work at once and
	/// returns no routine, so callers may either call it or yield it.
	/// </summary>
	public class UIScreen : UIPanel
	{
		protected virtual IEnumerator Start()
		{
			Unhide();
			return null;
		}
	}
}
