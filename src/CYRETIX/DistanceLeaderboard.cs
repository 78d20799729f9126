using UnityEngine;

namespace CYRETIX
{
	/// <summary>
	/// The survival distance board: when GameData checks stats at the end of a survival run, it reports
	/// the run's distance in hundredths of a unit (LeaderboardSpawns scales the scores back by 0.01).
	/// Its LeaderboardOwner hands it its owner.
	/// </summary>
	public class DistanceLeaderboard : Leaderboard
	{
		public const string StringID = "Survival Distance";

		public override string ID
		{
			get { return StringID; }
		}

		public override string GameServiceID
		{
			get { return AndroidGPGSConstants.leaderboard_survival_distance; }
		}

		public override void Initialize(GameObject owner)
		{
			if (SingletonMonoBehaviour<GameData>.Instance != null)
			{
				// Removing first keeps a second owner assignment from reporting twice.
				SingletonMonoBehaviour<GameData>.Instance.OnCheckStats -= ReportDistance;
				SingletonMonoBehaviour<GameData>.Instance.OnCheckStats += ReportDistance;
			}
		}

		private void ReportDistance()
		{
			Game game = Game.Instance();
			if (game != null && game.SurvivalMode)
			{
				ReportScore((long)(game.DistanceTraveled * 100f));
			}
		}
	}
}
