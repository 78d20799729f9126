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
		Trigger<Trigger_LockCamera>("CameraUnlock", 10f);

		// With no StoryInventory set, the gunman loads his own inventory and the runner his, the starting one.
		Object.Instantiate(Resources.Load("Environment/Props/Cover"), new Vector3(70f, 0f, 0f), Quaternion.identity);
		Object.Instantiate(Resources.Load("Characters/Enemies/Gunman"), new Vector3(74f, 0f, 0f), Quaternion.identity);

		Trigger<Trigger_CheckPoint>("CheckPoint", 40f);
		Trigger<LevelCompleteTrigger>("LevelComplete", 110f).NextLevelToLoad = nextLevel;
	}

	// A trigger of the track at x: its collider and its script.
	static T Trigger<T>(string name, float x) where T : Component
	{
		GameObject trigger = new GameObject(name);
		trigger.transform.position = new Vector3(x, 0f, 0f);
		trigger.AddComponent<BoxCollider>();
		return trigger.AddComponent<T>();
	}
}
