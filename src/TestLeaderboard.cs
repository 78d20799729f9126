/*
 * Leaderboard whose upgrade handler reports a random score; integer Random.Range excludes the
 * upper bound, so scores run from 0 to 99.
 */
using UnityEngine;
using CYRETIX;

public class TestLeaderboard : Leaderboard {

	public override void Initialize (GameObject owner)
	{
	}
	
	void player_OnUpgrade ()
	{
		ReportScore(Random.Range(0, 100));
	}
	
	public override string ID
	{
		get{return "Test Leaderboard";}
	}

	public override string GameServiceID
	{
		get { return "YOUR_LEADERBOARD_ID"; }
	}

}
