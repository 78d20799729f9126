using System.Collections.Generic;
using UnityEngine;

public class SpawnManager : MonoBehaviour
{
	private const float AUTO_DESPAWN_DISTANCE = 20.0f; // meters
	private const float CORPSE_DURATION = 5.0f;         // seconds
	private const float ENCOUNTER_UPDATE_INTERVAL = 5.0f; // seconds
	private const float ENEMY_UPDATE_INTERVAL = 1.0f;   // seconds
	private const float INTENSITY_UPDATE_INTERVAL = 2.0f; // seconds
	
	public int IntensityIncrementDistance = 100;              // How far the player must travel in between intensity increments
	public int IntensityCap = 10;                             // Cap on the intensity ganged
	public int MinSpawnDistance = 10;                               // How close to the player a zombie must be spawned
	public int MaxSpawnDistance = 20;                               // How far to the player a zombie must be spawned
	/// <summary>
	/// A value of -1 disables the cap.
	/// </summary>
	public int SpawnCap = -1;                                 // The maximum number of allowed active zombies (-1 means ignore)
	public bool DisableSpawns = false;                      // suppress zombie spawning if true
	public int[] IntensityCooldownTime;                       // How much time passes after using an encounter for it to be available again for an intensity level
	public EncounterList  EncounterList;                        // Encounters that are to be included in random encounter generation
	public EnemySet       EnemySet;                             // Spawn rates for both individual enemies and encounters
	
	private static GameObject m_spawnObject;

	/// <summary>
	/// m_enemies is grouped by type, while m_activeEnemies holds the same actors as one flat list.
	/// </summary>
	protected Dictionary<EEnemyType, List<IActor>> m_enemies          = new Dictionary<EEnemyType, List<IActor>>(); // Pool of active enemies (organized by enemy type)
	protected Dictionary<int, List<Encounter>>     m_encounters       = new Dictionary<int, List<Encounter>>(); // Encounters divided by intensity level
	protected List<IActor>                         m_activeEnemies    = new List<IActor>();                     // List of all active enemies from all enemy types
	protected int                                  m_intensityLevel   = 1;                                      // Current intensity of the game
	protected List<Encounter>                      m_activeEncounters = new List<Encounter>();                  // List of currently "active" (ie ineligible) encounters
	protected List<EnemySpawnPoint>                m_spawnPoints      = new List<EnemySpawnPoint>();            // Scene's spawn points
	protected List<EnemySpawnPoint>                m_validPoints      = new List<EnemySpawnPoint>();            // Combatant spawn points currently within spawn distance of the player
	protected List<IActor>                         m_deadEnemies      = new List<IActor>();                     // List of dead combatants to be regularly cleaned up
	
	protected float m_nextEncounterUpdate;
	protected float m_nextEnemyUpdate;
	protected float m_nextIntensityUpdate;
	protected float m_prevPlayerPositionX;

    private bool m_initialSpawn = true;
    private bool m_spawnRequired = false;
    private Dictionary<Encounter, float> m_encounterAvailableTime = new Dictionary<Encounter, float>(); // When a used encounter is eligible again
    /// <summary>
    /// Returns the live list rather than a copy, so callers that modify it change the manager's
    /// state.
    /// </summary>
    public List<IActor> ActiveEnemies { get { return m_activeEnemies; } }

	public int IntensityLevel { get { return m_intensityLevel; } }

	/// <summary>
	/// Spawns the encounters of EncounterList ahead of the player at the spawn points of the staged
	/// chunks: the first when the run starts, then one every ENCOUNTER_UPDATE_INTERVAL from the
	/// current intensity down; tracks the enemies, despawns the ones left behind and clears corpses.
	/// </summary>
	void Awake()
	{
		InitializeEnemyPool();
		InitializeEncounters();
	}

