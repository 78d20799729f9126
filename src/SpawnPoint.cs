using System;
using UnityEngine;

// Base of the points that place an actor in the level. SpawnActor takes an actor of ActorDesc
// from the pool, puts it at this point, lets the subclass configure it (OnSpawn), gives a zombie
// its name tag when ActorName is set, raises OnSpawnEvent and returns the actor (null when none spawned).
public class SpawnPoint : MonoBehaviour
{
	public ActorDesc ActorDesc;

	public string ActorName { get; set; }

	public event Action OnSpawnEvent;

	public IActor SpawnActor()
	{
		if (ActorDesc == null)
		{
			Debug.LogWarning("SpawnPoint " + name + " has no ActorDesc.");
			return null;
		}

		IActor actor = ActorDesc.Instantiate();
		if (actor == null)
		{
			return null;
		}

		actor.GameObject.transform.position = transform.position;
		actor.GameObject.transform.rotation = transform.rotation;
		OnSpawn(actor);

		Controller_Enemy enemy = actor as Controller_Enemy;
		if (enemy != null && !string.IsNullOrEmpty(ActorName))
		{
			enemy.SetNamed(ActorName);
		}

		if (OnSpawnEvent != null)
		{
			OnSpawnEvent();
		}
		return actor;
	}

	protected virtual void OnSpawn(IActor actor)
	{
	}
}
