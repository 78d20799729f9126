using UnityEngine;
using System;

using Random = UnityEngine.Random;

/// <summary>
/// This class controls the crow objects. Crows are a very simplistic form of runnability (or obstacle) on the track,
/// and can be destroyed if they are hit by an attack, at which point the crow tumbles to the ground with rigidbody gravity.
/// </summary>
public class Controller_Crow : FSM.MachineMonoBehaviour<Controller_Crow, CrowState>
{
	private const string INITIAL_STATE = "Idle";
	public string CurrentStateName     = string.Empty;

    /// <summary>
    /// Reference to the animator controller that has all the animations for the crow in it.
    /// </summary>
	[HideInInspector]
	public Animator m_animator         = null;
	
    /// <summary>
    /// Character controller component of the crow
    /// </summary>
	protected CharacterController m_controller = null;
	
	/// <summary>
	/// Reference to our player controller, so we can query the player state, move around, and animate with the player's position.
	/// </summary>
	[HideInInspector]
	public Controller_Runner m_player = null;
	
    /// <summary>
    /// Animation offsets and speed multipliers, so the crows have variation on the level, and time to hide from the player.
    /// </summary>
	public float m_wakeDelay = 0.0f;
	public float m_animationOffset = 0.0f;
	public float m_animationSpeed = 1.0f;

	/// <summary>
    /// Distance the crow awakens, goes into overdrive speed, and start the wake animation
    /// </summary>
	public float m_wakeDistance = -6.0f;

    /// <summary>
    /// Decoy radius and max enemies for the crow
    /// </summary>
	public float m_decoyRadius = 4.5f;
	public int m_decoyMaxEnemies = 1;

    /// <summary>
    /// Reference to the skinnd mesh renderer, which renders out our crow.
    /// </summary>
	public SkinnedMeshRenderer m_mesh = null;
    
    /// <summary>
    /// Current speed of this runnability on the track, speed value, and on / off animation value.
    /// </summary>
	[HideInInspector]
    public float m_currentSpeed = 1.0f;
	[HideInInspector]
	public bool m_active = true;
    
    /// <summary>
    /// Rigidbody of the crow, added at start if the prefab has none.
    /// </summary>
	private Rigidbody m_rigidbody = null;
    /// <summary>
    /// References to the environment culler, so we can find, reset, and track the crows and other runnability items.
    /// </summary>
	private ScrollingEnvironmentPrefab m_enviroPrefab = null;

    /// <summary>
    /// Clean out the state, and record inital values, so we can reset to the original state after reusing the crow from a pooled object.
    /// </summary>
	private Vector3 m_origPos = Vector3.zero;
	private Quaternion m_origRot = Quaternion.identity;
	
	/// <summary>
	/// Falling means hit (inactive) with gravity on.
	/// </summary>
	public bool Falling { get { return !m_active && m_rigidbody != null && m_rigidbody.useGravity; } }
	/// <summary>
	/// Inactive without gravity, which is not the hit path; this reads m_rigidbody without a null
	/// check.
	/// </summary>
	public bool IsDecoy { get { return !m_rigidbody.useGravity && !m_active; } }
	
    /// <summary>
    /// Reference the animator, set the speed, randomize the animation, reference the player and environment references, subscribe to the reset event,
    /// setup the rigidbody if it's missing, and initialize the starting state.
	/// </summary>
	protected override void Start()
	{
		base.Start();
		m_animator = GetComponent<Animator>();
		m_animator.speed = m_animationSpeed;
		// Advancing the animator by the offset puts each crow at a different point in its loop.
		m_animator.Update( m_animationOffset ); // randomize animation
		m_controller = GetComponent<CharacterController>();
		m_player = Game.Instance().Player;
		
		m_origPos = transform.localPosition;
		m_origRot = transform.localRotation;
		
		m_enviroPrefab = GetComponentInParent<ScrollingEnvironmentPrefab>();
		if( m_enviroPrefab != null )
		{
			m_enviroPrefab.ResetEvent += Reset;
		}
		
		m_rigidbody = gameObject.GetComponent<Rigidbody>();
		if(m_rigidbody == null)
		{
			m_rigidbody = gameObject.AddComponent<Rigidbody>();
		}
		
		// The crow hangs in place until OnDestructible turns on gravity.
		m_rigidbody.useGravity = false;
		m_rigidbody.isKinematic = true;
		
		NextState = new CrowState_Idle();
	}
	
    /// <summary>
    /// Called when our crow has collided with and been damaged, set active flags, and animation flags, and move it into the dead state,
    /// which uses the rigidbody to freefall to the ground, as if they were a bird with a wing broken off.
    /// </summary>
	public void OnDestructible()
	{
		m_active = false;
		// Gravity plus a non-kinematic body makes physics drop the crow.
		GetComponent<Rigidbody>().useGravity = true;
		GetComponent<Rigidbody>().isKinematic = false;
		NextState = new CrowState_Dead();
	}
	
    /// <summary>
    /// Called when the flight animation is finished, disable the object.
    /// </summary>
	public void OnAnimEvent_FlightComplete()
	{
		gameObject.SetActive(false);
	}
	
	private void OnDisable()
	{
		if( m_enviroPrefab != null )
		{
			m_enviroPrefab.ResetEvent -= Reset;
			m_enviroPrefab.ResetEvent += Reset;
		}
	}

	private void OnDestroy()
	{
		if( m_enviroPrefab != null )
		{
			m_enviroPrefab.ResetEvent -= Reset;
		}
	}

	
    /// <summary>
    /// Resets the state of the object to it's default state for the state machine, and inital animation values taken
	/// from the scene prior to interacting with the level.
    /// </summary>
    private void Reset()
    {
		// Only a disabled crow is restored; an active one keeps its state.
		if( this != null && gameObject != null && !gameObject.activeSelf )
		{
			gameObject.SetActive( true );
			NextState = new CrowState_Idle();
			m_active = true;
			
			if( GetComponent<Rigidbody>() != null )
			{
				// Restores the hovering setup from Start so the crow does not drop again.
				GetComponent<Rigidbody>().useGravity = false;
				GetComponent<Rigidbody>().isKinematic = true;
			}
				
			if( m_animator )
			{
				m_animator.enabled = true;
				m_animator.SetBool("Takeoff 01", false);
				m_animator.SetBool ("Death", false);
				// Animator bools are cleared before Play so Idle does not transition straight out.
				m_animator.Play(INITIAL_STATE);
			}
		
			if( transform )
			{
				transform.localPosition = m_origPos;
				transform.localRotation = m_origRot;
			}
		}
	}
	
    /// <summary>
    /// OnDrawGizmosSelected function to visualize the decoy radius of the gameobject.
    /// </summary>
	private void OnDrawGizmosSelected()
	{
		Gizmos.DrawWireSphere(transform.position, m_decoyRadius);
	}
}