	void Start()
	{
		if (Game.Instance() != null && Game.Instance().EnvironmentManager != null)
		{
			Game.Instance().EnvironmentManager.OnChunkStaged += HandleEvent_ChunkLoaded;
			Game.Instance().EnvironmentManager.OnChunkUnstaging += HandleEvent_ChunkUnloaded;
		}
		GlobalMessenger.AddListener<IActor>(BroadcastMessages.ENEMY_DEATH, HandleEvent_EnemyDied);
	}
	
	void Update()
	{
		Game game = Game.Instance();
		if (game == null || !game.GameRunning || game.Player == null || game.Player.IsDead)
		{
			return;
		}

		if (m_initialSpawn)
		{
			m_initialSpawn = false;
			m_prevPlayerPositionX = game.Player.Position.x;
			m_nextIntensityUpdate = Time.time + INTENSITY_UPDATE_INTERVAL;
			m_nextEncounterUpdate = Time.time + ENCOUNTER_UPDATE_INTERVAL;
			m_nextEnemyUpdate = Time.time + ENEMY_UPDATE_INTERVAL;
			StartRandomEncounter();
		}
		if (Time.time >= m_nextIntensityUpdate)
		{
			m_nextIntensityUpdate = Time.time + INTENSITY_UPDATE_INTERVAL;
			UpdateIntensity();
		}
		if (Time.time >= m_nextEncounterUpdate)
		{
			m_nextEncounterUpdate = Time.time + ENCOUNTER_UPDATE_INTERVAL;
			UpdateEncounters();
		}
		if (Time.time >= m_nextEnemyUpdate)
		{
			m_nextEnemyUpdate = Time.time + ENEMY_UPDATE_INTERVAL;
			UpdateEnemies();
		}
	}

	void OnDisable()
	{
		if (Game.Instance() != null && Game.Instance().EnvironmentManager != null)
		{
			Game.Instance().EnvironmentManager.OnChunkStaged -= HandleEvent_ChunkLoaded;
			Game.Instance().EnvironmentManager.OnChunkUnstaging -= HandleEvent_ChunkUnloaded;
		}
		GlobalMessenger.RemoveListener<IActor>(BroadcastMessages.ENEMY_DEATH, HandleEvent_EnemyDied);
	}

	protected void InitializeEncounters()
	{
		m_encounters.Clear();
		if (EncounterList == null)
		{
			return;
		}
		foreach (EncounterEntry entry in EncounterList.m_encounters)
		{
			Encounter encounter = new Encounter(entry);
			List<Encounter> encounters;
			if (!m_encounters.TryGetValue(encounter.Intensity, out encounters))
			{
				encounters = m_encounters[encounter.Intensity] = new List<Encounter>();
			}
			encounters.Add(encounter);
		}
	}
	
	protected void InitializeEnemyPool()
	{
		m_enemies.Clear();
		if (EnemySet == null)
		{
			return;
		}
		foreach (EnemyEntry entry in EnemySet.m_enemyList)
		{
			if (!m_enemies.ContainsKey(entry.m_enemyType))
			{
				m_enemies[entry.m_enemyType] = new List<IActor>();
			}
		}
	}
	
	public void GenerateSpawnDiagnosticString ( ref string output )
	{
	}
	
	public void HandleEvent_ChunkLoaded(GameObject chunk)
	{
		GatherSpawnPoints(chunk);
	}
	
	public void HandleEvent_ChunkUnloaded(GameObject chunk)
	{
		RemoveSpawnPoints(chunk);
	}
	
	public void HandleEvent_EnemyDied(IActor enemy)
	{
		// A tracked enemy turns from active into a corpse.
		if (m_activeEnemies.Remove(enemy))
		{
			RemoveFromPool(enemy);
			m_deadEnemies.Add(enemy);
		}
	}

	private void RemoveFromPool(IActor enemy)
	{
		foreach (List<IActor> enemies in m_enemies.Values)
		{
			enemies.Remove(enemy);
		}
	}
	
