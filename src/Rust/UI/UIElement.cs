using UnityEngine;

namespace Rust.UI
{
	/// <summary>
	/// Base of the game's UI components.
	/// </summary>
	public abstract class UIElement : MonoBehaviour
	{
	}
}
