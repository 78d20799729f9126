/*
 * Runs one CommandSequence at a time on its own game object. Named requests are resolved through
 * the serialized sequence list. The chosen sequence is cloned when assigned, started with this
 * object as its subject, updated every frame, and ended and dropped once it completes. A new
 * sequence replaces the running one only if the running one allows interruption or the caller
 * forces it.
 */
using System;
using UnityEngine;

public class CommandManager : MonoBehaviour
{
    public CommandSequence CurrentSequence
    {
        get { return m_currentSequence; }
        // Assigning stores a clone made with Instantiate, so the sequence's own state, such as
        // Index and IsComplete, changes on the copy rather than on the asset passed in. Assigning
        // null clears it.
        private set
        {
            if (value != null)
                m_currentSequence = UnityEngine.Object.Instantiate(value) as CommandSequence;
            else
                m_currentSequence = null;
        }
    }

    CommandSequence m_currentSequence;
    [SerializeField] CommandSequenceList m_commandSequences = new CommandSequenceList();

    void Update()
    {
        if (CurrentSequence != null)
        {
            CurrentSequence.UpdateSequence();

            if (CurrentSequence.IsComplete)
            {
                CurrentSequence.EndSequence();
                CurrentSequence = null;
            }
        }
    }

    public bool DoCommandSequence(string name, bool forceInterrupt = false, bool random = false)
    {
        SequenceMapping mapping = m_commandSequences.GetMapping(name);

        if (mapping != null)
        {
            CommandSequence sequence;
            int index = -1;
            // A random pick is only peeked here. It is remembered as the last pick only after the
            // sequence actually starts, so a refused interruption does not change the next draw.
            if (random)
            {
                index = mapping.PeekRandom(out sequence);
            }
            else
            {
                sequence = mapping.FirstSequence;
            }

            if (DoCommandSequence(sequence, forceInterrupt))
            {
                if (random)
                {
                    mapping.ConfirmRandomSelection(index);
                }

                return true;
            }
        }

        return false;
    }

    public bool DoCommandSequence(CommandSequence sequence, bool forceInterrupt = false)
    {
        if (sequence != null)
        {
            if (CurrentSequence != null)
            {
                // forceInterrupt overrides a refusal from the running sequence. The old sequence
                // is ended before the new clone starts.
                if (CurrentSequence.CanBeInterrupted(sequence) || forceInterrupt)
                {
                    CurrentSequence.EndSequence();
                    CurrentSequence = sequence;
                    CurrentSequence.StartSequence(this.gameObject);
                    return true;
                }
                else
                {
                    string currentName = CurrentSequence.ToString();
                    string name = sequence.ToString();
                    string log = "Cannot interrupt current sequence: " + currentName + " with: " + name;
                    Debug.Log(log);
                }
            }
            else
            {
                CurrentSequence = sequence;
                CurrentSequence.StartSequence(this.gameObject);
                return true;
            }
        }

        return false;
    }

    public void EndCurrentSequence()
    {
        if (CurrentSequence != null)
        {
            CurrentSequence.EndSequence();
            CurrentSequence = null;
        }
    }

}