	public void GatherSpawnPoints(GameObject chunk)
	{
		foreach (EnemySpawnPoint point in chunk.GetComponentsInChildren<EnemySpawnPoint>())
		{
			if (!m_spawnPoints.Contains(point))
			{
				m_spawnPoints.Add(point);
			}
		}
	}

	protected void PopulateSpawnPoints()
	{
		InqSpawnPointsInRange(Game.Instance().Player.Position, ref m_validPoints, MinSpawnDistance, MaxSpawnDistance);
	}
	
	protected void RemoveSpawnPoints(GameObject chunk)
	{
		foreach (EnemySpawnPoint point in chunk.GetComponentsInChildren<EnemySpawnPoint>(true))
		{
			m_spawnPoints.Remove(point);
			m_validPoints.Remove(point);
		}
	}
	
	private ActorDesc GetEnemyDesc(EEnemyType type)
	{
		ActorDesc desc = null ;
		if (EnemySet != null)
		{
			// Several entries of one type give a random pick among them.
			EnemyEntry[] entries = System.Array.FindAll(EnemySet.m_enemyList, e => e.m_enemyType == type && e.m_enemyDesc != null);
			if (entries.Length > 0)
			{
				desc = entries[Random.Range(0, entries.Length)].m_enemyDesc;
			}
		}
		return desc ;
	}
	
	protected bool InqSpawnPointsInRange(Vector3 position, ref List<EnemySpawnPoint> spawnPoints, int minDistance, int maxDistance)
	{
		// Fills the list with the gathered points from minDistance to maxDistance ahead of the
		// position along the track (x), and reports whether there is any.
		spawnPoints.Clear();
		foreach (EnemySpawnPoint point in m_spawnPoints)
		{
			if (point != null && point.gameObject.activeInHierarchy)
			{
				float ahead = point.transform.position.x - position.x;
				if (ahead >= minDistance && ahead <= maxDistance)
				{
					spawnPoints.Add(point);
				}
			}
		}
		return spawnPoints.Count > 0 ;
	}

	public void StartEncounterByName(string encounterId, int minDistanceOverride=0, int maxDistanceOverride=0)
	{
		foreach (List<Encounter> encounters in m_encounters.Values)
		{
			Encounter encounter = encounters.Find(e => e.NameID == encounterId);
			if (encounter != null)
			{
				StartEncounter(encounter, minDistanceOverride, maxDistanceOverride);
				return;
			}
		}
	}
	
	protected void StartRandomEncounter()
	{
		// Waits (m_spawnRequired) while no spawn point is in range; then the first intensity from
		// the current one down with an encounter off cooldown gives one at random.
		PopulateSpawnPoints();
		m_spawnRequired = m_validPoints.Count == 0;
		if (m_spawnRequired)
		{
			return;
		}
		for (int intensity = m_intensityLevel; intensity >= 0; intensity--)
		{
			List<Encounter> encounters;
			if (m_encounters.TryGetValue(intensity, out encounters))
			{
				List<Encounter> eligible = encounters.FindAll(e => !m_activeEncounters.Contains(e));
				if (eligible.Count > 0)
				{
					StartEncounter(eligible[Random.Range(0, eligible.Count)]);
					return;
				}
			}
		}
	}
	
