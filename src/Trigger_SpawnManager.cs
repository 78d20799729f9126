/*
 * Starts the named spawn encounter with the given minimum and maximum distance overrides when the
 * player enters. It does nothing if the game has no spawn manager.
 */
using UnityEngine;

public class Trigger_SpawnManager : Trigger_Base 
{
	public string EncounterID = string.Empty;
    public int MinDistanceOverride;
    public int MaxDistanceOverride;
    
	public override void PlayerEnter()
	{
        if (Game.Instance().SpawnManager != null)
        {
            Game.Instance().SpawnManager.StartEncounterByName(EncounterID, MinDistanceOverride, MaxDistanceOverride);
        }
	}
    
}
