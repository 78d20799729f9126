/*
 * Spawn point that configures each enemy it spawns from inspector values: idle state, wake and
 * alert settings, cleanup distance, awareness senses, and the Y position the enemy is locked to.
 * The override fields default to -1 and are passed on unchanged. Only the Sleep idle type adjusts
 * one of them. The Sleep, OnFire and NoLegs idle types each add their own extra setup after the
 * values are copied.
 */
using UnityEngine;

public class EnemySpawnPoint : SpawnPoint
{
	public float m_wakeDistance;
	public EIdleType m_initialState = EIdleType.Basic;
	public float m_awarenessDistanceOverride = -1f;
	public float m_fieldOfVisionOverride = -1f;
	public float m_hearingDistanceOverride = -1f;
	public float m_visionDistanceOverride = -1f;
	public float m_alertDurationOverride = -1f;
	public float m_cleanupDistanceOverride = -1f;
	public float m_wakeDelay = -1f;

	/// <summary>
	/// Actors that are not a Controller_Enemy are left untouched.
	/// </summary>
	protected override void OnSpawn(IActor actor)
	{
		Controller_Enemy enemy = actor as Controller_Enemy;
		if (enemy != null)
		{
			enemy.IdleType = m_initialState;
			enemy.WakeDelayOverride = m_wakeDelay;
			enemy.WakeDistanceOverride = m_wakeDistance;
			enemy.AlertDurationOverride = m_alertDurationOverride;
			enemy.CleanUpDistanceOverride = m_cleanupDistanceOverride;
			enemy.LockedYPosition = transform.position.y;

			if (enemy.IdleType == EIdleType.Sleep)
			{
				// Sleeping enemies get an alert duration of at least 4; for example the default -1
				// becomes 4, while 6 is kept.
				if (m_alertDurationOverride < 4f)
				{
					enemy.AlertDurationOverride = 4f;
				}
			}
			if (enemy.IdleType == EIdleType.OnFire)
			{
				enemy.TakeStatusEffect(EStatusEffect.Fire);
			}
			if (enemy.IdleType == EIdleType.NoLegs)
			{
				// Both legs are broken off with zero force and no offset, so the enemy starts out
				// legless.
				enemy.PartManager.BreakOffPart(BodyPartManager.BodyPartType.legLeft, Vector3.zero, 0f);
				enemy.PartManager.BreakOffPart(BodyPartManager.BodyPartType.legRight, Vector3.zero, 0f);
			}

			if(enemy.AwarenessManager != null)
			{
				enemy.AwarenessManager.AwarenessDistanceOverride = m_awarenessDistanceOverride;
				enemy.AwarenessManager.FieldOfVisionOverride = m_fieldOfVisionOverride;
				enemy.AwarenessManager.HearingDistanceOverride = m_hearingDistanceOverride;
				enemy.AwarenessManager.VisionDistanceOverride = m_visionDistanceOverride;
			}
			else
			{
				Debug.LogWarning(enemy + " has a null awareness manager");
			}
		}
	}
}
