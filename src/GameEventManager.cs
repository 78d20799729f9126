/*
 * Persistent singleton that wraps a type and optional payload in a GameEvent and hands it
 * synchronously to every BroadcastGameEvent subscriber, doing nothing when none are subscribed.
 */
using UnityEngine;
using System;

public class GameEventManager : SingletonMonoBehaviour<GameEventManager> 
{
	public event Action<GameEvent> BroadcastGameEvent;

	protected override void Awake()
	{
		base.Awake();

		UnityEngine.Object.DontDestroyOnLoad(gameObject);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		Destroy(gameObject);
	}

	public void SendGameEvent(GameEventType eventType, object data = null)
	{
		GameEvent gameEvent = new GameEvent(eventType, data);

		if (BroadcastGameEvent != null)
		{
			BroadcastGameEvent(gameEvent);
		}
	}
}
