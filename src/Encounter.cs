/*
 * Wraps a serialized EncounterEntry as runtime spawn state. The constructor builds one
 * EnemySpawnInfo per configured enemy. Each one pairs a mutable spawned count with the maximum
 * count and enemy type read from its EncounterEnemy. The property getters return null or zero when
 * no entry was given, and Reset sets every count back to zero so the encounter can be run again.
 */
using System.Collections.Generic;
using UnityEngine;

public class Encounter {

	#region fields

	private EncounterEntry m_encounterEntry;
	private List<EnemySpawnInfo> m_spawnInfoList = new List<EnemySpawnInfo>();

	#endregion


	public Encounter()
	{
	}

	public Encounter(EncounterEntry entry)
	{
		m_encounterEntry = entry;

		// A null entry leaves the spawn list empty, so Enemies returns an empty collection.
		if(m_encounterEntry == null)
			return;

		for(int i = 0; i < m_encounterEntry.m_enemies.Length; i++)
		{
			EnemySpawnInfo tmp = new EnemySpawnInfo(m_encounterEntry.m_enemies[i]);
			m_spawnInfoList.Add(tmp);
		}
	}

	public string NameID
	{
		get { return m_encounterEntry != null ? m_encounterEntry.m_nameId : null; }
	}

	public string SpawnTag
	{
		get { return m_encounterEntry != null ? m_encounterEntry.m_spawnTag : null; }
	}

	public int Intensity
	{
		get { return m_encounterEntry != null ? m_encounterEntry.m_intensity : 0; }
	}

	public System.Collections.ObjectModel.ReadOnlyCollection<EnemySpawnInfo> Enemies
	{
		get { return this.m_spawnInfoList.AsReadOnly(); }
	}

	public void Reset()
	{
		foreach(EnemySpawnInfo esi in m_spawnInfoList)
		{
			esi.EnemyCount = 0;
		}
	}
}


public class EnemySpawnInfo
{
	public int EnemyCount;

	private EncounterEnemy m_encounterEnemy;
	
	public EnemySpawnInfo()
	{
	}
	
	public EnemySpawnInfo(EncounterEnemy enemy)
	{
		m_encounterEnemy = enemy;
	}

	/// <summary>
	/// Reads through the EncounterEnemy passed to the constructor; with the parameterless
	/// constructor that field stays null and this getter throws.
	/// </summary>
	public int EnemyCountMax
	{
		get { return m_encounterEnemy.m_enemyCount; }
	}

	public EEnemyType EnemyType
	{
		get { return m_encounterEnemy.m_enemyType; }
	}
}
