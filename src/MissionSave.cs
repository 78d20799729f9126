using System;
using System.Collections.Generic;

/// <summary>
/// Progress of one quest; the game keeps three of these for the current mission.
/// </summary>
[Serializable]
public class MissionSave
{
    public int Progress = 0;
    public string Param1 = string.Empty;
    public string Param2 = string.Empty;
    public string Param3 = string.Empty;
    /// <summary>
    /// The param list1.
    /// Used to keep a list of IDs that have already counted towards the mission.
    /// This is one ay to prevent abusing the system.
    /// </summary>
    public List<string> ListParam1 = new List<string>();
}
