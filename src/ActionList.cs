using System;
using System.Collections.Generic;

// A pawn's actions by name (for example "Reload"); the first mapping with the exact name wins.
[Serializable]
public class ActionList
{
	public List<ActionMapping> m_actionMappings = new List<ActionMapping>();

	public ActionMapping GetActionMapping(string actionName)
	{
		if (string.IsNullOrEmpty(actionName))
		{
			return null;
		}
		return m_actionMappings.Find(x => x.m_name == actionName);
	}
}
