/*
 * Streams a level as a row of chunk prefabs laid along x around the player. Awake resets state,
 * Start picks the description (a chapter's in survival mode), and the first Update loads the
 * opening chunks. After that, whenever the player's x reaches the start of the forward chunk, the
 * preloaded Pending chunk is staged and the next one is loaded asynchronously into Pending.
 * Staging shifts a backward/current/forward window, places each chunk at a running position and
 * tears down the chunk pushed out. Survival mode picks chunks at random and inserts landmark chunk
 * sequences; other modes follow the prefab list in order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnvironmentManager : MonoBehaviour
{
    private const int SURVIVAL_SIMULATE_SIZE = 10;

    /// <summary>
    /// Value that Initialize resets EncounterManager.Intensity to.
    /// </summary>
    public int StartingIntensity = 1;
    /// <summary>
    /// Every IntensificationFrequency-th spawned chunk raises EncounterManager.Intensity by one;
    /// zero or less turns the increase off.
    /// </summary>
    public int IntensificationFrequency = 1;

    /// <summary>
    /// Survival mode starts a landmark once this many regular chunks have spawned since the last
    /// landmark ended.
    /// </summary>
    public int ChunksBeforeLandmark = 3;

    /// <summary>
    /// Inspector-assigned description; Initialize copies it to m_desc, which Start may replace.
    /// </summary>
    public EnvironmentDesc EnvironmentDesc;

    /// <summary>
    /// World position for the next staged chunk; x grows by each chunk's width and z by its exit
    /// depth.
    /// </summary>
    private Vector3             m_nextChunkLocation     = Vector3.zero;
    /// <summary>
    /// Start position of the most recently staged chunk; Update stages the pending chunk once the
    /// player's x reaches this x.
    /// </summary>
    private Vector3             m_nextUpdateLocation    = Vector3.zero;

    private bool                m_chunksSpawned         = false;
    /// <summary>
    /// Set when no description exists, when a stage update finds nothing pending, or by Shutdown;
    /// Update then returns at once.
    /// </summary>
    private bool                m_shutdown              = false;

    /// <summary>
    /// Slots indexed by EChunkIndex; Pending holds a loaded but not yet placed chunk and is null
    /// while its load is still running.
    /// </summary>
    private ChunkInstanceInfo[] m_stagedChunks          = null;
    private EnvironmentDesc     m_desc                  = null;
    private GameObject          m_environmentObject     = null;
    /// <summary>
    /// Counts every instantiated chunk, sync or async, and drives the intensity step.
    /// </summary>
    private int                 m_spawnedChunkCount     = 0;

    /// <summary>
    /// Regular chunks spawned in survival mode since the last landmark finished.
    /// </summary>
    private int                 m_spawnedChunkCountSinceLandmark    = 0;
    /// <summary>
    /// Chunks of the current landmark spawned so far, which is also the index of its next chunk.
    /// </summary>
    private int                 m_spawnedChunkCountLandmark         = 0;
    private int                 m_landmarkIndex         = 0;
    /// <summary>
    /// True while chunks come from the landmark at m_landmarkIndex instead of the regular prefab
    /// list.
    /// </summary>
    private bool                m_spawningLandmark      = false;


    /// <summary>
    /// When not -1, survival mode opens with this prefab index instead of a random one.
    /// </summary>
    public int                  m_debugChunkIndex       = -1;
    /// <summary>
    /// When not -1, each survival pick made while no landmark is running starts the landmark at
    /// this index.
    /// </summary>
    public int                  m_debugLandmarkIndex    = -1;

    private enum EChunkIndex
    {
        Backward    = 0,
        Current     = 1,
        Forward     = 2,
        Pending     = 3
    }

    /// <summary>
    /// Prefab indices of staged single-use chunks; random selection skips them, and nothing in this
    /// class removes entries.
    /// </summary>
    private List<int>           m_singleUseChunks       = new List<int>();
    /// <summary>
    /// Prefab index of the chunk last shifted out of the Backward slot; random selection avoids
    /// repeating it.
    /// </summary>
    private int                 m_lastBackwardsIndex    = -1;
    
    /// <summary>
    /// The chunk the player is on: staging happens as the player enters the forward chunk, which
    /// shifts that chunk into this slot.
    /// </summary>
    public ChunkInstanceInfo CurrentChunk
    {
        get { return m_stagedChunks[(int)EChunkIndex.Current]; }
    }

    void Awake()
    {
        Initialize();
    }

    /// <summary>
    /// Resets placement, counters and the staging window. Only Backward, Current and Forward get
    /// placeholder entries with PrefabIndex -1, so random selection has indices to compare against
    /// and AddChunkToStage can read slot 0 without a null check; Pending stays null until an async
    /// load finishes.
    /// </summary>
    private void Initialize()
    {
        // The chunk parent object is created once and reused if Initialize runs again.
        if( m_environmentObject == null )
        {
            m_environmentObject = new GameObject();
            m_environmentObject.name = "EnvironmentChunks";
        
            m_environmentObject.transform.position = Vector3.zero;
        }

        m_desc                          = EnvironmentDesc;
        
        m_nextChunkLocation             = Vector3.zero;
        m_nextUpdateLocation            = Vector3.zero;
        m_spawnedChunkCount             = 0;

        m_spawnedChunkCountSinceLandmark    = 0;
        // Random.Range with ints excludes the upper bound, so this is a valid landmark index
        // whenever any landmark exists.
        m_landmarkIndex                     = m_desc != null ? UnityEngine.Random.Range( 0, m_desc.m_landmarkPrefabs.Length ) : 0;
        m_spawnedChunkCountLandmark         = 0;

        m_spawningLandmark                  = false;

        // Sized from the enum, giving four slots.
        int numChunks = System.Enum.GetNames( typeof( EChunkIndex ) ).Length;
        m_stagedChunks = new ChunkInstanceInfo[ numChunks ];

        for( int i = 0; i < (int)EChunkIndex.Pending; i++ )
        {
            m_stagedChunks[i]               = new ChunkInstanceInfo();
            m_stagedChunks[i].PrefabIndex   = -1;
        }

        EncounterManager.Intensity = StartingIntensity;
    }

    // Use this for initialization
    void Start()
    {
        // In survival mode the chapter's description replaces the inspector one, so chunk and
        // landmark lists come from GameData.
        if( Game.Instance().SurvivalMode == true && GameData.Instance.ChapterDesc != null )
        {
            m_desc = GameData.Instance.ChapterDesc;
        }
        
        // Without a description nothing can be loaded; m_shutdown makes Update return immediately.
        if( m_desc == null )
        {
            Debug.LogError( "ERROR EnvironmentManager::InitializeChunks Invalid EnvironmentDesc." );
            m_shutdown = true;
        }

        if( Game.Instance() != null )
        {
            Game.Instance().OnGameStarted += new System.Action( EnvironmentManager_OnGameStarted );
            Game.Instance().OnGameEndeded += new System.Action( EnvironmentManager_OnGameEndeded );
        }
    }

    void OnDestroy()
    {
        if( Game.Instance() != null )
        {
            // Removal works with a new delegate because delegates compare equal when they wrap the
            // same method on the same object.
            Game.Instance().OnGameStarted -= new System.Action( EnvironmentManager_OnGameStarted );
            Game.Instance().OnGameEndeded -= new System.Action( EnvironmentManager_OnGameEndeded );
        }
    }

    void EnvironmentManager_OnGameStarted()
    {
        // Game start and game end both release assets that are no longer referenced, such as chunk
        // prefabs loaded through Resources.
        Resources.UnloadUnusedAssets();
    }

    void EnvironmentManager_OnGameEndeded()
    {
        Resources.UnloadUnusedAssets();
    }

    // Update is called once per frame
    void Update()
    {
        if( m_shutdown == true ) return;

        // With the intensity display option on, the current chunk's intensity follows the override
        // value every frame.
        if( GameData.Instance.Options.IntensityDisplay == true && CurrentChunk.Intensity != EncounterManager.OverrideIntensity )
        {
            CurrentChunk.Intensity = EncounterManager.OverrideIntensity;
        }

        // The opening chunks are loaded on the first running frame rather than in Start.
        if( m_chunksSpawned == false )
        {
            SpawnChunks();
        }

        //  This is basically to serve as a span tracker. Staging of new chunk prefabs is tied to the player moving from one piece to the next.
        if( Game.Instance().Player != null )
        {
            // Reaching the start of the newest staged chunk triggers the next stage update; if
            // nothing is pending, UpdateStagedChunks returns false and the manager stops updating.
            if( m_nextUpdateLocation.x <= Game.Instance().Player.Position.x )
            {
                m_shutdown = UpdateStagedChunks() == false;
            }
        }
    }

    /// <summary>
    /// Loads the opening window. Survival mode loads two chunks synchronously and starts an async
    /// load for Pending. Other modes find the prefab under the player and load it with its
    /// neighbours, so a player already partway along gets the window around their position.
    /// </summary>
    protected void SpawnChunks()
    {
        if( Game.Instance().SurvivalMode == true )
        {
            ChunkInstanceInfo instance = null;

            if( m_debugChunkIndex == -1 )
            {
                instance = LoadChunk( GetRandomChunkIndex() );
            }
            else
            {
                instance = LoadChunk( m_debugChunkIndex );
            }

            if( instance != null ) AddChunkToStage( instance );

            instance = LoadChunk( GetRandomChunkIndex() );
            if( instance != null ) AddChunkToStage( instance );

            StartCoroutine( LoadChunkAsync( GetRandomChunkIndex() ) );
        }
        else
        {
            // The loop below moves on while the player's x is at or past the end of the current
            // prefab, stopping at the last one. With widths 10, 20, 30 and player x 15, prefab 0
            // ends at 10 so it advances, prefab 1 ends at 30, leaving prefabIdx 1.
            int prefabIdx = 0;
            int chunkDepth = 0;

            //  Retrieve the index to the chunk matching the player's current position.
            for( int playerX = Mathf.Max( 0, (int)Game.Instance().Player.Position.x ); prefabIdx + 1 < m_desc.m_chunkPrefabs.Length && m_desc.m_chunkPrefabs[prefabIdx].m_prefabWidth + chunkDepth <= playerX; chunkDepth += m_desc.m_chunkPrefabs[prefabIdx].m_prefabWidth, prefabIdx++ )
            {
            }

            // The window covers one prefab behind and one ahead where they exist; in the example
            // minIdx is 0 and maxIdx is 2.
            int minIdx = Mathf.Max( 0, prefabIdx - 1 );
            int maxIdx = Mathf.Min( prefabIdx + 1, m_desc.m_chunkPrefabs.Length - 1 );

            // Prefabs before minIdx are never loaded, so their widths and exit depths are summed
            // to start placement at the right spot.
            if( minIdx != 0 )
            {
                for( int i = 0; i < minIdx; i++ )
                {
                    m_nextChunkLocation.x += m_desc.m_chunkPrefabs[i].m_prefabWidth;
                    m_nextChunkLocation.z += m_desc.m_chunkPrefabs[i].m_prefabExitDepth;
                }
            }

            for( int i = minIdx; i <= maxIdx; i++ )
            {
                ChunkInstanceInfo instance = LoadChunk( i );
                // A failed load stops further prefabs of the window from loading; the async
                // preload below still starts.
                if( instance == null ) break;

                AddChunkToStage( instance );
            }

            // Preloads only when another prefab follows the window; otherwise Pending stays empty
            // and the first stage update shuts the manager down.
            if( maxIdx + 1 < m_desc.m_chunkPrefabs.Length )
            {
                StartCoroutine( LoadChunkAsync( maxIdx + 1 ) );
            }
        }

        m_chunksSpawned = true;
    }

    /// <summary>
    /// Loads and instantiates a chunk synchronously and returns it inactive, with width and exit
    /// depth copied from its ChunkInfo; the caller stages it. DeferredInitializationManager is
    /// disabled during the load. In landmark mode the prefab is the landmark's next chunk rather
    /// than prefabIdx, though prefabIdx is still stored as PrefabIndex. With simulate set, nothing
    /// is instantiated or counted, so PrefabObject stays null.
    /// </summary>
    private ChunkInstanceInfo LoadChunk( int prefabIdx, bool simulate = false )
    {
        {
            DeferredInitializationManager.Instance.Disabled = true;
        }

        ChunkInfo chunk = null;
        if( m_spawningLandmark )
        {
            chunk = m_desc.m_landmarkPrefabs[m_landmarkIndex].m_chunks[m_spawnedChunkCountLandmark];
        }
        else
        {
            chunk = m_desc.m_chunkPrefabs[prefabIdx];
        }

        // Returns null, after logging, when the path does not resolve to a GameObject.
        Object prefabObject = Resources.Load( chunk.m_prefabPath, typeof( GameObject ) );
        if( prefabObject == null )
        {
            Debug.LogError( "ERROR EnvironmentManager::LoadChunkPrefab Unable to load chunk prefab '" + chunk.m_prefabPath + "'" );
            return null;
        }

        ChunkInstanceInfo chunkInfo = new ChunkInstanceInfo();

        chunkInfo.PrefabIndex           = prefabIdx;
        chunkInfo.PrefabWidth           = chunk.m_prefabWidth;
        chunkInfo.PrefabExitDepth       = chunk.m_prefabExitDepth;
       
        if( simulate == false )
        {
            chunkInfo.PrefabObject      = Instantiate( prefabObject ) as GameObject;
            // Intensity is sampled before this spawn's possible increase below.
            chunkInfo.Intensity         = GameData.Instance.Options.IntensityDisplay ? EncounterManager.OverrideIntensity : EncounterManager.Intensity;
        
            ++m_spawnedChunkCount;

            // The landmark counters advance only in survival mode, where GetRandomChunkIndex reads
            // them.
            if( Game.Instance().SurvivalMode == true )
            {
                if( m_spawningLandmark == false )
                {
                    ++m_spawnedChunkCountSinceLandmark;
                }
                else
                {
                    ++m_spawnedChunkCountLandmark;
                }
            }

            // Example with frequency 3: the third, sixth and ninth spawned chunks each raise the
            // shared intensity by one.
            if( IntensificationFrequency > 0 && m_spawnedChunkCount % IntensificationFrequency == 0 )
            {
                EncounterManager.Intensity += 1;
            }
        }

        if( chunkInfo.PrefabObject != null )
        {
            // Kept inactive until AddChunkToStage places and activates it.
            chunkInfo.PrefabObject.SetActive( false );
        }

        {
            DeferredInitializationManager.Instance.Disabled = false;
        }
        return chunkInfo;

    }

    /// <summary>
    /// Async counterpart of LoadChunk that fills the Pending slot. The source ChunkInfo is chosen
    /// before the yield, from the landmark state when the coroutine starts, while the counters
    /// advance only after the load finishes. The instance is parented under the chunk root and left
    /// inactive until staged. A failed load leaves Pending empty.
    /// </summary>
    IEnumerator LoadChunkAsync( int prefabIdx )
    {

        ChunkInfo chunkPrefab = null;

        if( m_spawningLandmark )
        {
            chunkPrefab = m_desc.m_landmarkPrefabs[m_landmarkIndex].m_chunks[m_spawnedChunkCountLandmark];
        }
        else
        {
            chunkPrefab = m_desc.m_chunkPrefabs[prefabIdx];
        }

        ResourceRequest request = Resources.LoadAsync( chunkPrefab.m_prefabPath, typeof( GameObject ) );
        // Suspends the coroutine until Resources finishes the load.
        yield return request;

        if( request.asset == null )
        {
            Debug.LogError( "ERROR EnvironmentManager::LoadChunkPrefabAsync Unable to load chunk prefab '" + chunkPrefab.m_prefabPath + "'" );

            OnLoadChunkAsyncFailed();
            yield break;
        }

        ChunkInstanceInfo chunkInfo = new ChunkInstanceInfo();

        chunkInfo.PrefabIndex = prefabIdx;
        chunkInfo.PrefabWidth = chunkPrefab.m_prefabWidth;
        chunkInfo.PrefabExitDepth = chunkPrefab.m_prefabExitDepth;
        chunkInfo.PrefabObject = Instantiate( request.asset ) as GameObject;
        chunkInfo.Intensity = GameData.Instance.Options.IntensityDisplay ? EncounterManager.OverrideIntensity : EncounterManager.Intensity;

        ++m_spawnedChunkCount;

        if( Game.Instance().SurvivalMode == true )
        {
            if( m_spawningLandmark == false )
            {
                ++m_spawnedChunkCountSinceLandmark;
            }
            else
            {
                ++m_spawnedChunkCountLandmark;
            }
        }

        if( IntensificationFrequency > 0 && m_spawnedChunkCount % IntensificationFrequency == 0 )
        {
            EncounterManager.Intensity += 1;
        }

        chunkInfo.PrefabObject.SetActive( false );
        chunkInfo.PrefabObject.transform.parent = m_environmentObject.transform;

        OnLoadChunkAsyncComplete( chunkInfo );
    }

    /// <summary>
    /// Stores the finished load in Pending, overwriting any chunk already there after a warning.
    /// </summary>
    private void OnLoadChunkAsyncComplete( ChunkInstanceInfo chunk )
    {
        if( m_stagedChunks[(int)EChunkIndex.Pending] != null )
        {
            Debug.LogWarning( "WARNING EnvironemtnManager::OnLoadChunkAsyncComplete previous chunk still pending." );
        }

        m_stagedChunks[(int)EChunkIndex.Pending] = chunk;
    }

    private void OnLoadChunkAsyncFailed()
    {

    }

    /// <summary>
    /// Pushes a loaded chunk into the Forward slot and places it. The old Backward chunk is shifted
    /// out and torn down, and its prefab index is kept for repeat avoidance. The new chunk goes to
    /// m_nextChunkLocation, whose x becomes the player trigger point. Example: next location
    /// (40,0,5), width 20, exit depth -2 puts the chunk at (40,0,5), sets trigger x to 40 and moves
    /// the next location to (60,0,3). OnChunkStaged subscribers are notified last.
    /// </summary>
    private void AddChunkToStage( ChunkInstanceInfo chunk, bool simulate = false )
    {
        // Chunks without an instance, simulated ones included, are not staged.
        if( chunk == null || chunk.PrefabObject == null )
        {
            Debug.LogWarning( "Attempting to load (" + chunk + ") chunk resulted in failure" );
            return;
        }

        if( simulate == false )
        {
            // Placeholder entries have no PrefabObject, so the first shifts after Initialize
            // remove nothing.
            ChunkInstanceInfo remove = m_stagedChunks[0];
            m_lastBackwardsIndex = m_stagedChunks[0].PrefabIndex;
            m_stagedChunks[0] = m_stagedChunks[1];
            m_stagedChunks[1] = m_stagedChunks[2];
            m_stagedChunks[2] = chunk;

            if( remove != null && remove.PrefabObject != null )
            {
                RemoveChunkFromStage( remove );
            }
        }

        chunk.PrefabObject.transform.parent     = m_environmentObject.transform;
        chunk.PrefabObject.transform.position   = m_nextChunkLocation;
        chunk.PrefabObject.SetActive( true );

        // The y of the update location is left untouched; Update compares only x.
        m_nextUpdateLocation.x = m_nextChunkLocation.x;
        m_nextUpdateLocation.z = m_nextChunkLocation.z;

        m_nextChunkLocation.x += chunk.PrefabWidth;
        m_nextChunkLocation.z += chunk.PrefabExitDepth;

        // Single-use prefabs are recorded once staged so that GetRandomChunkIndex skips them
        // afterwards.
        if( m_desc.m_chunkPrefabs[chunk.PrefabIndex].m_singleUse == true )
        {
            m_singleUseChunks.Add( chunk.PrefabIndex );
        }

        if( simulate == false && OnChunkStaged != null )
        {
            OnChunkStaged( chunk.PrefabObject );
        }
    }

    /// <summary>
    /// Coroutine that stops updates and destroys the chunk in every slot immediately, Pending
    /// included, waiting for the end of a frame after each one.
    /// </summary>
    public IEnumerator Shutdown()
    {
        m_shutdown = true;

        foreach( ChunkInstanceInfo chunk in m_stagedChunks )
        {
            RemoveChunkFromStage( chunk, true );

            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Notifies OnChunkUnstaging first. Then it either lets an EnvironmentBaseChunk component run
    /// its own teardown through StartDestroy, or, when bImmedate is set or no such component
    /// exists, it deactivates, detaches and destroys the object and clears the reference.
    /// </summary>
    private void RemoveChunkFromStage( ChunkInstanceInfo chunk, bool bImmedate = false )
    {
        if( chunk == null || chunk.PrefabObject == null ) return;

        if( OnChunkUnstaging != null )
        {
            OnChunkUnstaging( chunk.PrefabObject );
        }

        if( bImmedate == false && chunk.PrefabObject.GetComponent<EnvironmentBaseChunk>() != null )
        {
            chunk.PrefabObject.GetComponent<EnvironmentBaseChunk>().StartDestroy();
        }
        else
        {
            chunk.PrefabObject.SetActive( false );
            chunk.PrefabObject.transform.parent = null;
            Destroy( chunk.PrefabObject );
            chunk.PrefabObject = null;
        }
    }

    /// <summary>
    /// Picks uniformly among available landmarks. A landmark is available when it has no
    /// EpisodeDesc, or when its unlock save value is non-zero and its level has no non-zero
    /// '&lt;levelName&gt;removeFromChunk' PlayerPrefs flag. Returns -1 when none qualify, which
    /// makes GetRandomChunkIndex stay on regular chunks.
    /// </summary>
    private int GetRandomLandmark()
    {
        float result = 0;

        List<int> numbersList = new List<int>();


        for( int i = 0; i < m_desc.m_landmarkPrefabs.Length; ++i )
        {
            if( m_desc.m_landmarkPrefabs[i].EpisodeDesc == null )
            {
                result = 1;
            }
            else
            {
                GameData.Instance.PlayerData.GetScriptSaveValue( m_desc.m_landmarkPrefabs[i].EpisodeDesc.UnlockPrefString, out result );
            }

            if( result != 0 )
            {
                if( m_desc.m_landmarkPrefabs[i].EpisodeDesc != null )
                {
                    Debug.Log( "Chunk Level name: " + m_desc.m_landmarkPrefabs[i].EpisodeDesc.levelName );
                    if( PlayerPrefs.GetInt( m_desc.m_landmarkPrefabs[i].EpisodeDesc.levelName + "removeFromChunk" ) == 0 )
                    {
                        numbersList.Add( i );
                    }
                }
                else
                {
                    numbersList.Add( i );
                }
            }
        }

        if( numbersList.Count == 0 )
        {
            return -1;
        }

        int index = Random.Range( 0, numbersList.Count );
        return numbersList[index];
    }
    /// <summary>
    /// Steps forward from the current landmark, wrapping to 0, to the first landmark with no
    /// EpisodeDesc or a non-zero unlock value, without any randomness. With three landmarks and
    /// m_landmarkIndex 2 it checks 0 first, then 1, 2, 0 and 1, and returns -1 after that.
    /// </summary>
    private int GetRandomLandmarkFlawed()
    {
        float result = 0;

        int index = m_landmarkIndex+1;
        if (index >= m_desc.m_landmarkPrefabs.Length)
        {
            index = 0;
        }


        if (m_desc.m_landmarkPrefabs[index].EpisodeDesc == null)
        {
            result = 1;
        }
        else
        {
            GameData.Instance.PlayerData.GetScriptSaveValue(m_desc.m_landmarkPrefabs[index].EpisodeDesc.UnlockPrefString, out result);
        }
        int ctr = 0;
        while (result == 0)
        {
            index++;
            if (index >= m_desc.m_landmarkPrefabs.Length)
            {
                index = 0;
            }


            if (m_desc.m_landmarkPrefabs[index].EpisodeDesc == null)
            {
                result = 1;
            }
            else
            {
                GameData.Instance.PlayerData.GetScriptSaveValue(m_desc.m_landmarkPrefabs[index].EpisodeDesc.UnlockPrefString, out result);
            }
            ctr++;
            if (ctr > m_desc.m_landmarkPrefabs.Length)
            {
                return -1;
            }
        }
        

        return index;
    }
    /// <summary>
    /// Returns the next index to load. In survival mode it may first start a landmark, and while
    /// one runs the result indexes that landmark's chunk list, not m_chunkPrefabs. When the
    /// landmark's chunks are used up, the landmark state resets and a regular chunk is chosen.
    /// Regular picks start at a random prefab and skip recently used ones.
    /// </summary>
    protected int GetRandomChunkIndex()
    {
        if( Game.Instance().SurvivalMode == true )
        {
            if( m_spawningLandmark == false )
            {
                if( m_spawnedChunkCountSinceLandmark >= ChunksBeforeLandmark || m_debugLandmarkIndex != -1 )
                {
                    m_spawningLandmark = true;

                    if( m_debugLandmarkIndex != -1 )
                    {
                        m_landmarkIndex = m_debugLandmarkIndex;
                    }
                    else
                    {
                        int landmark = GetRandomLandmark();
                        if( landmark == -1 )
                        {
                            // With no eligible landmark, picks stay regular; the since-landmark
                            // count is not reset, so the check repeats on the next pick.
                            m_spawningLandmark = false;
                        }
                        else
                        {
                            m_landmarkIndex = landmark;
                        }
                    }
                }
            }

            if( m_spawningLandmark == true )
            {
                // Example with a three-chunk landmark: successive calls return 0, 1 and 2 as each
                // load increments m_spawnedChunkCountLandmark, and the fourth call ends the
                // landmark.
                if( m_spawnedChunkCountLandmark < m_desc.m_landmarkPrefabs[m_landmarkIndex].m_chunks.Length )
                {
                    return m_spawnedChunkCountLandmark;
                }

                m_spawningLandmark              = false;
                m_spawnedChunkCountSinceLandmark = 0;
                m_spawnedChunkCountLandmark     = 0;
            }
        }

        // Random.Range excludes the upper bound, so the check below fires only when the prefab
        // list is empty.
        int randIdx = Random.Range( 0, m_desc.m_chunkPrefabs.Length );

        if( m_desc.m_chunkPrefabs.Length <= randIdx )
        {
            Debug.LogError( "ERROR EnvironmentManager::GetPrefabName randIdx exceeds bounds of ChunkList." );
            randIdx = 0;
        }

        int finalIdx = randIdx;
        bool first = true;
        // Starting at a random index, walks forward with wrap-around to the first prefab that is
        // not the last removed piece, the current or forward piece, or an already used single-use
        // piece. After one full lap with no match it keeps the random index.
        for( int i = randIdx; i < m_desc.m_chunkPrefabs.Length; )
        {
            if( first == false && i == randIdx )
            {
                break;
            }

            first = false;

            // Example with four prefabs, randIdx 3, Current 3 and Forward 0: index 3 is skipped,
            // the walk wraps to 0, skips it too, and returns 1.
            if( i == m_lastBackwardsIndex || i == m_stagedChunks[(int)EChunkIndex.Current].PrefabIndex || i == m_stagedChunks[(int)EChunkIndex.Forward].PrefabIndex || m_singleUseChunks.Contains( i ) )
            {
                if( i == m_desc.m_chunkPrefabs.Length - 1 )
                {
                    i = 0;
                }
                else
                {
                    ++i;
                }
            }
            else
            {
                finalIdx = i;
                break;
            }
        }

        return finalIdx;
    }

    /// <summary>
    /// Stages the preloaded Pending chunk, clears the slot and starts loading its successor.
    /// Outside survival mode the successor is the prefab after the forward one, clamped to the last
    /// prefab, so at the end of the list the last prefab is loaded again. Returns false when
    /// nothing is pending.
    /// </summary>
    protected bool UpdateStagedChunks()
    {
        if( m_stagedChunks[(int)EChunkIndex.Pending] == null )
        {
            Debug.LogError( "ERROR EnvironmentManager::UpdateStagedChunks No pending chunk ready for stage update." );
            return false;
        }

        AddChunkToStage( m_stagedChunks[(int)EChunkIndex.Pending] );
        // Cleared so that the next async completion fills it without a warning, and so that a load
        // still running is seen as nothing pending.
        m_stagedChunks[(int)EChunkIndex.Pending] = null;

        int loadChunkIdx = Game.Instance().SurvivalMode ? GetRandomChunkIndex() : m_stagedChunks[(int)EChunkIndex.Forward].PrefabIndex + 1;
        loadChunkIdx = Mathf.Min( loadChunkIdx, m_desc.m_chunkPrefabs.Length - 1 );

        //
        //  Currently LoadChunkAsync is called every-time a new chunk is added to the forward position.
        //
        StartCoroutine( LoadChunkAsync( loadChunkIdx ) );

        return true;
    }

    /// <summary>
    /// Runtime record for one loaded chunk: its source prefab index, its instance, its footprint
    /// and the intensity sampled when it loaded.
    /// </summary>
    public class ChunkInstanceInfo
    {
        public int      PrefabIndex     { get; set; }
        public GameObject PrefabObject    { get; set; }
        public int      PrefabWidth     { get; set; }
        public int      PrefabExitDepth { get; set; }
        public int      Intensity       { get; set; }
    };

    /// <summary>
    /// Invoked with the instance after a chunk is placed and activated.
    /// </summary>
    public System.Action<GameObject>    OnChunkStaged;
    /// <summary>
    /// Invoked with the instance before a chunk is torn down.
    /// </summary>
    public System.Action<GameObject>    OnChunkUnstaging;
}
