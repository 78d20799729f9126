/*
 * Streams environment content in and out by the main camera's x position relative to this object.
 * Awake gives each subchunk root an EnvironmentBaseChunk, which ShowSubchunk later calls. Start
 * batches static meshes one subchunk per frame and then sets the subchunk visibility window. Each
 * Update toggles subchunks, and include chunks, which are instantiated from Resources the first
 * time they are shown, before running the base Update.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnvironmentChunk : EnvironmentBaseChunk {
    [Range(1f, 50f)]
    public float ChunkSize = 5f;
    public bool Prebuilt;
    [System.NonSerialized]
    private Dictionary<int, Builder> BuilderDict;
    public class Builder {
        public List<GameObject> Normal = new List<GameObject>();
        public List<GameObject> Destructibles = new List<GameObject>();
        public List<GameObject> Statics = new List<GameObject>();
	}
	
	
	[System.NonSerialized]
	public string[] StandardLocations = new string[] {
		"Environment/Props",
		"Environment/VFX",
		"Environment/Foliage",
		"Environment/Streets",
		"Environment/Buildings",
		"Environment/Destructibles",
		"Environment/Fences"
	};


	[Header("Built Data")]
    public GameObject ChunkRoot;
	
	[System.Serializable]
	public class IncludeChunk {
		public bool HiDetailChunk; //turn off this chunk on low-memory devices. otherwise always show
		public bool DoNotLoadAsync;
		
		[System.NonSerialized]
		public GameObject Root;
		
		[System.NonSerialized]
		public bool Loading;
		
		[System.NonSerialized]
		public EnvironmentBaseChunk ChunkComp;
		
		public float ViewDistance = 10f;
		
		[ResourcePathString]
		public string ChunkPath = string.Empty;
	}
	public IncludeChunk[] IncludeChunks = new IncludeChunk[0];

    
    [System.Serializable]
    public class Subchunk {
        public int Key;
        public GameObject Root;
		
		[System.NonSerialized]
		public EnvironmentBaseChunk SubchunkComp;

        public GameObject[] Destructibles = new GameObject[0];
        public GameObject[] Normal = new GameObject[0];
        public GameObject[] Statics = new GameObject[0];
    }

    [Header("Run-time Settings")]
    public float ChunkViewSize = 15;

    public Subchunk[] Chunks = new Subchunk[0];

    /// <summary>
    /// Bounds on a subchunk's camera offset; they stay zero until Start has finished batching every
    /// subchunk.
    /// </summary>
    private float SubChunk_InDist, SubChunk_OutDist;

    public void Reset() {

    }
    protected void Awake() {
		// Each subchunk root gets its own component so it can be shown or hidden independently of
		// the others.
		for(int i = 0; i < Chunks.Length; i++) {
			Subchunk sc = Chunks[i];
			sc.SubchunkComp = sc.Root.AddComponent<EnvironmentBaseChunk>();
				
		}		
	}

    protected override IEnumerator Start() {
        yield return base.Start();

        for(int i = 0; i < Chunks.Length; i++) {
            Subchunk sc = Chunks[i];
            BuildStaticBatching(sc);

            //Yield so we don't spike over multiple frames.
            yield return new WaitForEndOfFrame();
        }

        // With ChunkSize 5 and ChunkViewSize 15, the window is -15 to 20; on non-low-memory
        // devices it doubles to -30 to 40.
        SubChunk_InDist = -ChunkViewSize;
        SubChunk_OutDist = ChunkViewSize + ChunkSize;
        
        if(!SingletonMonoBehaviour<GameData>.Instance.IsLowMemoryDevice()) {
            SubChunk_InDist *= 2f;
            SubChunk_OutDist *= 2f;
        }
    }
	
    protected override void Update() {
        for(int i = 0; i < Chunks.Length; i++) {
            Subchunk sc = Chunks[i];
            // Offset of the camera from this subchunk's start: the object at x 0, camera at x 10
            // and Key 3 give 10 - 0 - 15 = -5, which lies inside the window.
            float dist = Camera.main.transform.position.x - transform.position.x - sc.Key * ChunkSize;
            
            bool show = false;
            if(dist >= SubChunk_InDist && dist <= SubChunk_OutDist) {
                show = true;                
            }

            if(show) {
                ShowSubchunk(sc, true);
            } else {
                ShowSubchunk(sc, false);
            }
        }
        
        float camDist = Camera.main.transform.position.x - transform.position.x;
        foreach(IncludeChunk incChunk in IncludeChunks) {
			bool show = false;
			// High-detail chunks depend only on the device; other chunks always show on full
			// devices and are range-checked only on low-memory ones.
			if(incChunk.HiDetailChunk) {
				show = !SingletonMonoBehaviour<GameData>.Instance.IsLowMemoryDevice();				
			} else if(!SingletonMonoBehaviour<GameData>.Instance.IsLowMemoryDevice()) {
                show = true; //always show our main chunks on full devices
            } else {
                // With ViewDistance 10, the chunk shows while the camera offset is between -10 and
                // 50.
                show = camDist >= -incChunk.ViewDistance && camDist <= 40f + incChunk.ViewDistance ? true : false;
            }
			
			if(show) {
				ShowIncludeChunk(incChunk, true);
			} else {
				ShowIncludeChunk(incChunk, false);
			}
		}
      
        base.Update();
    }

    protected override void OnShowFinished() {
    }
    protected override void OnHideFinished() {
    }

    private void ShowSubchunk(Subchunk sc, bool show, bool force = false) {
        if(sc.Root == null) {
            return;
        }
        // Show is only called when the desired state differs from the root's active state, unless
        // forced.
        if(sc.Root.activeSelf != show || force == true) {
            sc.SubchunkComp.Show(show);
        }
    }	
	
	private void ShowIncludeChunk(IncludeChunk incChunk, bool show) {
		// Update runs every frame, so this guard stops a second load of a chunk while an async
		// load is still in progress.
		if(incChunk.Loading) return;
		if(show) {
			if(incChunk.Root == null) {
				LoadIncludeChunk(incChunk);
			} else {
				if(incChunk.ChunkComp != null)incChunk.ChunkComp.Show(true);
			}
		} else {
			// Hiding leaves the loaded root in place, so the next show reuses it instead of
			// loading again.
			if(incChunk.Root != null) {
				if(incChunk.ChunkComp != null)incChunk.ChunkComp.Show(false);
			}
			
		}
			
	}
	
	private void LoadIncludeChunk(IncludeChunk incChunk) {
		if(incChunk.DoNotLoadAsync) {
			LoadIncludeChunk_Sync(incChunk);
		} else {
			StartCoroutine(LoadIncludeChunk_Async(incChunk));
		}
	}
	
	private IEnumerator LoadIncludeChunk_Async(IncludeChunk incChunk) {
		incChunk.Loading = true;
		
		
		ResourceRequest rr = Resources.LoadAsync(incChunk.ChunkPath);
		yield return rr;
		// Waits one more frame end after the request completes before instantiating.
		yield return new WaitForEndOfFrame();
		
		incChunk.Root = Instantiate(rr.asset) as GameObject;
		incChunk.Root.transform.parent = transform;
		incChunk.Root.transform.localPosition = Vector3.zero;
		// The component may be missing from the asset, which is why ShowIncludeChunk checks it for
		// null.
		incChunk.ChunkComp = incChunk.Root.GetComponent<EnvironmentBaseChunk>();
		incChunk.Loading = false;
		
		//No StaticBatching!
	}

	private void LoadIncludeChunk_Sync(IncludeChunk incChunk) {
		incChunk.Loading = true;
		
		incChunk.Root = Instantiate(Resources.Load<GameObject>(incChunk.ChunkPath)) as GameObject;
		incChunk.Root.transform.parent = transform;
		incChunk.Root.transform.localPosition = Vector3.zero;
		incChunk.ChunkComp = incChunk.Root.GetComponent<EnvironmentBaseChunk>();
		incChunk.Loading = false;
		
		//No StaticBatching!
	}

	
    private void BuildStaticBatching(Subchunk sc) {
        // Skipped on low-memory devices and when there are no statics; the subchunk root is the
        // batching root.
        if(sc.Statics.Length > 0 && !SingletonMonoBehaviour<GameData>.Instance.IsLowMemoryDevice()) {
            StaticBatchingUtility.Combine(sc.Statics, sc.Root);
        }
    }

}
