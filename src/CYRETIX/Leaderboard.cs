using System;
using UnityEngine;

namespace CYRETIX
{
    /// <summary>
    /// Subclasses supply ID, GameServiceID and Initialize. The manager looks them up by ID, and ID
    /// must be unique per manager.
    /// </summary>
    [AddComponentMenu("Achievement Manager/Leaderboard")]
    public abstract class Leaderboard : MonoBehaviour
    {
        private GameObject _owner;

        // Paramter to use by Social.LoadScores
        // to indicate if the board has loader scores.
        public bool _Loaded;

        [Serializable]
        public struct LeaderboardEntry
        {
            public long Rank;
            public string Name;
            public long Score;
        }

        /// <summary>
        /// Seeds the local PlayerPrefs table the first time a board ID is missing from the saved
        /// cache.
        /// </summary>
        public LeaderboardEntry[] OfflineEntries = new LeaderboardEntry[0];

        /// <summary>
        /// -1 means no entry yet. PlayerPrefService sets it to 0 and GameCenterService lowers it to
        /// the smallest rank loaded.
        /// </summary>
        public long FirstEntry = -1;

        public LeaderboardEntry[] Entries = new LeaderboardEntry[0];

        /// <summary>
        /// The rank source decides the base: Game Center ranks start at 1, while PlayerPrefService
        /// stores a 0-based list index here.
        /// </summary>
        public long PlayerRank = -1;
        public LeaderboardEntry PlayerEntry = new LeaderboardEntry();

        public bool Loaded
        {
            get { return _Loaded; }
            set { _Loaded = value; }
        }

        // Reports the score of the leaderboard
        public void ReportScore(long newScore)
        {
            // Score is set locally even when the report is later dropped because the service is
            // not signed in.
            Score = newScore;
            AchievementsServiceManager.Instance.ReportScore(this);
        }

        //Assigns Leaderboards by reference for easy GUI access
        public GameObject Owner
        {
            get { return _owner; }
            // The achievement and the owner should be connected via
            // the unity editor, so no need for external triggers.
            set
            {
                // Each assignment calls Initialize again, even when the same owner is set twice.
                _owner = value;
                Initialize(_owner);
            }
        }

        public long Score { get; set; }

        // Initializes the leaderboard
        public abstract void Initialize(GameObject owner);

        // The identification of the leaderboard
        public abstract string ID { get; }

        // The identification of the leaderboard for the online service
        public abstract string GameServiceID { get; }


    }
}
