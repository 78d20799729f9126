/*
 * Counts down m_timeBeforeEffect seconds after broadcasting OnEvent_CatchSurvivorRage. It sends
 * SurvivorRageWarning once when 5 seconds or less remain, then at zero broadcasts
 * OnEvent_EndSurvivorRage, removes itself and sends SurvivorRageEND.
 */
using UnityEngine;

public class StatusEffect_SurvivorRage : MonoBehaviour
{	
	void Awake()
    {
    }
	
	void Start()
	{
        m_countdown = m_timeBeforeEffect;
		BroadcastMessage("OnEvent_CatchSurvivorRage", SendMessageOptions.DontRequireReceiver);
	}
	
	void OnDisable()
	{
        Destroy(this);
	}

    public float m_timeBeforeEffect = 15.0f;
    private float m_countdown;
    private bool m_warningAlreadySent;

    private void Update()
    {
        if (m_countdown > 0.0f)
        {
            m_countdown -= Time.deltaTime;
            if (m_countdown <= 0.0f)
            {
                BroadcastMessage("OnEvent_EndSurvivorRage", SendMessageOptions.DontRequireReceiver);
                OnDisable();
                // This line still runs after the Destroy in OnDisable, because Unity waits until
                // the end of the frame to destroy the component.
                SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.SurvivorRageEND, null);
            }
            else if (m_countdown <= 5.0f && m_warningAlreadySent == false)
            {
                SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.SurvivorRageWarning, null);
                m_warningAlreadySent = true;
            }
        }
    }
}
