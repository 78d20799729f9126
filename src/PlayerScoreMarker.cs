/*
 * Positions a name label relative to the player and pins it to the player's depth once the player
 * gets close. After the game starts, its scene x is treated as an offset ahead of the player. It
 * stops updating once the player comes within range or the linked spawn point fires.
 */
using System.Collections;
using UnityEngine;

public class PlayerScoreMarker : MonoBehaviour
{
	public EnemySpawnPoint SpawnPoint;

	public TextMesh Text;

	public void Setup(string name)
	{
		if (Text != null)
		{
			Text.text = name;
		}
	}

	private IEnumerator Start()
	{
		if (SpawnPoint != null)
		{
			SpawnPoint.OnSpawnEvent += SpawnPoint_OnSpawnEvent;
		}
		yield return new WaitForGameStarted();
		base.transform.position = new Vector3(base.transform.position.x + Game.Instance().Player.transform.position.x, base.transform.position.y, Game.Instance().Player.transform.position.z);
	}

	private void SpawnPoint_OnSpawnEvent()
	{
		base.transform.position = new Vector3(base.transform.position.x, base.transform.position.y, Game.Instance().Player.transform.position.z);
		base.enabled = false;
	}

	private void Update()
	{
		float num = base.transform.position.x - Game.Instance().Player.transform.position.x;
		// For example, a marker at x 50 with the player at 47 gives 3, so the marker snaps to the
		// player's z and disables itself.
		if (num < 4f)
		{
			base.transform.position = new Vector3(base.transform.position.x, base.transform.position.y, Game.Instance().Player.transform.position.z);
			base.enabled = false;
		}
	}
}
