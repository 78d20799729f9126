/*
 * Read-only pair of an event type and untyped payload, broadcast by GameEventManager.
 */
using UnityEngine;

public class GameEvent
{
	public GameEvent(GameEventType eventType, object data)
	{
		EventType = eventType;
		Data = data;
	}

	public GameEventType EventType { get; private set; }
	public object Data { get; private set; }
}
