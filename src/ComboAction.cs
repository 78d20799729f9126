using System.Collections.Generic;
using UnityEngine;

// Runs its steps one after the other, each from its own copy; null steps are skipped and the
// combo completes after the last one. CurrentAction is the step that is running.
[CreateAssetMenu(menuName = "Pawn/Combo Action")]
public class ComboAction : PawnActionBase
{
	public List<PawnAction> m_actions = new List<PawnAction>();

	private int m_index = -1;

	public PawnAction CurrentAction { get; private set; }

	public override bool CanChain
	{
		get { return CurrentAction != null ? CurrentAction.CanChain : base.CanChain; }
	}

	public override void Begin(Pawn pawn)
	{
		base.Begin(pawn);
		CurrentAction = null;
		m_index = -1;
		MoveNext(pawn);
	}

	public override void Tick(Pawn pawn)
	{
		if (CurrentAction != null)
		{
			CurrentAction.Tick(pawn);
			if (CurrentAction.IsComplete)
			{
				MoveNext(pawn);
			}
		}
	}

	public override void End(Pawn pawn)
	{
		if (CurrentAction != null)
		{
			CurrentAction.End(pawn);
			CurrentAction = null;
		}
		base.End(pawn);
	}

	public override bool CanBeInterruptedBy(PawnActionBase nextAction)
	{
		// With no step running, any action may replace the combo.
		return CurrentAction != null ? CurrentAction.CanBeInterruptedBy(nextAction) : true;
	}

	private void MoveNext(Pawn pawn)
	{
		if (CurrentAction != null)
		{
			CurrentAction.End(pawn);
			CurrentAction = null;
		}
		while (m_index < m_actions.Count - 1)
		{
			m_index++;
			if (m_actions[m_index] != null)
			{
				CurrentAction = Instantiate(m_actions[m_index]);
				CurrentAction.Begin(pawn);
				break;
			}
		}
		if (CurrentAction == null)
		{
			IsComplete = true;
		}
	}
}
