/*
 * Runs a scripted car that attaches headlight particles to its socket at Start and crashes only
 * after being hit. ActivateDestruction just arms a flag, and a later Crash(n) call plays the
 * matching crash animation. Driver setup, VFX spawning and delayed destruction match the ambient
 * controller.
 */
using UnityEngine;

public class Controller_Car : Destructible
{
	public Animator			m_animator;

	public Controller_NPC	m_driver;

	public GameObject		m_socket;

	public ParticleSystem	m_headlights;

	public DamageTrigger	m_damageTrigger;

	private bool 			m_shouldCrash;

	protected override void Start()
	{
		{
			// The -90 degree X offset tilts the headlight emitter relative to the socket, and
			// parenting keeps it moving with the car.
			ParticleSystem ps = Instantiate(m_headlights, m_socket.transform.position, Quaternion.Euler(m_socket.transform.rotation.eulerAngles + new Vector3(-90,0,0))) as ParticleSystem;
			ps.transform.parent 	= m_socket.transform;
		}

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

	public void Crash(int crashIndex)
	{
		// Unarmed, this does nothing. After a hit, Crash(2) sets the animator bool "Crash 2".
		if(m_shouldCrash)
			m_animator.SetBool("Crash " + crashIndex, true);
	}

	public void OnAnimComplete_Drive()
	{
		Destroy(gameObject, 10f);
	}

	public void OnAnimEvent_Crash()
	{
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

	public override void ActivateDestruction(RaycastHit HitInfo)
	{
		// The hit info is ignored and base is not called, so a hit only arms the crash.
		m_shouldCrash = true;
	}
}
