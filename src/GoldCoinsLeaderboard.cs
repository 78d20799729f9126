/*
 * Leaderboard that reports a coin count as its score and returns fixed display and game-service
 * IDs.
 */
using UnityEngine;
using CYRETIX;

public class GoldCoinsLeaderboard : Leaderboard 
{
	public override void Initialize (GameObject owner)
	{
	}
	
	void player_OnPickedUpCoins (int numCoins)
	{
		ReportScore(numCoins);
	}
	
	public override string ID
	{
		get{return "Gold Coins";}
	}

	public override string GameServiceID
	{
		get { return "GOOGLEPLAYCODE"; }
	}
}
