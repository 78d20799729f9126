/*
 * Reports achievement progress as the saved NPC kill count over KillCount, as a percentage clamped
 * to 0-100, skipping a zero target.
 */
using UnityEngine;

public class NPCKillAchievement : StatAchievement
{
	public int KillCount = 10;

    protected override void Data_OnCheckStats()
    {
        int NPCKills = SingletonMonoBehaviour<GameData>.Instance.PlayerData.NPCKills;	

        if (KillCount == 0)
        {
            UnityEngine.Debug.LogError("KillCount cannot be zero");
            return;
        }

        PercentCompleted = UnityEngine.Mathf.Clamp(((float)NPCKills) / ((float)KillCount) * 100, 0, 100);
        ReportProgress();
    }
}
