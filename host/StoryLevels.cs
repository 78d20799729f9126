// The story levels: one scene per episode of the season (its EpisodeDesc.levelName). Each builder creates in code
// what the episode's scene holds: the scene's singletons, the camera, the spawn point, the Game object in story mode
// (the episode, the level's LevelDesc), the camera's unlock, a gunman with his cover, a checkpoint and the level's
// end trigger.
using UnityEngine;

public static class StoryLevels
{
	public static void Register()
	{
		EpisodeDesc[] episodes = DescLoader.LoadDesc<SeasonDesc>("Season1").Episodes;
		for (int i = 0; i < episodes.Length; i++)
		{
			string next = i + 1 < episodes.Length ? episodes[i + 1].levelName : GameHost.MenuScene;
			string path = "Desc/Episodes/" + episodes[i].DescID;
			string level = episodes[i].levelName;
			Engine.RegisterScene(level, () => Build(path, level, next));
		}
	}

	static void Build(string episodePath, string level, string nextLevel)
	{
		Game game = GameHost.BuildLevel("Desc/Levels/" + level);
		game.m_gameMode = EGameMode.Story;
		game.m_mainMenu = false;
		game.EpisodeDesc = Resources.Load<EpisodeDesc>(episodePath);
		game.gameObject.SetActive(true);

		// The level locks the camera at its start (LevelDesc); the runner's entry here hands it back to him.
		GameObject unlock = new GameObject("CameraUnlock");
		unlock.transform.position = new Vector3(10f, 0f, 0f);
		unlock.AddComponent<BoxCollider>();
		unlock.AddComponent<Trigger_LockCamera>();

		// With no StoryInventory set, the gunman loads his own inventory and the runner his, the starting one.
		Object.Instantiate(Resources.Load("Environment/Props/Cover"), new Vector3(70f, 0f, 0f), Quaternion.identity);
		Object.Instantiate(Resources.Load("Characters/Enemies/Gunman"), new Vector3(74f, 0f, 0f), Quaternion.identity);

		GameObject checkPoint = new GameObject("CheckPoint");
		checkPoint.transform.position = new Vector3(40f, 0f, 0f);
		checkPoint.AddComponent<BoxCollider>();
		checkPoint.AddComponent<Trigger_CheckPoint>();

		GameObject levelEnd = new GameObject("LevelComplete");
		levelEnd.transform.position = new Vector3(110f, 0f, 0f);
		levelEnd.AddComponent<BoxCollider>();
		levelEnd.AddComponent<LevelCompleteTrigger>().NextLevelToLoad = nextLevel;
	}
}
