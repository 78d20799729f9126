/*
 * Marks a cover volume: runners and pawns that enter are put into this cover, and those that leave
 * are released. Physics enter, stay and exit callbacks feed two collider sets. FixedUpdate
 * compares them each step to synthesise exits for colliders that stopped reporting, such as
 * destroyed ones.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

public class Trigger_Cover : MonoBehaviour
{
	public CoverType m_coverType;
	public bool m_faceBackward;
	public bool m_canGoRight = true, m_canGoLeft = true;
    public List<UnityEvent> m_randomRicochetEvents = new List<UnityEvent>();

    public UnityEvent m_PawnEntered;
	
	/// <summary>
	/// The first FixedUpdate is skipped so the sets get a physics step to fill before any
	/// comparison.
	/// </summary>
	private bool m_hasUpdated = false;
    private HashSet<Collider> m_collidersInTrigger = new HashSet<Collider>();
	private HashSet<Collider> m_confirmedColliders = new HashSet<Collider>();
	private Controller_Runner m_player;
	
	//Unity may not send trigger exits when an object gets immediately destroyed. Do some sneaky stuff
	// to determine exits artifically
	private void FixedUpdate()
	{
		if (m_hasUpdated)
		{
			bool collisionExit = false;
			// A tracked collider that sent no enter or stay since the last check is treated as
			// having left.
			foreach(Collider collider in m_collidersInTrigger)
			{
				if (!m_confirmedColliders.Contains(collider))
				{
					collisionExit = true;
					ColliderExit(collider);
				}
			}
			
			if (collisionExit)
			{
				// The set is replaced after the loop because removing entries inside the foreach
				// would invalidate the enumerator.
				m_collidersInTrigger = new HashSet<Collider>(m_confirmedColliders);
			}
			
			m_confirmedColliders.Clear();
		}
		else
		{
			m_hasUpdated = true;
		}
	}
	
	private void OnTriggerEnter(Collider other)
	{
		m_confirmedColliders.Add(other);
        m_collidersInTrigger.Add(other);
        ColliderEnter(other);
	}
	
	private void OnTriggerStay(Collider other)
	{
		m_confirmedColliders.Add(other);
		
        // A stay from a collider not yet tracked is handled as an enter.
        if (m_collidersInTrigger.Contains(other) == false)
        {
            m_collidersInTrigger.Add(other);
            ColliderEnter(other);
        }

        ColliderStay(other);
	}
	
	private void OnTriggerExit(Collider other)
	{
		m_collidersInTrigger.Remove(other);
        ColliderExit(other);
	}
	
	private void ColliderEnter(Collider other)
	{
		Controller_Runner runner = other.GetComponent<Controller_Runner>();

		// A runner takes priority; a pawn is only looked for when no Controller_Runner is present.
		if (runner != null)
		{
			runner.EnterCover(this);
			
			if (m_PawnEntered != null)
			{
				m_PawnEntered.Invoke();
			}
		}
		else
		{
			Pawn enemy = other.GetComponent<Pawn>();
			if (enemy != null)
			{
				enemy.EnterCover(this);
				
				if (m_PawnEntered != null)
				{
					m_PawnEntered.Invoke();
				}
			}
		}
	}
	
	private void ColliderStay(Collider other)
	{
		
	}
	
	private void ColliderExit(Collider other)
	{
		Controller_Runner runner = other.GetComponent<Controller_Runner>();
		// The runner leaves only if this is its current cover, so exiting an older overlapping
		// trigger does not pull it out.
		if (runner != null && runner.CoverTrigger == this)
		{
			runner.LeaveCover(runner.transform.forward, EPlayerMovement.Run);
		}

		Pawn enemy = other.GetComponent<Pawn>();
		if (enemy != null)
		{
			if (enemy.CoverTrigger == this)
			{
				enemy.CoverTrigger = null;
			}
		}
	}
    
    public void CleanRicochetEvents()
    {
        if( m_randomRicochetEvents == null )
            m_randomRicochetEvents = new List<UnityEvent>();
            
        // Walks backward so RemoveAt does not shift entries still to be visited.
        for( int i = m_randomRicochetEvents.Count-1; i >= 0; --i )
        {
            if( m_randomRicochetEvents[i] == null )
                m_randomRicochetEvents.RemoveAt( i );
        }
    }
}
