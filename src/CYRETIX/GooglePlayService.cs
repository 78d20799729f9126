/*
 * Connects the achievement manager to Google Play Games on Android builds. Authenticate activates
 * the Play Games platform once per component, then signs in through Unity's Social API and passes
 * the result to the base IsAuthenticated setter. An achievement is reported either as a percentage
 * or as a one-step increment, depending on its target progress. Syncing leaderboards only marks
 * each board as Loaded and reads no scores.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SocialPlatforms.Impl;
using UnityEngine.SocialPlatforms;

namespace CYRETIX
{
    public sealed class GooglePlayService : AchievementServicePlatform
    {
        bool _activated = false;

        //Authenticate the user.
        public override void Authenticate()
        {
            //Activate the framework.
            if (!_activated)
            {
                // Activate makes Play Games the active Social platform, so the Social calls below
                // go to Google Play. The flag keeps it from running again on later sign-ins.
                GooglePlayGames.PlayGamesPlatform.Activate();
                _activated = true;
            }

            //Check if user is already authenticated,
            //If not athenticate the user.
            Social.localUser.Authenticate(delegate (bool success)
            {
                // Authentication indicates if the action succeded or failed.
                IsAuthenticated = success;

                Debug.Log(success ? "Authenticated!" : "Failed to Authenticate.");

            });

        }

        //Sync achievements
        public override void Sync(Hashtable achievements)
        {
        }

        //Sync leaderboards
        public override void SyncLeaderboards(Hashtable leaderboards)
        {
            // Marks every Leaderboard component Loaded so that LeaderboardsReady can return true;
            // no entries or ranks are fetched.
            foreach (DictionaryEntry entry in leaderboards)
            {
                Leaderboard Leaderboard = entry.Value as Leaderboard;

                if (Leaderboard != null)
                {
                    Leaderboard.Loaded = true;
                }
            }
        }

        IEnumerator LoadLeaderboards()
        {
            return null;
        }

        //Reset all achievements
        public override void Reset()
        {
        }

        //Reports progress made against an achievement.
        public override void ReportAchievement(Achievement achievement)
        {
            // An achievement whose TargetProgress is 1 is reported as a percentage. Any other
            // target is treated as incremental and goes up by one step per report, whatever
            // PercentCompleted holds.
            if (achievement.TargetProgress == 1)
            {
                Social.ReportProgress(achievement.GameServiceID, achievement.PercentCompleted,
        (success) =>
        {
            Debug.Log(success ? "Reported Achievement successfully" : "Failed to report achievement");
        });
            }

            else
            {
                GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement(
        achievement.GameServiceID, 1, (success) =>
        {
            Debug.Log(success ? "Reported Achievement successfully" : "Failed to report achievement");
        });
            }
        }

        //Reports score made agains leaderboard.
        public override void ReportScore(Leaderboard leaderboard)
        {
            Social.ReportScore(leaderboard.Score, leaderboard.GameServiceID, (success) =>
            {
                Debug.Log(success ? "Reported score successfully" : "Failed to report score");

            });
        }

        //The platform this achievement service targets.
        public override RuntimePlatform TargetPlatform { get { return RuntimePlatform.Android; } }
    }
}
