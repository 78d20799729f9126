using UnityEngine;

// Runs at the awareness target (CHASE on, SPEED eased up to MaxSpeed, turning to face it) and,
// once within GrabDistance, grabs it through the target's StruggleManager and starts the struggle.
// Losing the target, or its death, sends the enemy back to idle.
public class EnemyState_Chase : EnemyState
{
	private float m_speed;

	public override void Start(Controller_Enemy machine, EnemyState prevState)
	{
		base.Start(machine, prevState);
		m_speed = 0.0f;
		m_machine.Animator.SetBool(EnemyAnimParameters.IDLE, false);
		m_machine.Animator.SetBool(EnemyAnimParameters.CHASE, true);
	}

	public override void Stop(Controller_Enemy machine, EnemyState nextState)
	{
		// The enemy might have been recycled before this is called.
		if (m_machine.Animator.isActiveAndEnabled)
		{
			m_machine.Animator.SetBool(EnemyAnimParameters.CHASE, false);
			m_machine.Animator.SetFloat(EnemyAnimParameters.SPEED, 0.0f);
		}
		base.Stop(machine, nextState);
	}

	public override EnemyState Update(Controller_Enemy machine)
	{
		if (m_machine.HitPoints <= 0)
		{
			return base.Update(machine);
		}

		IActor target = m_machine.AwarenessManager.Target;
		if (target == null)
		{
			return new EnemyState_Idle();
		}
		if (target.IsDead)
		{
			m_machine.AwarenessManager.Target = null;
			return new EnemyState_Idle();
		}

		Vector3 offset = target.Position - m_machine.transform.position;
		offset.y = 0.0f;
		float distance = offset.magnitude;
		if (distance > 0.01f)
		{
			m_machine.transform.rotation = Quaternion.Slerp(m_machine.transform.rotation, Quaternion.LookRotation(offset), DampFactor(m_machine.DirectionDampTime));
		}

		bool inReach = distance <= m_machine.GrabDistance;
		m_speed = Mathf.Lerp(m_speed, inReach ? 0.0f : m_machine.MaxSpeed, DampFactor(m_machine.SpeedDampTime));
		m_machine.Animator.SetFloat(EnemyAnimParameters.SPEED, m_speed);

		// Only an actor that can struggle (player or civilian) is grabbed; BeginStruggle refuses
		// while the options turn struggling off or this enemy already holds it.
		if (inReach && target.StruggleManager != null && target.StruggleManager.BeginStruggle(m_machine))
		{
			return new EnemyState_Struggle();
		}

		return base.Update(machine);
	}

	// Share of the remaining change to apply this frame: a value reaches its goal over about
	// dampTime seconds; no damping time means at once.
	private static float DampFactor(float dampTime)
	{
		return dampTime > 0.0f ? Mathf.Clamp01(Time.deltaTime / dampTime) : 1.0f;
	}
}
