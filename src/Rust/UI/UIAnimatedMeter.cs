using UnityEngine;
using UnityEngine.UI;

namespace Rust.UI
{
	/// <summary>
	/// A Slider that moves toward the fill it is given at m_fillSpeed of its range per second of
	/// unscaled time.
	/// </summary>
	[RequireComponent(typeof(Slider))]
	public class UIAnimatedMeter : UIElement
	{
		[SerializeField]
		private float m_fillSpeed = 1f;

		private Slider m_slider;
		private float m_targetFill = 1f;

		private Slider Slider { get { m_slider = m_slider ?? GetComponent<Slider>(); return m_slider; } }

		/// <summary>
		/// Aims the meter at current / max, clamped to 0..1; a max of 0 or less empties it.
		/// </summary>
		public void SetFillPercentage(float current, float max)
		{
			m_targetFill = max > 0f ? Mathf.Clamp01(current / max) : 0f;
		}

		private void Update()
		{
			if (Slider != null && Slider.value != m_targetFill)
			{
				float step = m_fillSpeed * Time.unscaledDeltaTime;
				Slider.value = Mathf.Clamp(m_targetFill, Slider.value - step, Slider.value + step);
			}
		}
	}
}
