using UnityEngine;

// Something a Pawn does over a few frames (shoot, reload, ...), as a Command is for the runner.
// The pawn runs its own copy: Begin once, Tick every frame until IsComplete, End when it stops or
// is replaced.
public abstract class PawnActionBase : ScriptableObject
{
	public bool m_interruptible = false;
	public bool m_canChain = false;

	public bool IsComplete { get; protected set; }

	public virtual bool CanChain
	{
		get { return m_canChain; }
	}

	public virtual void Begin(Pawn pawn)
	{
		IsComplete = false;
	}

	public virtual void Tick(Pawn pawn)
	{
	}

	public virtual void End(Pawn pawn)
	{
		IsComplete = true;
	}

	public virtual bool CanBeInterruptedBy(PawnActionBase nextAction)
	{
		return m_interruptible;
	}
}
