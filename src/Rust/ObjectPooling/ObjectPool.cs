/*
 * Pools scene objects by their Resources path so that spawning can reuse inactive instances
 * instead of instantiating. Start preloads the counts in m_objectsToLoad. Spawn takes an object
 * from the set for that path or creates one through CreateNewGameObject, which caches the prefab
 * and stamps the path on the object in a ResourcePathBehaviour. Recycle reads that stamp to file
 * the object back, parented under the pool and deactivated. Below MIN_SYS_MEMORY nothing is
 * preloaded, cached or kept, so spawns always instantiate and recycled objects are destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Rust.ObjectPooling
{
	public class ObjectPool : SingletonMonoBehaviour<ObjectPool>
	{
		/// <summary>
		/// Compared with SystemInfo.systemMemorySize, which is in megabytes.
		/// </summary>
		public const int MIN_SYS_MEMORY = 768;

		public ResourceList m_objectsToLoad;

		/// <summary>
		/// Prefabs cached by Resources path and filled by CreateNewGameObject.
		/// </summary>
		Dictionary<string, GameObject> m_prefabs = new Dictionary<string, GameObject>();
		/// <summary>
		/// Idle, inactive instances grouped by the path stamped on them.
		/// </summary>
		Dictionary<string, HashSet<GameObject>> m_pool = new Dictionary<string, HashSet<GameObject>>();

		//-------------------------------------------------------------------------------------------------
		public bool ObjectsAreLoaded { get; private set; }

		//-------------------------------------------------------------------------------------------------
		protected override bool IsPersistent()
		{
			return false;
		}

		//-------------------------------------------------------------------------------------------------
		void Start()
		{
			LoadObjects();
		}

		//-------------------------------------------------------------------------------------------------
		public void LoadObjects()
		{
			// low memory devices don't preload anything
			if(SystemInfo.systemMemorySize < MIN_SYS_MEMORY || SingletonMonoBehaviour<GameData>.Instance.IsLowMemoryDevice())
			{
				return;
			}

			// Repeated calls do nothing until UnloadObjects clears this flag.
			if(ObjectsAreLoaded)
			{
				return;
			}

			if(m_objectsToLoad != null && m_objectsToLoad.Resources != null)
			{
				foreach(ResourceCount resource in m_objectsToLoad.Resources.List)
				{
					if(resource == null)
					{
						continue;
					}

					// Creates m_count instances per entry and recycles each at once so they start
					// pooled; a failed creation stops that entry and moves on to the next.
					for(int i = 0; i < resource.m_count; ++i)
					{
						GameObject obj = CreateNewGameObject(resource.m_path, transform.position, transform.rotation);
						if(obj == null)
						{
							Debug.LogWarning("Object pool failed to create " + resource.m_path + " object.");
							break;
						}

						SingletonMonoBehaviour<ObjectPool>.Instance.Recycle(obj);
					}
				}
			}

			// Set even when no list is assigned.
			ObjectsAreLoaded = true;
		}

		//-------------------------------------------------------------------------------------------------
		public void UnloadObjects()
		{
			// Destroys every pooled object and clears both dictionaries; instances out in the
			// scene keep their stamped path, so recycling them later builds fresh pools.
			foreach(HashSet<GameObject> pooledObjects in m_pool.Values)
			{
				foreach(GameObject pooledObject in pooledObjects)
				{
					Destroy(pooledObject);
				}
			}

			m_pool.Clear();
			m_prefabs.Clear();

			// With the cache cleared, Unity can unload prefab assets nothing else references.
			Resources.UnloadUnusedAssets();

			ObjectsAreLoaded = false;
		}

		//-------------------------------------------------------------------------------------------------
		public GameObject Spawn(string prefabPath, Vector3 pos, Quaternion rot)
		{
			// A null or empty path yields null rather than an object.
			if(string.IsNullOrEmpty(prefabPath))
			{
				return null;
			}

			GameObject obj = null;

			HashSet<GameObject> pooledObjects;
			if(m_pool.TryGetValue(prefabPath, out pooledObjects) && pooledObjects != null)
			{
				// Drops a null entry first so the enumerator can't hand out a null reference.
				pooledObjects.Remove(null);

				HashSet<GameObject>.Enumerator enumerator = pooledObjects.GetEnumerator();
				// Takes whichever element the set yields first; a HashSet has no order.
				if(enumerator.MoveNext())
				{
					obj = enumerator.Current;
					pooledObjects.Remove(obj);

					// An object destroyed while pooled counts as null under Unity's equality, so
					// it is discarded here and a new one is created below.
					if(obj != null)
					{
						obj.transform.parent = null;
						obj.transform.position = pos;
						obj.transform.rotation = rot;
						obj.SetActive(true);
						// Components can reset themselves in OnSpawnFromPool; no receiver is
						// required.
						obj.BroadcastMessage("OnSpawnFromPool", SendMessageOptions.DontRequireReceiver);
					}
				}
			}

			// nothing pooled, make a new one
			if(obj == null)
			{
				obj = CreateNewGameObject(prefabPath, pos, rot);
			}

			return obj;
		}

		//-------------------------------------------------------------------------------------------------
		GameObject CreateNewGameObject(string prefabPath, Vector3 pos, Quaternion rot)
		{
			GameObject prefab = null;
			GameObject obj = null;

			if(!string.IsNullOrEmpty(prefabPath))
			{
				// Below the threshold each call loads again without caching.
				if(SystemInfo.systemMemorySize < MIN_SYS_MEMORY)
				{
					prefab = Resources.Load<GameObject>(prefabPath);
				}
				else if(!m_prefabs.TryGetValue(prefabPath, out prefab))
				{
					prefab = Resources.Load<GameObject>(prefabPath);
					// A failed load is cached as null too, so later calls for that path find the
					// entry and don't load again.
					m_prefabs[prefabPath] = prefab;
				}
			}

			if(prefab != null)
			{
				obj = Instantiate(prefab, pos, rot) as GameObject;
			}

			if(obj != null)
			{
				ResourcePathBehaviour resourcePath = obj.GetComponent<ResourcePathBehaviour>();
				if(resourcePath == null)
				{
					// The stamped path lets Recycle file the object under its pool; a prefab that
					// already carries the component has its path overwritten.
					resourcePath = obj.AddComponent<ResourcePathBehaviour>();
				}
				resourcePath.m_path = prefabPath;
			}

			return obj;
		}

		//-------------------------------------------------------------------------------------------------
		public void Recycle(GameObject recycledObject)
		{
			if(SystemInfo.systemMemorySize < MIN_SYS_MEMORY)
			{
				// On low-memory systems recycling just destroys the object.
				Destroy(recycledObject);
				return;
			}

			if(recycledObject == null)
			{
				return;
			}

			ResourcePathBehaviour resourcePath = recycledObject.GetComponent<ResourcePathBehaviour>();
			if(resourcePath == null)
			{
				Debug.LogWarning("Object " + recycledObject.name + " does not have a resource path component and cannot be recycled. It will be destroyed instead.");
				Destroy(recycledObject);
				return;
			}

			// Sent while the object is still active, before it is pooled and deactivated.
			recycledObject.BroadcastMessage("OnRecycle", SendMessageOptions.DontRequireReceiver);

			string path = resourcePath.m_path;
			if(!m_pool.ContainsKey(path) || m_pool[path] == null)
			{
				// Creates the set the first time a path is recycled.
				m_pool[path] = new HashSet<GameObject>();
			}
			m_pool[path].Add(recycledObject);

			// UI objects keep their local layout values, while other objects keep their world pose
			// when moved under the pool.
			bool worldPositionStays = !(recycledObject.transform is RectTransform);
			recycledObject.transform.SetParent(transform, worldPositionStays);
			recycledObject.SetActive(false);
		}

		//-------------------------------------------------------------------------------------------------
		protected override void OnDestroy()
		{
			// Destroys the pooled instances and then this object as part of the singleton
			// teardown.
			foreach(HashSet<GameObject> pooledObjects in m_pool.Values)
			{
				foreach(GameObject pooledObject in pooledObjects)
				{
					Destroy(pooledObject);
				}
			}

			m_prefabs.Clear();
			m_pool.Clear();

			base.OnDestroy();

			Destroy(gameObject);
		}

		//-------------------------------------------------------------------------------------------------
		public GameObject GetPrefab(string resourcePath)
		{
			GameObject prefab = null;

			if(!string.IsNullOrEmpty(resourcePath))
			{
				// The cache is skipped on low-memory systems, and a miss or cached null falls back
				// to Resources.Load without storing the result.
				if(SystemInfo.systemMemorySize >= MIN_SYS_MEMORY)
				{
					m_prefabs.TryGetValue(resourcePath, out prefab);
				}

				if(prefab == null)
				{
					prefab = Resources.Load<GameObject>(resourcePath);
				}
			}

			return prefab;
		}

		//-------------------------------------------------------------------------------------------------
		public GameObject GetPrefab(ResourcePath resourcePathComponent)
		{
			if(resourcePathComponent != null)
			{
				return GetPrefab(resourcePathComponent.m_path);
			}

			return null;
		}

		//-------------------------------------------------------------------------------------------------
		public GameObject GetPrefab(GameObject pooledObject)
		{
			if(pooledObject != null)
			{
				ResourcePathBehaviour resourcePath = pooledObject.GetComponent<ResourcePathBehaviour>();
				// An object without a stamped path gives null.
				return resourcePath != null ? GetPrefab(resourcePath.m_path) : null;
			}

			return null;
		}
	}
}
