using System.Reflection;
using UnityEngine;

/// <summary>
/// One live instance of T, reached through Instance. RequestInstance makes it when none exists: from
/// the Resources prefab that T names with a static GetSingletonPrefab(), else on a new GameObject.
/// </summary>
public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T>
{
	public static T Instance { get; private set; }

	public static void RequestInstance()
	{
		if (Instance != null)
		{
			return;
		}

		GameObject prefab = null;
		MethodInfo getPrefab = typeof(T).GetMethod("GetSingletonPrefab", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.FlattenHierarchy, null, System.Type.EmptyTypes, null);
		if (getPrefab != null)
		{
			string path = getPrefab.Invoke(null, null) as string;
			if (!string.IsNullOrEmpty(path))
			{
				prefab = Resources.Load<GameObject>(path);
			}
			if (prefab == null)
			{
				Debug.LogWarning("Singleton prefab not found for " + typeof(T).Name + ": " + path);
			}
		}

		// Awake of the new T sets Instance.
		if (prefab != null)
		{
			Instantiate(prefab);
		}
		else
		{
			new GameObject(typeof(T).Name).AddComponent<T>();
		}
	}

	protected virtual void Awake()
	{
		if (Instance != null && Instance != this)
		{
			Debug.LogWarning("A second " + typeof(T).Name + " was destroyed.");
			Destroy(gameObject);
			return;
		}

		Instance = (T)this;
		if (IsPersistent())
		{
			DontDestroyOnLoad(gameObject);
		}
	}

	protected virtual void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	protected virtual bool IsPersistent()
	{
		return false;
	}
}
