/*
 * Serializable table that maps names to lists of sequence assets. Lookups use exact,
 * case-sensitive matching and return the first mapping with that name. A null or empty name gives
 * null.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CommandSequenceList
{
    public List<SequenceMapping> m_commandMappings = new List<SequenceMapping>();

    public SequenceMapping GetMapping(string commandName)
    {
        if (!string.IsNullOrEmpty(commandName))
        {
            return m_commandMappings.Find(x => x.m_name == commandName);
        }
        return null;
    }

    public CommandSequence GetSequence(string commandName)
    {
        SequenceMapping mapping = GetMapping(commandName);

        if (mapping != null)
        {
            return mapping.FirstSequence;
        }
        return null;
    }

    public List<CommandSequence> GetAllSequences(string commandName)
    {
        SequenceMapping mapping = GetMapping(commandName);

        if (mapping != null)
        {
            // This is the mapping's own list rather than a copy, so changes to it alter the
            // mapping.
            return mapping.m_sequences;
        }
        return null;
    }
}

[Serializable]
public class SequenceMapping
{
    public string m_name;
    public List<CommandSequence> m_sequences = new List<CommandSequence>();

    int m_lastRandomIndex = -1;

    /// <summary>
    /// Skips null entries. Gives null when the list is null, empty, or holds only nulls.
    /// </summary>
    public CommandSequence FirstSequence
    {
        get
        {
            if(m_sequences != null)
            {
                foreach(CommandSequence sequence in m_sequences)
                {
                    if(sequence != null)
                    {
                        return sequence;
                    }
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Returns the drawn index, or -1 with a null sequence when the list is empty. With more than
    /// one entry, it redraws until the index differs from the last confirmed pick; for example,
    /// three entries with a last pick of 1 yield 0 or 2. The drawn entry itself may be null.
    /// </summary>
    public int PeekRandom(out CommandSequence sequence)
    {
        sequence = null;
        int index = -1;

        if (m_sequences != null && m_sequences.Count > 0)
        {
            int randomIndex = 0;

            if(m_sequences.Count > 1)
            {
                randomIndex = UnityEngine.Random.Range(0, m_sequences.Count);
                // A remembered index that no longer fits, for instance after the list shrank, is
                // ignored rather than excluded.
                if(0 <= m_lastRandomIndex && m_lastRandomIndex < m_sequences.Count)
                {
                    while (randomIndex == m_lastRandomIndex)
                        randomIndex = UnityEngine.Random.Range(0, m_sequences.Count);
                }
            }

            sequence = m_sequences[randomIndex];

            index = randomIndex;
        }

        return index;
    }

    public void ConfirmRandomSelection(int index)
    {
        m_lastRandomIndex = index;
    }
}
