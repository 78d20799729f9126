/*
 * Connects the achievement manager to Game Center through Unity's Social API on iPhone builds.
 * Authenticate passes the sign-in result to the base IsAuthenticated setter, which raises the
 * success or failure event. Leaderboard syncing runs as coroutines on this component. Each
 * Leaderboard component gets its rank, score and up to ten entries, drawn first from friends'
 * scores and then topped up from global scores near the player, and is then marked Loaded. A
 * successful score report runs that sync again for the reported board.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

namespace CYRETIX
{
    //Connects Achievements to the Game Center
    public sealed class GameCenterService : AchievementServicePlatform
    {
        //Authenticates the user.
        public override void Authenticate()
        {
            //Check if user is already authenticated,
            //If not athenticate the user.
            Social.localUser.Authenticate(delegate (bool authenticated)
            {
                // Authentication indicates if the action succeded or failed.
                IsAuthenticated = authenticated;
            });

            // Show the default achievement completion banner.
            GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
        }

        //Syncs the attached achievements
        public override void Sync(Hashtable achievements)
        {
        }

        // Syncs the leaderboards
        public override void SyncLeaderboards(Hashtable leaderboards)
        {
            // Runs as a coroutine so the waits for sign-in and for score loading don't block the
            // frame. The component must be active for StartCoroutine to run.
            StartCoroutine(SyncLeaderboardsTask(leaderboards));
        }

        // Resets the achievements
        public override void Reset()
        {
            //Defines rules for how the callback function is handled
            //once the ResetAllAchievements function is triggered.
            GameCenterPlatform.ResetAllAchievements(delegate (bool result)
            {
                // The callback only logs whether Game Center accepted the reset; the manager
                // reloads its local achievements separately.
                Debug.Log("Achievements Reset: " + result.ToString());
            });
        }

        // Sends a progress report on an achievement to the Game Center
        public override void ReportAchievement(Achievement achievement)
        {
            // PercentCompleted is passed unchanged as the progress value Social.ReportProgress
            // expects, and the result only reaches the log.
            Social.ReportProgress(achievement.GameServiceID, achievement.PercentCompleted, delegate (bool result)
            {
                // Called when exiting the ReportProgress function.
                Debug.Log(string.Format("[{0}] {1}", achievement.GameServiceID, result ? "Reported" : "Not Reported"));
            });
        }

        // Sends a score report to the Game Center
        public override void ReportScore(Leaderboard leaderboard)
        {
            // The score comes from Leaderboard.Score, which Leaderboard.ReportScore sets just
            // before going through the manager. The manager only calls this once the service is
            // authenticated.
            Social.ReportScore(leaderboard.Score, leaderboard.GameServiceID, delegate (bool success)
            {
                // Called when exiting the ReportScore function.
                Debug.Log(success ? "Reported score successfully" : "Failed to report score");
                if (success)
                {
                    // After a successful report, the board is read again from Game Center so its
                    // rank, score and entries include the new score.
                    StartCoroutine(SyncLeaderboardTask(leaderboard));
                }
            });
        }

        // Gets the target platform runtime
        public override RuntimePlatform TargetPlatform { get { return RuntimePlatform.IPhonePlayer; } }

        /* private */

        IEnumerator SyncLeaderboardsTask(Hashtable leaderboards)
        {
            // Yielding each nested task makes Unity run it as a sub-coroutine, so boards are
            // synced one after another and never in parallel. Entries that aren't Leaderboard
            // components are skipped.
            foreach (DictionaryEntry entry in leaderboards)
            {
                Leaderboard leaderboard = entry.Value as Leaderboard;

                if (leaderboard != null)
                {
                    yield return SyncLeaderboardTask(leaderboard);
                }
            }
        }

        /// <summary>
        /// Fills one Leaderboard from Game Center. It exits without setting Loaded if sign-in
        /// hasn't finished within about ten seconds or if no leaderboard object can be created.
        /// </summary>
        IEnumerator SyncLeaderboardTask(Leaderboard leaderboard)
        {
            int tries = 0;
            // Polls once a second, at most ten times. This lets a sync started in Awake wait for
            // the SignIn call that Awake delays by 0.25 seconds.
            while (!IsAuthenticated && tries < 10)
            {
                yield return new WaitForSeconds(1);
                tries++;
            }

            if (!IsAuthenticated)
                yield break;

            ILeaderboard gkLeaderboard = Social.CreateLeaderboard();

            if (gkLeaderboard == null)
            {
                yield break;
            }
            gkLeaderboard.id = leaderboard.GameServiceID;
            // First query: ranks 1 to 10 among the player's friends.
            Range range = new Range(1, 10);
            gkLeaderboard.range = range;
            gkLeaderboard.userScope = UserScope.FriendsOnly;

            // Wait for scores to load
            bool wait = true;
            bool isOK = false;
            // LoadScores answers through a callback, and the two flags carry its result back into
            // the coroutine. The coroutine checks once per frame and ends the wait only when the
            // callback clears wait.
            gkLeaderboard.LoadScores(delegate (bool result)
            {
                wait = false;
                isOK = result;
            });
            while (wait)
                yield return new WaitForEndOfFrame();

            // Start setting info
            leaderboard.Score = 0;
            // Score and rank are zeroed before loading, so they stay 0 if neither query returns a
            // local score.
            leaderboard.PlayerRank = 0;
            string leaderboardId = string.Empty;

            List<IScore> scores = new List<IScore>();
            if (isOK)
            {
                foreach (var score in gkLeaderboard.scores)
                {
                    scores.Add(score);
                }

                // When the local user's score is present, it supplies the leaderboard ID used to
                // filter entries below, as well as the player's own score and rank.
                if (gkLeaderboard.localUserScore != null)
                {
                    leaderboardId = gkLeaderboard.localUserScore.leaderboardID;
                    leaderboard.Score = gkLeaderboard.localUserScore.value;
                    leaderboard.PlayerRank = gkLeaderboard.localUserScore.rank;
                }
            }

            // If the friends query gave fewer than ten scores, a global query fills the rest of
            // the ten slots.
            if (scores.Count < 10)
            {
                gkLeaderboard = Social.CreateLeaderboard();

                if (gkLeaderboard == null)
                {
                    yield break;
                }
                gkLeaderboard.id = leaderboard.GameServiceID;
                // The window starts five ranks above the player, clamped to 1. Rank 23 gives ranks
                // 18 to 27, while rank 0 (no score found) gives 1 to 10. Range is a struct, so the
                // edited copy is assigned back to the new leaderboard.
                range.from = Mathf.Max((int)leaderboard.PlayerRank - 5, 1);
                range.count = 10;
                gkLeaderboard.range = range;
                gkLeaderboard.userScope = UserScope.Global;

                // Wait for scores to load
                wait = true;
                isOK = false;
                gkLeaderboard.LoadScores(delegate (bool result)
                {
                    wait = false;
                    isOK = result;
                });
                while (wait)
                    yield return new WaitForEndOfFrame();

                // Get Score if not found
                if (isOK)
                {
                    foreach (var score in gkLeaderboard.scores)
                    {
                        // Only enough global scores are added to reach ten: with 4 friend scores,
                        // the first 6 global ones are kept.
                        if (scores.Count < 10)
                        {
                            scores.Add(score);
                        }
                    }


                    // A local score from the global query replaces the one taken from the friends
                    // query.
                    if (gkLeaderboard.localUserScore != null)
                    {
                        leaderboardId = gkLeaderboard.localUserScore.leaderboardID;
                        leaderboard.Score = gkLeaderboard.localUserScore.value;
                        leaderboard.PlayerRank = gkLeaderboard.localUserScore.rank;
                    }

                }
            }

            // When no scores came back, Entries and FirstEntry keep their previous values.
            if (scores.Count > 0)
            {
                List<Leaderboard.LeaderboardEntry> entries = new List<Leaderboard.LeaderboardEntry>();
                foreach (IScore score in scores)
                {
                    // Only scores whose leaderboardID matches the local user's are kept. With
                    // no local score, leaderboardId stays empty and everything is kept.
                    if (string.IsNullOrEmpty(leaderboardId) || score.leaderboardID == leaderboardId)
                    {
                        Leaderboard.LeaderboardEntry entry = new Leaderboard.LeaderboardEntry();
                        // Name is filled from the player's userID.
                        entry.Name = score.userID;
                        entry.Score = score.value;
                        entry.Rank = score.rank;
                        entries.Add(entry);

                        // FirstEntry keeps the smaller of its current value and this entry's rank.
                        leaderboard.FirstEntry = entry.Rank < leaderboard.FirstEntry ? entry.Rank : leaderboard.FirstEntry;

                        Debug.Log("Leaderboard value: " + entry.ToString());
                    }
                }
                leaderboard.Entries = entries.ToArray();

            }

            else
            {
                Debug.Log("No leaderboard scores found");
            }

            // Loaded is set whether or not scores were found; only the early exits above leave it
            // unchanged.
            leaderboard.Loaded = true;
        }
    }
}
