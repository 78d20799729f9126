/*
 * Starts a legacy Animation at most once, guarded by m_active. With no clip name, it activates the
 * animation object, hides the optional idle object and plays the default clip. With a name, it
 * sets that clip's speed and plays it, either at once or after m_delay seconds.
 */
using UnityEngine;
using System.Collections;

public class Trigger_PlayLegacyAnimation : Trigger_Base 
{
    public Animation m_animation = null;
    public GameObject m_idleObject = null;
    
    public string m_animName = string.Empty;
    public float m_animSpeed = 1.0f;

    public float m_delay = 0;
    bool m_active = false;

    public override void PlayerEnter()
    {
        if (!m_active)
        {
            m_active = true;

            // An empty name selects the default-clip path, which ignores both m_delay and
            // m_animSpeed.
            if (m_animName == string.Empty)
            {
                m_animation.gameObject.SetActive(true);

                if (m_idleObject != null)
                {
                    m_idleObject.SetActive(false);
                }

                m_animation.Play();
                Destroy(this);
            }
            else
            {
                if (m_delay <= 0)
                {
                    m_animation[m_animName].speed = m_animSpeed;
                    m_animation.Play(m_animName);
                    Destroy(this);
                }
                else
                {
                    StartCoroutine(PlayOnDelay());
                }
            }
        }
    }

    private IEnumerator PlayOnDelay()
    {
        // m_active stays set during this wait, so entering again cannot start a second coroutine.
        yield return new WaitForSeconds(m_delay);

        m_animation[m_animName].speed = m_animSpeed;
        m_animation.Play(m_animName);
        Destroy(this);
    }
}
