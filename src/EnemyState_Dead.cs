using UnityEngine;

// Plays the death (DEAD with the enemy's death type), records the time of death and broadcasts
// ENEMY_DEATH. When the death animation reports that it is complete, the enemy is suspended and
// goes back to the pool.
public class EnemyState_Dead : EnemyState
{
	private EnemyAnimEventManager m_animEvents;
	private bool m_deathComplete;

	public override void Start(Controller_Enemy machine, EnemyState prevState)
	{
		base.Start(machine, prevState);

		m_machine.TimeOfDeath = Time.time;

		m_machine.Animator.SetBool(EnemyAnimParameters.CHASE, false);
		m_machine.Animator.SetBool(EnemyAnimParameters.IDLE, false);
		m_machine.Animator.SetFloat(EnemyAnimParameters.SPEED, 0.0f);
		m_machine.Animator.SetInteger(EnemyAnimParameters.DEATH_TYPE, (int)m_machine.DeathType);
		m_machine.Animator.SetBool(EnemyAnimParameters.DEAD, true);

		m_deathComplete = false;
		m_animEvents = m_machine.GetComponent<EnemyAnimEventManager>();
		if (m_animEvents != null)
		{
			m_animEvents.DeathCompleteEvent += HandleEvent_DeathComplete;
		}

		GlobalMessenger.Broadcast<IActor>(BroadcastMessages.ENEMY_DEATH, m_machine);
	}

	public override void Stop(Controller_Enemy machine, EnemyState nextState)
	{
		if (m_animEvents != null)
		{
			m_animEvents.DeathCompleteEvent -= HandleEvent_DeathComplete;
			m_animEvents = null;
		}
		base.Stop(machine, nextState);
	}

	public override EnemyState Update(Controller_Enemy machine)
	{
		// Suspended from the state update rather than from inside the animation event.
		if (m_deathComplete)
		{
			m_deathComplete = false;
			m_machine.SuspendActor();
		}
		return base.Update(machine);
	}

	private void HandleEvent_DeathComplete()
	{
		m_deathComplete = true;
	}
}
