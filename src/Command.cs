/*
 * Base class for a timed step in a CommandSequence. StartCommand clears completion and sets the
 * timer to TIMEOUT (one second). UpdateCommand counts the timer down by frame time and calls
 * TimedOut when it reaches zero, which marks the command complete. A null subject completes the
 * command at once.
 */
using UnityEngine;

public abstract class Command : ScriptableObject
{
    public bool Interruptible = false;
    public bool IsComplete { get; set; }

    protected GameObject Subject;
    protected float Timer = 0;
    protected float TIMEOUT = 1.0f;

    public virtual void StartCommand (GameObject subject)
    {
        IsComplete = false;
        Timer = TIMEOUT;

        Subject = subject;

        if (Subject == null)
        {
            Debug.LogError("Commands require a subject game object. " + this.ToString());
            IsComplete = true;
        }
    }

    public virtual void UpdateCommand()
    {
        if (Timer > 0)
        {
            Timer -= Time.deltaTime;

            if (Timer <= 0)
            {
                TimedOut();
                Timer = 0;
            }
        }
    }

    public virtual void TimedOut()
    {
        IsComplete = true;
    }

    public virtual void EndCommand()
    {
        IsComplete = true;
        Subject = null;
    }

    /// <summary>
    /// Subclasses can override this to decide per incoming sequence; the base class simply answers
    /// with Interruptible.
    /// </summary>
    public virtual bool CanBeInterrupted(CommandSequence nextSequence)
    {
        return Interruptible;
    }
}
