using UnityEngine;
using UnityEngine.UI;

namespace Rust.UI
{
	/// <summary>
	/// A panel around a Button: the button takes presses only while the panel is shown.
	/// </summary>
	public class UIButton : UIPanel
	{
		private Button m_button;

		protected virtual void Start()
		{
			m_button = GetComponent<Button>();
			UpdateInteractable();
		}

		public override void Hide(bool immediate = false)
		{
			base.Hide(immediate);
			UpdateInteractable();
		}

		public override void Unhide()
		{
			base.Unhide();
			UpdateInteractable();
		}

		private void UpdateInteractable()
		{
			if (m_button != null)
			{
				m_button.interactable = m_currentState == State.Active || m_currentState == State.TransitioningIn;
			}
		}
	}
}
