using UnityEngine;

// One animated step: Begin sets the animator trigger m_trigger, and the action completes after
// m_duration seconds (the default, like Command's, is one second).
[CreateAssetMenu(menuName = "Pawn/Action")]
public class PawnAction : PawnActionBase
{
	public string m_trigger = string.Empty;
	public float m_duration = 1.0f;

	private float m_timer;

	public override void Begin(Pawn pawn)
	{
		base.Begin(pawn);
		m_timer = m_duration;
		if (pawn != null && pawn.Animator != null && !string.IsNullOrEmpty(m_trigger))
		{
			pawn.Animator.SetTrigger(m_trigger);
		}
	}

	public override void Tick(Pawn pawn)
	{
		if (IsComplete)
		{
			return;
		}
		m_timer -= Time.deltaTime;
		if (m_timer <= 0.0f)
		{
			IsComplete = true;
		}
	}
}
