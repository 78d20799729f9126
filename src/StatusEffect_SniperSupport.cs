/*
 * Runs for m_timeBeforeEffect seconds after Start and fires at most one shot each time the
 * countdown crosses a whole second. Each shot hits the first Controller_Enemy found within 2.5
 * units of the Player-tagged object with a forced 100-point rifle headshot credited to the player.
 * When the countdown reaches zero it sends SniperSupportEND and destroys itself.
 */
using UnityEngine;

public class StatusEffect_SniperSupport : MonoBehaviour
{
	private AudioSource shotAudio;
	private AudioClip shotClip;
	
	void Awake()
    {
		shotAudio = gameObject.AddComponent<AudioSource>();
		shotClip = (AudioClip)Resources.Load("Audio/Accessory/SniperSupport");
	}
	
	void Start()
	{
        m_countdown = m_timeBeforeEffect;
		BroadcastMessage("OnEvent_SniperSupport", SendMessageOptions.DontRequireReceiver);
	}
	
	void OnDisable()
	{
        Destroy(this);
	}

    public float m_timeBeforeEffect = 20.0f;
    private float m_countdown;
    /// <summary>
    /// Holds the integer part of the countdown at the last shot. It starts at 0, so with a 20
    /// second countdown the first frame already fires, because 19.98 truncates to 19.
    /// </summary>
    private int m_lastTimeShot;

    private void Update()
    {
        if (m_countdown > 0.0f)
        {
            m_countdown -= Time.deltaTime;
            if (m_countdown <= 0.0f)
            {
                SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.SniperSupportEND, null);
                OnDisable();
            }
            // Fires whenever the truncated value changes, for example going from 18.01 to 17.99
            // gives 17, so roughly once per second; the break below limits each shot to one enemy.
            if (m_lastTimeShot != (int)m_countdown)
            {
                m_lastTimeShot = (int)m_countdown;
                Vector3 playerPos = GameObject.FindGameObjectWithTag("Player").transform.position;
                Collider[] colliders = Physics.OverlapSphere(playerPos, 2.5f);

                for (int i = 0; i < colliders.Length; ++i)
                {
                    if (colliders[i].gameObject.GetComponent<Controller_Enemy>() != null)
                    {
                        if (shotClip != null)
                        {
                            shotAudio.PlayOneShot(shotClip, 0.4f);
                        }
                        DamageInfo damageInfo = new DamageInfo();
                        damageInfo.Attacker = Game.Instance().Player;
                        damageInfo.AttackerType = DamageTarget.Player;
                        damageInfo.VictimType = DamageTarget.Zombie;
                        damageInfo.DamageType = EEnemyDamageType.Headshot;
                        damageInfo.DamageAmount = 100;
                        damageInfo.WeaponType = EWeaponType.Rifle;
                        damageInfo.ForceHeadshot = true;

                        colliders[i].gameObject.GetComponent<Controller_Enemy>().TakeDamage(ref damageInfo);
                        break;
                    }
                }

            }
        }
    }
}
