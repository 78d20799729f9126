/*
 * Timed infected-blood effect, 15 seconds by default. It broadcasts catch and end events around
 * the countdown and destroys itself when the countdown ends. It also sends a warning game event
 * once, when 5 seconds or fewer remain.
 */
using UnityEngine;

public class StatusEffect_InfectedBlood : MonoBehaviour
{
	float m_countdown;
	bool m_warningAlreadySent;
	
	public float m_timeBeforeEffect = 15;

	private void Awake()
	{
	}
	
	void Start()
	{
		m_countdown = m_timeBeforeEffect;
		BroadcastMessage("OnEvent_CatchInfectedBlood", SendMessageOptions.DontRequireReceiver);
	}

	private void OnDisable()
	{
		GameObject.Destroy(this);
	}

	void Update()
	{
		if (m_countdown > 0)
		{
			m_countdown -= Time.deltaTime;
			
			if (m_countdown <= 0)
			{
				BroadcastMessage("OnEvent_EndInfectedBlood", SendMessageOptions.DontRequireReceiver);
				OnDisable();

				SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.InfectedBloodEND, null);
			}
			else if (m_countdown <= 5 && !m_warningAlreadySent)
			{
				// With the default of 15, this fires on the first frame at or below 5 seconds,
				// about 10 seconds in. The flag keeps it from firing again.
				SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.InfectedBloodWarning, null);
				m_warningAlreadySent = true;
			}
		}
	}
}
