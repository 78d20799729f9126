using UnityEngine;

using Rust.ObjectPooling;

/// <summary>
/// Description of an Actor that has a behavior on the track (mob, cow, and crows).  This contains our semantics for creating a object at runtime,
/// with a specified game object prefab path, and any fallback prefab path, used on low memory devices.
/// </summary>
[CreateAssetMenu(menuName = "Desc/Actor/Actor")]
public class ActorDesc : Desc
{
    /// <summary>
    /// Object path for the prefab
    /// </summary>
	[ResourcePathString]
	public string m_prefabPath;

    /// <summary>
    /// Fallback object path, used instead of the prefab on low memory devices.
    /// </summary>
	[ResourcePathString]
    public string m_fallbackprefabPath;

    /// <summary>
    /// How much endurance the mob casts out when doing it's grab, and then bite animation
    /// </summary>
	public int m_drainEndurance         = 0;
	public int m_biteEndurance          = 0;

    /// <summary>
    /// Number of hits before the mob goes down
    /// </summary>
	public int m_hitpoints              = 3; 
	
    /// <summary>
    /// How far the mob is from impacting you, for grabbing, taking down, and waking up.
    /// </summary>
	public float m_grabDistance         = 1.00f;
	public float m_takedownDistance     = 1.00f;
	public float m_wakeDistance         = -6.00f;

	/// <summary>
	/// Spawns the actor, choosing a low memory fallback prefab in low memory mode
	/// </summary>
	public IActor Instantiate()
	{
	    // Starts from the main prefab and only changes on low-memory devices.
	    string prefabPath               = m_prefabPath;
        // variation for low performance devices
		if( GameData.Instance.IsLowMemoryDevice() == true ) // only use lod mobsters
		{		
			// An explicit fallback path takes precedence over the name-based variant swaps.
			if(!string.IsNullOrEmpty(m_fallbackprefabPath))
			{
				prefabPath = m_fallbackprefabPath;
			}
			else if( prefabPath.Contains( "Female" ) )
			{
				// Checked before "Male" because "Female" also contains "Male".
				prefabPath = prefabPath.Replace( "_Female_B", "_Female_A" );
				prefabPath = prefabPath.Replace( "_Female_C", "_Female_A" );
				prefabPath = prefabPath.Replace( "_Female_D", "_Female_A" );
			}         
			else if( prefabPath.Contains( "Male" ) )
			{
				// C falls to A and D falls to B; A and B stay as they are.
				prefabPath = prefabPath.Replace( "_Male_C", "_Male_A" );
				prefabPath = prefabPath.Replace( "_Male_D", "_Male_B" );
			}
		}

		GameObject instance = ObjectPool.Instance.Spawn(prefabPath, Vector3.zero, Quaternion.identity);
	    if (instance != null)
		{
			// A spawn without an IActor falls through to the error and returns null.
			IActor actor = instance.GetComponent(typeof( IActor )) as IActor;
			if (actor != null)
			{
				actor.Initialize(this);

				return actor;
			}
		}

		// The message shows m_prefabPath even when a fallback path was the one that failed.
		Debug.LogError( "ERROR in Desc [" + name + "]: Couldn't find Prefab '" + m_prefabPath + "'" );
		return null;
	}
}
