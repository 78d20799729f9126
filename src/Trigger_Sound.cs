using UnityEngine;


//Trigger that plays a sound, can be more that an SFX ( level event ), will NOT play if sound is disabled.
public class Trigger_Sound : Trigger_Base {

    public AudioClip m_audioClip;
    public AudioSource m_audioSource;
    public float m_delay = 0;
    public float m_duration = 0;

    float m_activeTime = 0;
    bool m_active = false;
    bool m_started = false;

    public string m_tagMask;

    //Length in seconds for looping audio.
    public float m_loopUntil;

    //If it is a player trigger, false - it is a general box collider.
    public bool m_playerTrigger;

    void Update()
    {
        if (m_active)
        {
            // Starts once, after m_delay. With no clip or source, m_started stays false and this
            // is checked again every frame.
            if (!m_started && Time.time - m_activeTime > m_delay)
            {
                if (m_audioClip != null && m_audioSource != null)
                {
                    m_started = true;
                    if (m_loopUntil > 0) //Set up looping audio.
                    {
                        // Looping overwrites m_duration, so the stop time becomes delay +
                        // m_loopUntil.
                        m_duration = m_loopUntil;
                        m_audioSource.loop = true;
                        m_audioSource.clip = m_audioClip;
                        
                        if (AudioManager.GetPrefSoundEnabled())
                            m_audioSource.Play();
                    }
                    else //Single play.
                    {
                        if (AudioManager.GetPrefSoundEnabled())
                            m_audioSource.PlayOneShot(m_audioClip);
                    }
                }
            }

            //Cleanup time passed
            if (Time.time - (m_activeTime + m_delay) > m_duration)
            {
                m_active = false;
                if (m_audioSource != null)
                {
                    m_audioSource.Stop();
                }
            }
        }
    }

	public override void PlayerEnter()
	{
        base.PlayerEnter();

        if (m_playerTrigger)
        {
            m_activeTime = Time.time;
            m_active = true;
        }    
	}

    public override void OtherEnter(Collider Other)
	{
        // An empty mask accepts any tag. m_tagMask must not be null.
        if (m_tagMask.Length > 0)
        {
            if (m_tagMask != Other.tag)
                return;
        }

        m_activeTime = Time.time;
        m_active = true;
	}
}
