using UnityEngine;
using System.Collections;

namespace CYRETIX
{
    //A base class describing the Achievement service flow.
    public abstract class AchievementServicePlatform : MonoBehaviour
    {
        //Delegates authentication events.
        public delegate void AuthenticationEventHandler();
        /// <summary>
        /// Raised on every assignment to IsAuthenticated, not only on a change, so a repeated
        /// success raises OnAuthenticated again.
        /// </summary>
        public event AuthenticationEventHandler OnAuthenticated;
        public event AuthenticationEventHandler OnFailedToAuthenticate;

        private bool _isAuthenticated;

        // Gets or sets if the service is authenticated.
        public bool IsAuthenticated
        {
            get { return _isAuthenticated; }
            // Only subclasses set this, normally from their authentication callback. Setting false
            // raises OnFailedToAuthenticate.
            protected set
            {
                _isAuthenticated = value;
                if (_isAuthenticated)
                {
                    if (OnAuthenticated != null)
                        OnAuthenticated();
                }
                else
                {
                    if (OnFailedToAuthenticate != null)
                        OnFailedToAuthenticate();
                }
            }
        }

        // Attempts to Autenticate the user.
        public abstract void Authenticate();

        // Syncs Achievements
        public abstract void Sync(Hashtable achievements);

        // Syncs Leaderboards
        public abstract void SyncLeaderboards(Hashtable leaderboards);

        // Resets all Achievements
        public abstract void Reset();

        // Reports Achievement Progress
        public abstract void ReportAchievement(Achievement achievement);

        // Reports Leaderboard Score
        public abstract void ReportScore(Leaderboard leaderboard);

        // The platform the achievement service targets.
        public abstract RuntimePlatform TargetPlatform { get; }
    }
}
