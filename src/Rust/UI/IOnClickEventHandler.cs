namespace Rust.UI
{
	/// <summary>
	/// Marks an object that takes UI click events; clicks reach it through the buttons' own events.
	/// </summary>
	public interface IOnClickEventHandler
	{
	}
}
