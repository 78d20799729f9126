/*
 * Timed status effect. On Start it broadcasts a catch event to its GameObject and children, then
 * counts down m_timeBeforeEffect seconds in Update. When the countdown ends it broadcasts an end
 * event, destroys itself and sends the UsedAdrenalineEND game event.
 */
using UnityEngine;

public class StatusEffect_Adrenaline : MonoBehaviour
{
    float m_countdown;
    public float m_timeBeforeEffect = 10;

    private void Awake()
    {
    }

    void Start()
    {
        m_countdown = m_timeBeforeEffect;
        BroadcastMessage("OnEvent_CatchAdrenaline", SendMessageOptions.DontRequireReceiver);

        Debug.LogError("TEST Start andrenaline!!!");
    }

    private void OnDisable()
    {
        GameObject.Destroy(this);
    }

    void Update()
    {
        // Once the countdown reaches zero this branch is skipped, so the end events are sent only
        // once.
        if (m_countdown > 0)
        {
            m_countdown -= Time.deltaTime;

            if (m_countdown <= 0)
            {
                BroadcastMessage("OnEvent_EndAdrenaline", SendMessageOptions.DontRequireReceiver);
                // Unity defers destroying the component to the end of the frame, so the lines
                // below still run.
                OnDisable();

				Debug.LogError("TEST Disable andrenaline!!!");
				SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.UsedAdrenalineEND, null);
            }
        }
    }
}
