/*
 * On player entry, sends m_eventType to GameEventManager, with a new GameObject named from
 * m_eventText as its payload.
 */
using UnityEngine;

public class Trigger_GameEvent : Trigger_Base
{
	[SerializeField]
	private GameEventType m_eventType;
	
	[SerializeField]
	private string m_eventText;
	
	public override void PlayerEnter()
	{	
		GameObject eventObject = new GameObject();
		eventObject.name = m_eventText;
		SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(m_eventType, eventObject);
	}
}
