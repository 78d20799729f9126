using UnityEngine;

public class PlayerSpawnPoint : MonoBehaviour
{
	private static Vector3 HANDLE_OFFSET = new Vector3(0.0f, 0.25f, 0.0f);
	private static Vector3 SPAWNPOINT_SIZE = Vector3.one * 0.25f;

	public ActorDesc ActorDesc;

	/**
	 * @brief   MonoBehavior initialization. Initializes:
	 *				1) start position
	 */
	private void Start ()
	{
		// Records the start position only if a Game instance exists when this spawn point starts.
		if (Game.Instance() != null)
			Game.Instance().StartingPoint = transform.position;
	}

	/**
	 * @brief	Spawns and initializes the player.
	 */
	public void SpawnPlayer()
	{
        //Start with character desc assigned to start point
        ActorDesc spawnActorDesc = ActorDesc;

        //If possible use the data defined in the SurvivalDesc
        if (SingletonMonoBehaviour<GameData>.Instance.SurvivalDesc != null && 
            SingletonMonoBehaviour<GameData>.Instance.SurvivalDesc.StartingInventory != null &&
            SingletonMonoBehaviour<GameData>.Instance.SurvivalDesc.StartingInventory.DefaultCharacter != null &&
            SingletonMonoBehaviour<GameData>.Instance.SurvivalDesc.StartingInventory.DefaultCharacter.ActorDesc != null )
        {
            spawnActorDesc = SingletonMonoBehaviour<GameData>.Instance.SurvivalDesc.StartingInventory.DefaultCharacter.ActorDesc;
        }
            
        //Override the ActorDesc with the SelectedCharacter if available. This is the default value in the Editor
        if ( SingletonMonoBehaviour<GameData>.Instance.PlayerData.SelectedCharacter != string.Empty )
        {
            spawnActorDesc = DescLoader.LoadDesc<ActorDesc>( SingletonMonoBehaviour<GameData>.Instance.PlayerData.SelectedCharacter );
        }


        // Destroy previous player
		if (Game.Instance().Player != null)
		{
			// Destroy is deferred until the end of the frame, so the old player object still
			// exists while the new one is created.
			Object.Destroy(Game.Instance().Player.gameObject);
		}

		// If no desc or controller is found, the old player has already been destroyed and Player
		// is not reassigned.
		if (spawnActorDesc != null)
		{
			IActor runnerActor =  spawnActorDesc.Instantiate();
			if(runnerActor != null)
			{
				Controller_Runner runnerController = runnerActor.GameObject.GetComponent<Controller_Runner>();
				if(runnerController != null)
				{
					runnerController.transform.position = transform.position;
					// Only actors that have a Controller_Runner become the player. Otherwise the
					// instantiated actor is left in the scene without being registered.
					Game.Instance().Player = runnerController;
				}
			}
		}
	}

	/**
	 * @brief	Draws an indicator for the spawn point: A white cube with a line for it's facing/rotation.
	 */
	private void OnDrawGizmos ()
	{
		Gizmos.color = Color.white;
		
		// Mark spawn location
		Gizmos.DrawCube(transform.position, SPAWNPOINT_SIZE);
		
		// Mark spawn direction
		Gizmos.DrawLine(transform.position, transform.position + transform.forward * 0.5f);
	}
}
