/*
 * Runs a scripted ambient vehicle. Start claims a Controller_NPC as an inactive driver, Drive sets
 * the animator's Drive flag, and animation callbacks either schedule self-destruction or spawn
 * VFXEvent particles at the socket.
 */
using UnityEngine;

public class Controller_Ambient : Destructible
{
	public Animator			m_animator;
	public GameObject		m_socket;	
	public DamageTrigger	m_damageTrigger;

	public Controller_NPC	m_driver;

	protected override void Start()
	{
		if(m_driver == null)
		{
			m_driver = GetComponentInChildren<Controller_NPC>();
		}

		if(m_driver)
		{
			m_driver.enabled 		= true;
			m_driver.m_active 		= false;
			m_driver.Driving 		= true;
		}
	}

	public void Drive()
	{
		m_animator.SetBool("Drive", true);
	}

	public void OnAnimComplete_Drive()
	{
		Destroy(gameObject, 10f);
	}

	public void OnAnimEvent_Crash()
	{
		// A crash disables the damage trigger's collider at once, then keeps the wreck for 60
		// seconds, against 10 seconds after a completed drive.
		m_damageTrigger.GetComponent<Collider>().enabled = false;
		Destroy(gameObject, 60f);
	}

	public void PlayVFX(GameObject data)
	{
		VFXEvent vfx = data.GetComponent<VFXEvent>();
		if(vfx != null && vfx.m_particle != null)
		{
			ParticleSystem ps = Instantiate(vfx.m_particle, m_socket.transform.position, m_socket.transform.rotation) as ParticleSystem;
			if(vfx.m_bAttach)
			{
				ps.transform.parent 	= m_socket.transform;
			}
		}
	}
}
