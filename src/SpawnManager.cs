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
    /// <summary>
    /// Returns the live list rather than a copy, so callers that modify it change the manager's
    /// state.
    /// </summary>
    public List<IActor> ActiveEnemies { get { return m_activeEnemies; } }

	public int IntensityLevel { get { return m_intensityLevel; } }

	/// <summary>
	/// Every lifecycle and event handler here is empty, so enemies are never spawned, tracked or
	/// despawned.
	/// </summary>
	void Awake()
	{
	}

	void Start()
	{
	}
	
	void Update()
	{
	}

	void OnDisable()
	{
	}

	protected void InitializeEncounters()
	{
	}
	
	protected void InitializeEnemyPool()
	{
	}
	
	public void GenerateSpawnDiagnosticString ( ref string output )
	{
	}
	
	public void HandleEvent_ChunkLoaded(GameObject chunk)
	{
	}
	
	public void HandleEvent_ChunkUnloaded(GameObject chunk)
	{
	}
	
	public void HandleEvent_EnemyDied(IActor enemy)
	{
	}
	
	public void GatherSpawnPoints(GameObject chunk)
	{
	}

	protected void PopulateSpawnPoints()
	{
	}
	
	protected void RemoveSpawnPoints(GameObject chunk)
	{
	}
	
	private ActorDesc GetEnemyDesc(EEnemyType type)
	{
		ActorDesc desc = null ;
		
		return desc ;
	}
	
	protected bool InqSpawnPointsInRange(Vector3 position, ref List<EnemySpawnPoint> spawnPoints, int minDistance, int maxDistance)
	{
		// Ignores the position and distances, and only reports whether the given list is
		// non-empty.
		return spawnPoints.Count > 0 ;
	}

	public void StartEncounterByName(string encounterId, int minDistanceOverride=0, int maxDistanceOverride=0)
	{
	}
	
	protected void StartRandomEncounter()
	{
	}
	
	protected void StartEncounter(Encounter encounter, int minRangeOverride=0, int maxRangeOverride=0)
	{
	}
	
	protected void UpdateEncounters()
	{
	}
	
	protected void UpdateIntensity()
	{
	}
	
	protected bool SpawnEnemy(EEnemyType enemyType, EnemySpawnPoint spawnPoint)
	{
        // Reports success without spawning anything.
        return true;
	}
	
}
