using UnityEngine;
using System;

using Random = UnityEngine.Random;

/// <summary>
/// This class controls the cow gameobject prefabs.  Cows are a very simplistic form of runnability (or obstacle) on the track.
/// When a stampede is triggered, nearby cows start their Run animation and enable their damage trigger.  
/// They also do a turn around action when triggered, playing a turn animation at most once every few seconds.
/// </summary>
public class Controller_Cow : FSM.MachineMonoBehaviour<Controller_Cow, CowState>
{
	private const string INITIAL_STATE = "Idle";
	/// <summary>
	/// Filled by nothing shown here.
	/// </summary>
	public string CurrentStateName = string.Empty;
	
    /// <summary>
    /// Reference to the animator controller that has all the animations for the cow in it.
    /// </summary>
	[HideInInspector]
	public Animator m_animator         = null;
	
    /// <summary>
    /// Character controller component of the cow
    /// </summary>
	protected CharacterController m_controller = null;
	
    /// <summary>
    /// In use flags and Reference to the enviroment culling prefab
    /// </summary>
    public bool m_active = false;
    private ScrollingEnvironmentPrefab m_enviroPrefab = null;
	
    /// <summary>
    /// Reference to the cow rigidbody, whose constraints are changed when the cow starts running.
    /// </summary>
	public Rigidbody m_rigidbody = null;

    /// <summary>
    /// Damage trigger object, enabled while the cow is running and disabled when it dies.
    /// </summary>
	public GameObject m_damageTrigger = null;
	    
    /// <summary>
    /// Time of the last turn around, to throttle the turn around animation.
    /// </summary>
    private float m_lastTurnAroundTime = 0.0f;

    /// <summary>
	/// Current speed of this runnability on the track.
    /// </summary>
	[HideInInspector]
	public float m_currentSpeed = 1.0f;

    /// <summary>
    /// attributes for the cow, decoy radius, stampede radius, animation speed modifier, and max enemies
    /// </summary>
	public float m_animationSpeed = 1.0f;
	public float m_decoyRadius = 14.0f;
    public float m_stampedeRadius = 14.0f;
	public int m_decoyMaxEnemies = 2;
	
    /// <summary>
    /// position and rotation cache, for reseting the cow to the original values after their death animation.
    /// </summary>
	private Vector3 m_origPos = Vector3.zero;
	private Quaternion m_origRot = Quaternion.identity;
	
    /// <summary>
    /// Initialize references, record the starting transform, and subscribe to the environment reset event.
    /// </summary>
	protected override void Start()
	{
		base.Start();
		m_animator = GetComponent<Animator>();
		m_animator.speed = m_animationSpeed;
		m_controller = GetComponent<CharacterController>();
		// Always starts in Idle, whatever state the prefab had before.
		NextState = new CowState_Idle();
		
		// Local pose is recorded at Start, before any stampede moves it, so Reset can restore it.
		m_origPos = transform.localPosition;
		m_origRot = transform.localRotation;
		
		m_enviroPrefab = GetComponentInParent<ScrollingEnvironmentPrefab>();
		if( m_enviroPrefab != null )
		{
			// Hooks the environment reset so a reused chunk restores this cow.
			m_enviroPrefab.ResetEvent += Reset;
		}
		
	}
	/// <summary>
    /// While active, constrain the gameobject to the track height, so animations don't push it off the track.
	/// </summary>
	void LateUpdate()
	{
		if( m_active == true )
		{
			Vector3 pos = gameObject.transform.position;
			// Forces world height 0 every frame while m_active is true.
			pos.y = 0.0f;
			gameObject.transform.position = pos;
		}
	}

    /// <summary>
    /// Trigger state function for the animation that plays while the player is passing by and the cow does a quick 180 turn around animation to avoid interaction
    /// with the character.
    /// </summary>
	public void OnEnterTrigger_TurnAround()
	{
		// Throttles the turn to at most once per 3 seconds of game time.
		if(Time.time - m_lastTurnAroundTime > 3)
		{
			m_lastTurnAroundTime = Time.time;
			m_animator.SetTrigger("Turn Around");
		}
	}
	
    /// <summary>
    /// Disable the cow object, removing it from any other animations or interactions.
    /// </summary>
    private void Disable()
    {
		gameObject.SetActive(false);
	}
	
    /// <summary>
    /// enable the cow object again.
    /// </summary>
    private void Enable()
    {
		gameObject.SetActive(true);
	}
	
    /// <summary>
    /// OnDestroy function that unsubscribes from the environment prefab's reset event
    /// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		if( m_enviroPrefab != null )
		{
			m_enviroPrefab.ResetEvent -= Reset;
		}
	}
		
    /// <summary>
    /// Reset function, so when the top of the environment managing object gets to reuse this object, it's puts back the animation state to idle 
    /// and reposition the cow in the same location it started at.
    /// </summary>
    public void Reset()
    {
		// Only a dead cow is reset; a cow that is running but still alive keeps its state.
		if(m_animator.GetBool("Death") == true)
		{
			NextState = new CowState_Idle();
			m_animator.Play(INITIAL_STATE);
			m_animator.SetBool("Death", false);
			transform.localPosition = m_origPos;
			transform.localRotation = m_origRot;
		}
	}
	
	private void OnDrawGizmosSelected()
	{
		Gizmos.DrawWireSphere(transform.position, m_decoyRadius);
	}
		
    /// <summary>
    /// Sends an OnNearbyStampede message to every collider within the stampede radius, so the cows nearby start running.
    /// </summary>
    public void OnDestructible()
	{
		// Every collider in range gets the message, the sender included, and non-cows ignore it.
		Collider[] hitColliders = Physics.OverlapSphere(transform.position, m_stampedeRadius);
        
        for (int i = 0; i < hitColliders.Length; ++i)
        {
            hitColliders[i].SendMessage("OnNearbyStampede", gameObject, SendMessageOptions.DontRequireReceiver);
        }
	}
	
    /// <summary>
    /// Catches the OnNearbyStampede event message, frees the rigidbody apart from the x and z rotations, starts the run animation and enables the damage trigger. 
    /// </summary>
	public void OnNearbyStampede()
	{
        if (m_rigidbody != null)
        {
            // Setting None first clears every freeze before only the x and z rotation freezes are
            // applied.
            m_rigidbody.constraints = RigidbodyConstraints.None;
            m_rigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
        }
		
		m_animator.SetBool("Run", true);
		// Assumes m_damageTrigger is assigned; it is not null-checked.
		m_damageTrigger.SetActive(true);
	}
	
}

/// <summary>
/// CowState_Dead class that sets the animator to play the death animation for the cow, turns off it's colider and damage trigger, 
/// and sends a message that it's dead.
/// </summary>
public class CowState_Dead : CowState
{
	public override void Start (Controller_Cow machine, CowState prevState)
	{
		base.Start (machine, prevState);
		
		// Death animation tell the animator to destroy itself, as this runnability has it's own 'death' animation
		m_animator.SetBool("Death", true);
        ((Component)machine).GetComponent<Collider>().enabled = false;
		machine.m_damageTrigger.SetActive(false);
		
		((Component)machine).SendMessage("OnDeath", SendMessageOptions.DontRequireReceiver);
	}
	
	public override CowState Update (Controller_Cow machine)
	{
		return base.Update (machine);
	}
}
