using UnityEngine;
using UnityEngine.UI;

namespace Rust.UI
{
	/// <summary>
	/// A panel that shows one Text (on this object or a child); hidden, the Text is also switched off.
	/// </summary>
	public class UILabel : UIPanel
	{
		private Text m_text;

		private Text TextComponent
		{
			get
			{
				if (m_text == null)
				{
					m_text = GetComponentInChildren<Text>(true);
				}
				return m_text;
			}
		}

		public string Text
		{
			get { return TextComponent != null ? TextComponent.text : string.Empty; }
			set
			{
				if (TextComponent != null)
				{
					TextComponent.text = value;
				}
			}
		}

		protected override void OnTransitionComplete()
		{
			base.OnTransitionComplete();
			if (TextComponent != null)
			{
				TextComponent.enabled = m_currentState == State.Active;
			}
		}
	}
}
