/*
 * Ordered list of commands run one after another on a subject. StartSequence rewinds and starts
 * the first non-null command. UpdateSequence ends the current command once it completes and starts
 * the next one. The sequence is complete when no command is left, and null entries are skipped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class CommandSequence : ScriptableObject
{
    [HideInInspector] public List<Command> Commands = new List<Command>();

    public Command Current { get; private set; }
    public int Index { get; private set; }

    public bool IsComplete { get; set; }

    GameObject Subject;

    public void StartSequence(GameObject subject)
    {
        Subject = subject;
        Current = null;
        Index = -1;
        IsComplete = false;
        
        MoveNext();
    }

    public void UpdateSequence()
    {
        if (Current != null)
        {
            Current.UpdateCommand();

            if (Current.IsComplete)
            {
                MoveNext();
            }
        }
    }

    void MoveNext()
    {
        if (Current != null)
        {
            Current.EndCommand();
            Current = null;
        }

        // Example: with Commands [A, null, B] and Index 0, the loop steps to index 1, skips the
        // null, and starts B at index 2. An empty list leaves Current null, so the sequence
        // completes at once.
        int nMax = Commands.Count - 1;
        while (Index < nMax)
        {
            Index++;
            Current = Commands[Index];
            if (Current != null)
            {
                Current.StartCommand(Subject);
                break;
            }
        }

        if (Current == null)
        {
            IsComplete = true;
        }
    }

    public void EndSequence()
    {
        if (Current != null)
        {
            Current.EndCommand();
            Current = null;
        }

        IsComplete = true;
        Subject = null;
    }

    /// <summary>
    /// When no command is active, nothing blocks, so any sequence may interrupt.
    /// </summary>
    public bool CanBeInterrupted(CommandSequence nextSequence)
    {
        if (Current != null)
        {
            return Current.CanBeInterrupted(nextSequence);
        }
        else
        {
            return true;
        }
    }

}
