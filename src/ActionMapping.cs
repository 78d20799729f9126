using System;
using System.Collections.Generic;

// The actions a pawn may play for one name; the random pick avoids repeating the last confirmed
// one, as SequenceMapping does for command sequences.
[Serializable]
public class ActionMapping
{
	public string m_name;
	public List<PawnActionBase> m_actions = new List<PawnActionBase>();

	int m_lastRandomIndex = -1;

	public PawnActionBase FirstAction
	{
		get
		{
			if (m_actions != null)
			{
				foreach (PawnActionBase action in m_actions)
				{
					if (action != null)
					{
						return action;
					}
				}
			}
			return null;
		}
	}

	// Returns the chosen index, or -1 for an empty list; ConfirmRandomAction records it once used.
	public int PeekRandomAction(out PawnActionBase action)
	{
		action = null;
		if (m_actions == null || m_actions.Count == 0)
		{
			return -1;
		}
		int index = 0;
		if (m_actions.Count > 1)
		{
			index = UnityEngine.Random.Range(0, m_actions.Count);
			if (0 <= m_lastRandomIndex && m_lastRandomIndex < m_actions.Count)
			{
				while (index == m_lastRandomIndex)
				{
					index = UnityEngine.Random.Range(0, m_actions.Count);
				}
			}
		}
		action = m_actions[index];
		return index;
	}

	public void ConfirmRandomAction(int index)
	{
		m_lastRandomIndex = index;
	}
}
