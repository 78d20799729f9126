/*
 * Idle behaviour: after a random delay, clears the Walk, Idle and Eat animator flags and sets one
 * at random.
 */
using UnityEngine;

public class CowState_Idle : CowState {

	float m_changeIdleTimer 	= 0.0f;
	float m_changeIdleDelay 	= 6.0f;
	
	public override void Start (Controller_Cow machine, CowState prevState) {
		base.Start(machine, prevState);
		
		// Each entry picks a fresh delay between 3 and 6 seconds.
		m_changeIdleDelay = Random.Range(3.0f, 6.0f);

	}
	
	public override CowState Update (Controller_Cow machine) {
		if(machine.m_animator)
		{
			m_changeIdleTimer += Time.deltaTime;
			if(m_changeIdleTimer > m_changeIdleDelay)
			{
				m_changeIdleTimer = 0.0f;
				
				m_animator.SetBool("Walk", false);
				m_animator.SetBool("Idle", false);
				m_animator.SetBool("Eat", false);
				
				// Walk gets a quarter of draws, Idle a quarter, Eat half; for example, 0.3 sets
				// Idle.
				float rand = Random.Range(0.0f, 1.0f);
				if(rand < 0.25)
				{
					m_animator.SetBool("Walk", true);
					if(machine.m_rigidbody != null)
					{
						machine.m_rigidbody.constraints = RigidbodyConstraints.None;
						// Only Y rotation stays free while walking, so the body can turn.
						machine.m_rigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
					}
				}
				else if(rand < 0.5f)
				{
					m_animator.SetBool("Idle", true);
				}
				else
				{
					m_animator.SetBool("Eat", true);
				}
			}

		}

		return base.Update(machine);
	}
}
