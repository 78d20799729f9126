using CYRETIX;
using System.Collections;
using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// A no-op service for the Windows player. It reports nothing; it only marks leaderboards loaded so
/// LeaderboardsReady can turn true.
/// </summary>
public class DefaultGameService : AchievementServicePlatform
{
    //Authenticate the user.
    public override void Authenticate()
    {
        //Check if user is already authenticated,
        //If not athenticate the user.
        Social.localUser.Authenticate(delegate (bool authenticated)
        {
            // Authentication indicates if the action succeded or failed.
            IsAuthenticated = authenticated;
        });
    }

    //Sync achievements
    public override void Sync(Hashtable achievements)
    {
    }

    //Sync leaderboards
    public override void SyncLeaderboards(Hashtable leaderboards)
    {
        // No scores are fetched; Loaded just means the sync step has run.
        foreach (DictionaryEntry entry in leaderboards)
        {
            Leaderboard Leaderboard = entry.Value as Leaderboard;

            if (Leaderboard != null)
            {
                Leaderboard.Loaded = true;
            }
        }
    }

    //Reset all achievements
    public override void Reset()
    {
    }

    //Reports progress made against an achievement.
    public override void ReportAchievement(Achievement achievement)
    {
    }

    //Reports score made agains leaderboard.
    public override void ReportScore(Leaderboard leaderboard)
    {
    }

    //The platform this achievement service targets.
    public override RuntimePlatform TargetPlatform { get { return RuntimePlatform.WindowsPlayer; } }
}
