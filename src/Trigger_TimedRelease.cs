/*
 * Counts elapsed game time after the player enters. Each entry's spawn encounter starts once its
 * release time has passed, and the component removes itself when the release count reaches the
 * entry count.
 */
using System;
using UnityEngine;

public class Trigger_TimedRelease : Trigger_Base
{
	float m_CurrentTime = 0;
	bool m_HasTriggered = false;
	int m_ReleaseCount = 0;

	[Serializable]
	public class Entry
	{
		public string EncounterToStart = string.Empty;
		public float TimeToRelease;
		public int MinDistance, MaxDistance;

		bool Released = false;
		
		/// <summary>
		/// Returns true only for an unreleased entry whose time is strictly below EvalTime; for
		/// example, TimeToRelease 2 fires on the first frame past 2 seconds.
		/// </summary>
		public bool Evaluate(float EvalTime)
		{
			if (Released)
				return false;

			return TimeToRelease < EvalTime;
		}

		public void Release()
		{
			Game.Instance().SpawnManager.StartEncounterByName(EncounterToStart, MinDistance, MaxDistance);
			Released = true;
		}
	}

	public Entry[] Entries;


	public override void PlayerEnter()
	{
		m_HasTriggered = true;
	}

	void Update()
	{
		if (m_HasTriggered)
		{
			m_CurrentTime += Time.deltaTime;

			for (int i = 0; i < Entries.Length; i++)
			{
				if (Entries[i].Evaluate(m_CurrentTime))
				{
					Entries[i].Release();
					m_ReleaseCount++;
				}
			}
		}

		if (m_ReleaseCount >= Entries.Length)
			Destroy(this);
	}
}
