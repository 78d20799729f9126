/*
 * Eases the global time scale toward m_targetTime over one second when the player enters, and back
 * to 1 after m_duration real seconds. Both tweens share one id, so starting either first removes
 * any running time tween.
 */
using System.Collections.Generic;
using UnityEngine;

public class Trigger_TimeControl : Trigger_Base 
{
	const int TIME_DIALATION_ID = 1050;

	public float m_duration = 3f;
	public float m_targetTime = 0.2f;
	float m_currentTime = 0f;

	/// <summary>
	/// Exposes Time.timeScale as a property so the tween library can animate it by name.
	/// </summary>
	public float TimeScale
	{
		get { return Time.timeScale; }
		set { Time.timeScale = value; }
	}

	public override void PlayerEnter ()
	{
		SlowDownTime();
	}

	void Update()
	{
		if (Triggered && m_currentTime < m_duration)
		{
			// Uses unscaled time so the duration is real seconds and is not stretched by the
			// slowed time scale.
			m_currentTime += Time.unscaledDeltaTime;
			
			if (m_currentTime >= m_duration)
			{
				NormalizeTime();
			}
		}
	}

	void SlowDownTime()
	{
		KillPreviousTweens();

		Go.to(this, 1f, new GoTweenConfig().setId(TIME_DIALATION_ID).floatProp("TimeScale", m_targetTime, false));
	}

	void NormalizeTime()
	{
		KillPreviousTweens();

		Go.to(this, 1f, new GoTweenConfig().setId(TIME_DIALATION_ID).floatProp("TimeScale", 1, false));
	}

	void KillPreviousTweens()
	{
		List<AbstractGoTween> tweens =Go.tweensWithId(TIME_DIALATION_ID);
		if (tweens != null) 
		{
			for (int i = 0; i < tweens.Count; i++) 
			{
				Go.removeTween(tweens[i]);
			}
		}
	}
}
