/*
 * After the player enters, fades m_source either in from silence to its starting volume, or out to
 * silence and then stops it, over m_duration seconds.
 */
using UnityEngine;

public class Trigger_FadeAudio : Trigger_Base
{
	public AudioSource m_source;
	public bool m_fadeIn = true;
	public float m_duration = 2f;
	
	private bool FadeIn{get{return m_fadeIn;}}
	private bool FadeOut{get{return !m_fadeIn;}}
	
	private bool m_active = false;
	
	private float m_normalization = 1.0f;
	
	private float m_min = 0f;
	private float m_max = 1f;
	
	public override void PlayerEnter()
	{
		m_active = true;
		m_max = m_source.volume;
		m_normalization = m_max - m_min;
		if (FadeIn)
		{
			m_source.volume = m_min;
			m_source.Play();
		}
	}
	
	private void Update()
	{
		if (m_active)
		{
			// Moves a fixed share of the range each frame. For example, a max of 0.8 with duration
			// 2 changes 0.4 per second, so fading in takes about 2 seconds.
			float current = m_source.volume + (FadeIn ? 1 : -1) * Time.deltaTime*m_normalization/m_duration;
			current = Mathf.Clamp(current, m_min, m_max);
			m_source.volume = current;
			
			if (FadeOut && current <= 0f)
			{
				m_active = false;
				m_source.Stop();
			}
			
			if (FadeIn && current >= m_max)
			{
				m_active = false;
			}
		}
	}
}