	protected void StartEncounter(Encounter encounter, int minRangeOverride=0, int maxRangeOverride=0)
	{
		// An override of 0 keeps the manager's spawn distance. Each enemy takes a free point in
		// range (of the encounter's spawn tag, if it has one); the rest are dropped when none is left.
		int minDistance = (minRangeOverride != 0) ? minRangeOverride : MinSpawnDistance;
		int maxDistance = (maxRangeOverride != 0) ? maxRangeOverride : MaxSpawnDistance;
		InqSpawnPointsInRange(Game.Instance().Player.Position, ref m_validPoints, minDistance, maxDistance);

		encounter.Reset();
		if (!m_activeEncounters.Contains(encounter))
		{
			m_activeEncounters.Add(encounter);
		}
		int cooldown = 0;
		if (IntensityCooldownTime != null && IntensityCooldownTime.Length > 0)
		{
			cooldown = IntensityCooldownTime[Mathf.Clamp(encounter.Intensity - 1, 0, IntensityCooldownTime.Length - 1)];
		}
		m_encounterAvailableTime[encounter] = Time.time + cooldown;

		foreach (EnemySpawnInfo info in encounter.Enemies)
		{
			while (info.EnemyCount < info.EnemyCountMax)
			{
				List<EnemySpawnPoint> points = m_validPoints.FindAll(p => string.IsNullOrEmpty(encounter.SpawnTag) || p.CompareTag(encounter.SpawnTag));
				if (points.Count == 0 || !SpawnEnemy(info.EnemyType, points[Random.Range(0, points.Count)]))
				{
					return;
				}
				info.EnemyCount++;
			}
		}
	}
	
	protected void UpdateEncounters()
	{
		// Encounters whose cooldown is over become eligible again; then a random one starts.
		m_activeEncounters.RemoveAll(e => m_encounterAvailableTime[e] <= Time.time);
		StartRandomEncounter();
	}
	
	protected void UpdateIntensity()
	{
		// One level more for every IntensityIncrementDistance run, up to IntensityCap.
		float run = Game.Instance().Player.Position.x - m_prevPlayerPositionX;
		if (IntensityIncrementDistance > 0 && run >= IntensityIncrementDistance)
		{
			int steps = (int)(run / IntensityIncrementDistance);
			m_prevPlayerPositionX += steps * IntensityIncrementDistance;
			m_intensityLevel = Mathf.Min(m_intensityLevel + steps, IntensityCap);
		}
	}

	private void UpdateEnemies()
	{
		// Enemies recycled elsewhere drop out of the lists; those left AUTO_DESPAWN_DISTANCE behind
		// the player, and corpses CORPSE_DURATION after death, go back to the pool.
		float playerX = Game.Instance().Player.Position.x;
		SuspendDue(m_activeEnemies, enemy => playerX - enemy.Position.x > AUTO_DESPAWN_DISTANCE);
		SuspendDue(m_deadEnemies, enemy => Time.time - enemy.TimeOfDeath >= CORPSE_DURATION);
		if (m_spawnRequired)
		{
			StartRandomEncounter();
		}
	}
	
	private void SuspendDue(List<IActor> list, System.Predicate<IActor> due)
	{
		for (int i = list.Count - 1; i >= 0; i--)
		{
			IActor enemy = list[i];
			bool gone = enemy.GameObject == null || !enemy.GameObject.activeInHierarchy;
			if (gone || due(enemy))
			{
				if (!gone)
				{
					enemy.SuspendActor();
				}
				list.RemoveAt(i);
				RemoveFromPool(enemy);
			}
		}
	}

	protected bool SpawnEnemy(EEnemyType enemyType, EnemySpawnPoint spawnPoint)
	{
		// Refused while spawns are off, at SpawnCap, or for a type the enemy set lacks. A point
		// places one enemy while its chunk is staged.
		if (DisableSpawns || (SpawnCap >= 0 && m_activeEnemies.Count >= SpawnCap))
		{
			return false;
		}
		ActorDesc desc = GetEnemyDesc(enemyType);
		if (desc == null)
		{
			return false;
		}
		spawnPoint.ActorDesc = desc;
		IActor enemy = spawnPoint.SpawnActor();
		if (enemy == null)
		{
			return false;
		}
		m_spawnPoints.Remove(spawnPoint);
		m_validPoints.Remove(spawnPoint);
		m_deadEnemies.Remove(enemy);
		if (!m_activeEnemies.Contains(enemy))
		{
			m_activeEnemies.Add(enemy);
			m_enemies[enemyType].Add(enemy);
		}
		return true;
	}
	
}
