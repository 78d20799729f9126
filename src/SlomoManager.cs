/*
 * Briefly slows game time for headshots, melee crits and kill events, each with its own scale,
 * duration and delay. Slomo picks the matching values and starts SlowTime. SlowTime waits, holds
 * Time.timeScale at the scale, then tweens back to TimeScaleOverride through the clamped
 * UpdateTimeScale property.
 */
using System.Collections;
using UnityEngine;

public class SlomoManager : MonoBehaviour
{
	public float m_slomoHeadshotScale = 0.25f;

	public float m_slomoHeadshotDuration = 0.1f;

	public float m_slomoHeadshotDelay = 0.1f;

	public float m_slomoMeleeCritScale = 0.1f;

	public float m_slomoMeleeCritDuration = 0.05f;

	public float m_slomoMeleeCritDelay = 0.25f;

	public float m_slomoKillEventScale = 0.1f;

	public float m_slomoKillEventDuration = 0.1f;

	public float m_slomoKillEventDelay = 0.1f;

	private float m_timeScaleOverride = 1f;

	public float UpdateTimeScale
	{
		get
		{
			return Time.timeScale;
		}
		set
		{
			// Floors the scale at 0.1, so a value of 0.05 becomes 0.1; SlowTime's direct writes
			// bypass this floor.
			Time.timeScale = Mathf.Max(0.1f, value);
		}
	}

	public float TimeScaleOverride
	{
		get
		{
			return m_timeScaleOverride;
		}
		set
		{
			m_timeScaleOverride = value;
			UpdateTimeScale = value;
		}
	}

	private void Update()
	{
	}

	public void Slomo(ESlomoType slomo)
	{
		switch (slomo)
		{
		case ESlomoType.Headshot:
			StartCoroutine(SlowTime(m_slomoHeadshotScale, m_slomoHeadshotDuration, m_slomoHeadshotDelay));
			break;
		case ESlomoType.MeleeCrit:
			StartCoroutine(SlowTime(m_slomoMeleeCritScale, m_slomoMeleeCritDuration, m_slomoMeleeCritDelay));
			break;
		case ESlomoType.KillEvent:
			StartCoroutine(SlowTime(m_slomoKillEventScale, m_slomoKillEventDuration, m_slomoKillEventDelay));
			break;
		}
	}

	public IEnumerator SlowTime(float timeScale, float duration, float delay)
	{
		float timeLeft = delay;
		while (timeLeft > 0f)
		{
			if (!Game.Instance().IsPaused)
			{
				// Time.deltaTime is scaled, so delay and duration pass in game time: the
				// headshot's 0.1 duration at scale 0.25 lasts about 0.4 real seconds.
				timeLeft -= Time.deltaTime;
			}
			yield return new WaitForEndOfFrame();
		}
		// Stops any ease-back tween still running on this component so it cannot overwrite the new
		// scale.
		Go.killAllTweensWithTarget(this);
		Time.timeScale = timeScale;
		timeLeft = duration;
		while (timeLeft > 0f)
		{
			if (!Game.Instance().IsPaused)
			{
				Time.timeScale = timeScale;
				timeLeft -= Time.deltaTime;
			}
			yield return new WaitForEndOfFrame();
		}
		// Time-scale-independent updating keeps the 0.05 second ease-back running at real speed
		// while time is slowed.
		GoTween tween = Go.to(this, 0.05f, new GoTweenConfig().floatProp("UpdateTimeScale", m_timeScaleOverride).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate).setEaseType(GoEaseType.CubicIn));
	}
}
