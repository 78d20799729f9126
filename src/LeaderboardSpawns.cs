/*
 * In survival mode only, places a headstone at the player's best distance and a named zombie for
 * each entry of the distance leaderboard. Start first loads from Resources any prefab not assigned
 * in the inspector. It then polls once a second until leaderboards are ready, and only after that
 * does it spawn. Both spawn helpers place the new instance on the X axis at the given distance and
 * skip distances of zero or less.
 */
using UnityEngine;
using System.Collections;
using CYRETIX;

public class LeaderboardSpawns : MonoBehaviour 
{
	public GameObject LeaderboardHeadstone;
	public const string HeadstonePath = "Characters/Special/Player_Gravestone";

	public GameObject LeaderboardZombieSpawn;
	public const string ZombieSpawnPath = "Characters/Special/Player_ZombieSpawn";

	public string LeaderboardName = DistanceLeaderboard.StringID;

	IEnumerator Start()
	{
		if (!Game.Instance().SurvivalMode)
		{
			// Outside survival mode the component disables itself and nothing is spawned.
			this.enabled = false;
			yield break;
		}

		if(LeaderboardHeadstone == null)
		{
			ResourceRequest rr = Resources.LoadAsync<GameObject>(HeadstonePath);
			yield return rr;
			LeaderboardHeadstone = rr.asset as GameObject;
		}
		if(LeaderboardZombieSpawn == null)
		{
			ResourceRequest rr = Resources.LoadAsync<GameObject>(ZombieSpawnPath);
			yield return rr;
			LeaderboardZombieSpawn = rr.asset as GameObject;
		}

		// There is no timeout, so the spawning below waits for as long as leaderboards are not
		// ready.
		while(!AchievementsServiceManager.Instance.LeaderboardsReady())
		{
			yield return new WaitForSeconds(1f);
		}

		string headstoneName = "BEST\n" + SingletonMonoBehaviour<GameData>.Instance.PlayerData.Survival_DistanceTraveled.ToString("F2") + "m";
		SpawnHeadstone(headstoneName, SingletonMonoBehaviour<GameData>.Instance.PlayerData.Survival_DistanceTraveled);

		if(AchievementsServiceManager.Instance != null)
		{
			Hashtable Leaderboards = AchievementsServiceManager.Leaderboards;
			if(Leaderboards != null)
			{
				if(Leaderboards.ContainsKey(LeaderboardName))
				{
					Leaderboard distanceLeaderboard = Leaderboards[LeaderboardName] as Leaderboard;
					if(distanceLeaderboard != null)
					{
						Debug.Log ("Spawning friend zombies");
						foreach(Leaderboard.LeaderboardEntry entry in distanceLeaderboard.Entries)
						{
							// Scores are scaled by 0.01, so a score of 12345 places the zombie at
							// x = 123.45.
							SpawnNamedZombie(entry.Name, entry.Score*.01f);
							Debug.Log("Spawned zombie: " + entry.Name);
						}
					}
				}
			}
		}
	}

	private void SpawnHeadstone(string playerName, float distance)
	{
		// A distance of zero or less spawns nothing.
		if(distance <= 0)
		{
			return;
		}
		if(LeaderboardHeadstone == null)
		{
			Debug.LogWarning("No player headstone found at: " + HeadstonePath);
			return;
		}
		GameObject go = (GameObject)Instantiate(LeaderboardHeadstone);
		if(go != null)
		{
			// Only X is set from the distance; for example, 50.5 gives the position (50.5, 0, 0).
			go.transform.position = Vector3.right * distance;
			PlayerScoreMarker marker = go.GetComponent<PlayerScoreMarker>();
			if(marker != null)
			{
				marker.Setup(playerName);
			}
		}
	}

	private void SpawnNamedZombie(string playerName, float distance)
	{
		if(distance <= 0)
		{
			return;
		}
		if(LeaderboardZombieSpawn == null)
		{
			Debug.LogWarning("No player zombie spawn found at: " + ZombieSpawnPath);
			return;
		}
		GameObject go = (GameObject)Instantiate(LeaderboardZombieSpawn);
		if(go != null)
		{
			// The first TextMesh found in the prefab's hierarchy shows the leaderboard player's
			// name.
			TextMesh nameZombie = go.GetComponentInChildren<TextMesh>();
			if(nameZombie != null)
			{
				nameZombie.text = playerName;
			}

			go.transform.position = Vector3.right * distance;
			EnemySpawnPoint zombieSpawn = go.GetComponentInChildren<EnemySpawnPoint>();
			if(zombieSpawn != null)
			{
				zombieSpawn.ActorName = playerName;
				zombieSpawn.SpawnActor();
			}
		}
	}
	
	void Update () 
	{
	
	}
}
