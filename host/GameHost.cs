// The start: the host does the engine's part and no more. It registers the builders of the boot scene (the build's
// first scene) and of the scenes that the game loads by name, loads the boot scene, and runs frames. A builder creates
// in code what its scene holds in the editor and nothing in the game creates otherwise.
using Rust.ObjectPooling;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class GameHost
{
	public const string BootScene = "Boot";
	public const string MenuScene = "SurvivalLevel_GD_All";

	public static void Start()
	{
		Register();
		SceneManager.LoadScene(BootScene);
	}

	// Where the game reads the login date and checks its connection: the daytime server stand-in on loopback.
	public static void UseTimeServer(DaytimeServer server)
	{
		GameData.TimeServer = server.Host;
		GameData.TimeServerPort = server.DaytimePort;
		NetworkHelp.ConnectionCheckUrl = server.Url;
	}

	// The builders of the build's first scene and of the scenes that the game loads by name.
	public static void Register()
	{
		Engine.RegisterScene(BootScene, BuildBoot);
		Engine.RegisterScene(MenuScene, BuildSurvivalLevel);
		StoryLevels.Register();
		// StoreData loads the store's items scene additively; what it holds is the prefab of the same name.
		Engine.RegisterScene("StoreItems", () => Object.Instantiate(Resources.Load("Store/StoreItems")));
	}

	// The boot objects: the splash, which loads the menu scene after its delay or a touch, the intro movie, the OBB
	// check and the Android plugin's start.
	static void BuildBoot()
	{
		foreach (string path in new[] { "UI/Screens/UISplash", "Boot/BootupAnimation", "Boot/OBB_Downloader", "Boot/AndroidBuddyInit" })
		{
			Object.Instantiate(Resources.Load(path));
		}
	}

	static void BuildSurvivalLevel()
	{
		Object.Instantiate(Resources.Load("Store/StoreData"));
		new GameObject("LeaderboardSpawns").AddComponent<LeaderboardSpawns>();
		Game game = BuildLevel("Desc/Levels/SurvivalLevel");
		game.m_startGame = false;
		game.m_deathExplosion = Resources.Load<Destructible_Explosion>("Destructibles/DeathExplosion");
		game.Settings = Resources.Load<SettingsDesc>("Desc/Settings");
		game.PurchasableInventory = Resources.Load<InventoryDesc>("Desc/Inventory/PurchasableInventory");
		game.PreGameMusic.Add(Resources.Load<AudioClip>("Audio/Music/Menu"));
		game.GameMusic.Add(Resources.Load<AudioClip>("Audio/Music/Survival"));
		game.GameAmbient = Resources.Load<AudioClip>("Audio/Ambient/Wind");
		game.gameObject.SetActive(true);
	}

	// What every level scene holds: the camera, the spawn point, the scene's singletons, a Starter and the Game
	// object with its managers (the spawn manager with the zombie encounters), handed back inactive so that its fields
	// are set before it wakes.
	internal static Game BuildLevel(string levelDescPath)
	{
		GameObject cameraObject = new GameObject("Main Camera");
		cameraObject.tag = "MainCamera";
		cameraObject.AddComponent<Camera>();
		cameraObject.AddComponent<BlackFogCamera>();
		cameraObject.AddComponent<UnityStandardAssets.ImageEffects.NoiseAndScratches>();
		cameraObject.AddComponent<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration>();
		SideScrollingCamera sideScrollingCamera = cameraObject.AddComponent<SideScrollingCamera>();
		sideScrollingCamera.m_followOffset = new Vector3(-1.5f, 1.5f, -8f);

		new GameObject("PlayerSpawnPoint").AddComponent<PlayerSpawnPoint>();
		new GameObject("GameEventManager").AddComponent<GameEventManager>();
		new GameObject("AnalyticsManager").AddComponent<AnalyticsManager>();
		new GameObject("ObjectPool").AddComponent<ObjectPool>().m_objectsToLoad = Resources.Load<ResourceList>("Framework/PreloadList");
		new GameObject("DeferredInitializationManager").AddComponent<DeferredInitializationManager>();
		SingletonMonoBehaviour<MissionTracker>.RequestInstance();
		new GameObject("Starter").AddComponent<Starter>();

		GameObject gameObject = new GameObject("Game");
		gameObject.SetActive(false);
		Game game = gameObject.AddComponent<Game>();
		gameObject.AddComponent<UIManager>();
		gameObject.AddComponent<InputManager>();
		SpawnManager spawnManager = gameObject.AddComponent<SpawnManager>();
		spawnManager.EncounterList = Resources.Load<EncounterList>("Desc/Encounters/Survival");
		spawnManager.EnemySet = Resources.Load<EnemySet>("Desc/Encounters/Zombies");
		gameObject.AddComponent<EnvironmentManager>().EnvironmentDesc = Resources.Load<EnvironmentDesc>("Desc/Environment/Chapter1");
		gameObject.AddComponent<LevelBehavior>().m_levelDesc = Resources.Load<LevelDesc>(levelDescPath);
		game.m_camera = sideScrollingCamera;
		return game;
	}
}
