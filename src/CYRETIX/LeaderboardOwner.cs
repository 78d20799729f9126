/*
 * Hands this GameObject to the manager at Start as owner of the leaderboard whose ID is in
 * Leaderboard.
 */
using UnityEngine;

namespace CYRETIX
{
    [AddComponentMenu("Easy Achievements/Leaderboard Owner")]
    public sealed class LeaderboardOwner:MonoBehaviour
    {
        public string Leaderboard;

        // Use this for initialization
        void Start()
        {
            AchievementsServiceManager.Instance.SetLeaderboardOwnership(Leaderboard, gameObject);
        }
    }
}
