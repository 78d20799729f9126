/*
 * Checks the game's progression: missions and quests advanced by damage events, the daily login
 * reward and its streak, the reward screen, episode locks, and playing the first episode to its
 * end or to a failure and a retry. The helpers click scene objects by their full hierarchy paths
 * and send DamageEvent reports through GameEventManager as combat would. Play steps an episode one
 * frame at a time, firing the gunman's shot event and winning struggles for the player. The cash
 * sums in the asserts start from the 1000 that a boot gives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ProgressTests : TestWorld
{
	/// <summary>
	/// GameObject.Find returns null for a wrong path, so the transform access throws at once.
	/// </summary>
	static void Click(string path) { Tap(GameObject.Find(path).transform, "", 0); }

	static UIManager UI { get { return Game.Instance().InterfaceManager; } }

	static PlayerSaveData Save { get { return GameData.Instance.PlayerData; } }

	// A damage report as the weapons and zombies send it.
	static void Damage(DamageTarget attacker, DamageTarget victim, bool killed, bool savedCivilian = false)
	{
		DamageInfo info = new DamageInfo { AttackerType = attacker, VictimType = victim, VictimKilled = killed, SavedCivilian = savedCivilian };
		// Sent straight to the event manager, so the quests count it without any fight in the
		// world.
		GameEventManager.Instance.SendGameEvent(GameEventType.DamageEvent, info);
	}

	static void OpenMissions()
	{
		UI.TransitionScreen(UI.m_screenList.m_missionScreenPath);
		Engine.Run(5);
	}

	static void OpenSeason1()
	{
		Click("UIMainMenu(Clone)/SeasonPanel/PlayButton");
		Engine.Run(2);
		Click("UILevelSelect(Clone)/SelectSeason/Season1Button");
	}

	// From the menus into the first episode's level, until its run has started.
	internal static void PlayEpisode1()
	{
		OpenSeason1();
		Click("UILevelSelect(Clone)/EpisodePlaceHolder/Episode1Button");
		Click("UILevelSelect(Clone)/EpisodePlaceHolder/PlayButton");
		// Waits up to 900 frames for the Episode1 scene and a running game; the assert after it
		// fails the test if the limit ran out first.
		Until(() => SceneManager.GetActiveScene().name == "Episode1" && Game.Instance().GameRunning, 900);
		Assert.True(Game.Instance().GameRunning);
	}

	[Fact]
	public void GameEventsAdvanceTheQuestsAndTheMissionsScreenPaysAndReplacesTheDoneMission()
	{
		Boot(60);
		Click("UIMainMenu(Clone)/SurvivalPanel/PlayButton");
		Engine.Run(45);
		// Goes through survival's character select, ammo and mission screens in turn; the save's
		// current mission starts as Mission1.
		Click("UICharacterSelect(Clone)/NextButton");
		Engine.Run(3);
		Click("UIAmmo(Clone)/NextButton");
		Engine.Run(5);
		Assert.Equal(UI.m_screenList.m_missionScreenPath, UI.CurrentPath);
		Assert.Equal("Mission1", Save.CurrentMission);

		for (int i = 0; i < 3; i++)
		{
			// Three zombie kills by the player fill the first quest to 3. A hit that kills nothing
			// but saves a civilian counts only for the second quest.
			Damage(DamageTarget.Player, DamageTarget.Zombie, true);
		}
		Damage(DamageTarget.Player, DamageTarget.Zombie, false, true);
		Assert.Equal(3, Save.MissionSave[0].Progress);
		Assert.Equal(1, Save.MissionSave[1].Progress);

		Click("UIMission(Clone)/Quest3/SkipButton");
		// Skipping the third quest costs 500 of the 1000 cash.
		Assert.Equal(500, Save.SoftCurrency);

		Click("UIPlayerBar(Clone)/Panel/BackButton");
		Engine.Run(3);
		// Passing the missions screen again settles the finished mission: it pays 250 cash (500 to
		// 750) and 150 experience, makes Mission2 current, and opens the reward screen.
		Click("UIAmmo(Clone)/NextButton");
		Engine.Run(5);
		Assert.True(Save.MissionsCompleted["Mission1"]);
		Assert.Equal("Mission2", Save.CurrentMission);
		Assert.Equal(750, Save.SoftCurrency);
		Assert.Equal(150, Save.PlayerExperience);
		Assert.Equal(UI.m_screenList.m_rewardScreenPath, UI.CurrentPath);

		Click("UIReward(Clone)/ContinueButton");
		Engine.Run(5);
		Assert.Equal(UI.m_screenList.m_missionScreenPath, UI.CurrentPath);
		// The replacement mission's first quest shows once the screen returns.
		Assert.Equal("KILL 10 ZOMBIES", GameObject.Find("UIMission(Clone)/Quest1/Text").GetComponent<Text>().text);
	}

	[Fact]
	public void QuestsCountOnlyThePlayersDeedsAndRunQuestsRestartWithEachRun()
	{
		Boot(60);
		// The 300 frames let the return to the menus finish on the missions screen.
		Game.Instance().ReturnToMenus(UI.m_screenList.m_missionScreenPath);
		Engine.Run(300);
		Assert.Equal(UI.m_screenList.m_missionScreenPath, UI.CurrentPath);

		// Only the player's kill of a zombie counts for the first quest. An NPC's kill, the
		// killing of a civilian and a hit that does not kill are all ignored, while the civilian
		// save counts for the second quest.
		Damage(DamageTarget.NPC, DamageTarget.Zombie, true);
		Damage(DamageTarget.Player, DamageTarget.Civilian, true);
		Damage(DamageTarget.Player, DamageTarget.Zombie, false);
		Damage(DamageTarget.Player, DamageTarget.Zombie, true);
		Damage(DamageTarget.Player, DamageTarget.Zombie, false, true);
		Assert.Equal(1, Save.MissionSave[0].Progress);
		Assert.Equal(1, Save.MissionSave[1].Progress);

		// A level start resets the first quest, a per-run quest, but keeps the second quest's
		// progress.
		GameEventManager.Instance.SendGameEvent(GameEventType.LevelStarted);
		Assert.Equal(0, Save.MissionSave[0].Progress);
		Assert.Equal(1, Save.MissionSave[1].Progress);

		OpenMissions();
		Assert.Equal("Mission1", Save.CurrentMission);
		Assert.False(Save.MissionsCompleted.ContainsKey("Mission1"));

		// With 400 cash the third quest's skip, which cost 500 above, is off while the first
		// quest's skip stays on; one frame lets the screen update its buttons.
		GameData.Instance.SoftCurrency = 400;
		Engine.Run(1);
		Assert.False(GameObject.Find("UIMission(Clone)/Quest3/SkipButton").GetComponent<Button>().interactable);
		Assert.True(GameObject.Find("UIMission(Clone)/Quest1/SkipButton").GetComponent<Button>().interactable);
	}

	[Fact]
	public void TheLoginDateGrantsTheDailyRewardOnceADay()
	{
		Boot();
		GameData data = GameData.Instance;
		data.CurrentLoginDate = new DateTime(2030, 5, 1, 9, 30, 0);
		// State 2 with a new date makes the frames pay the first day's 100 (1000 to 1100), count
		// one login day, and queue a DailyCash reward that shows 200 as the next day's cash.
		data.CurrentLoginDateState = 2;
		Engine.Run(60);
		Assert.Equal(1100, Save.SoftCurrency);
		Assert.Equal(1, Save.LoginDays);
		RewardData reward = data.Rewards[data.Rewards.Count - 1];
		Assert.Equal(RewardData.ERewardType.DailyCash, reward.RewardType);
		Assert.Equal(200, reward.DailyNextCash);

		// After a pause and resume, a later time on the same day pays nothing more and queues no
		// second reward.
		Engine.Pause(true);
		Engine.Pause(false);
		Engine.Run(30);
		data.CurrentLoginDate = new DateTime(2030, 5, 1, 18, 0, 0);
		data.CurrentLoginDateState = 2;
		Engine.Run(60);
		Assert.Equal(1100, Save.SoftCurrency);
		Assert.Single(data.Rewards);
	}

	[Fact]
	public void TheLoginStreakGrowsDayByDayRestartsAfterAMissedDayAndCyclesTheTable()
	{
		Boot(5);
		GameData data = GameData.Instance;
		DateTime day = new DateTime(2030, 5, 1);

		// Consecutive days pay 100 and then 200, so two days take cash from 1000 to 1300.
		data.CheckLoginReward(day.AddDays(1));
		data.CheckLoginReward(day.AddDays(2));
		Assert.Equal(2, Save.LoginDays);
		Assert.Equal(1300, Save.SoftCurrency);

		// Missing day 3 restarts the streak at 1, which pays the first 100 again.
		data.CheckLoginReward(day.AddDays(4));
		Assert.Equal(1, Save.LoginDays);
		Assert.Equal(1400, Save.SoftCurrency);

		// Days 5 to 11 take the streak from 2 to 8, paying 200, 300, 400, 500, 750 and 1000. Day 8
		// then starts the table over at 100, so the table has seven entries.
		for (int i = 5; i <= 11; i++)
		{
			data.CheckLoginReward(day.AddDays(i));
		}
		Assert.Equal(8, Save.LoginDays);
		Assert.Equal(1400 + 200 + 300 + 400 + 500 + 750 + 1000 + 100, Save.SoftCurrency);
	}

	[Fact]
	public void AQueuedRewardOpensTheRewardScreenFromThePlayerBarAndReturns()
	{
		Boot(60);
		// A queued episode reward is paid when season 1's level select opens, which shows the
		// reward screen instead.
		GameData.Instance.RewardDesc = Resources.Load<EpisodeDesc>("Desc/Episodes/Episode1");

		OpenSeason1();
		Engine.Run(3);
		Assert.Equal(UI.m_screenList.m_rewardScreenPath, UI.CurrentPath);
		Assert.Empty(GameData.Instance.Rewards);
		// The reward pays 500 cash (1000 to 1500), 200 experience, which is level 2, and the
		// Revolver, and it empties the reward queue. The reward text lists each of these, with
		// carriage returns removed before the comparison.
		Assert.Equal(1500, Save.SoftCurrency);
		Assert.Equal(200, Save.PlayerExperience);
		Assert.NotNull(Game.Instance().Player.GetComponent<Inventory>().GetItem(Resources.Load<ItemDesc>("Desc/Items/Weapons/Revolver")));
		Assert.Equal("+200 XP\nLEVEL 2\n+$500\nRevolver", GameObject.Find("UIReward(Clone)/RewardText").GetComponent<Text>().text.Replace("\r", ""));

		Click("UIReward(Clone)/ContinueButton");
		Engine.Run(2);
		Assert.Equal(UI.m_screenList.m_levelSelectScreenPath, UI.CurrentPath);
	}

	[Fact]
	public void ALockedEpisodeLeadsToTheStoreUntilTheEpisodeBeforeItIsCompleted()
	{
		Boot(60);
		OpenSeason1();
		Text play = GameObject.Find("UILevelSelect(Clone)/EpisodePlaceHolder/PlayButton/Text").GetComponent<Text>();
		Assert.Equal("PLAY", play.text);
		// Episode 2 is locked, so its play button reads UNLOCK and, after the confirm prompt,
		// leads to the store.
		Click("UILevelSelect(Clone)/EpisodePlaceHolder/Episode2Button");
		Assert.Equal("UNLOCK", play.text);
		Click("UILevelSelect(Clone)/EpisodePlaceHolder/PlayButton");
		Click("UIPlayerBar(Clone)/MessagePanel_OkCancel/ButtonOk");
		Assert.Equal(UI.m_screenList.m_storeScreenPath, UI.CurrentPath);
		Engine.Run(150);
		Click("UIPlayerBar(Clone)/Panel/BackButton");
		Engine.Run(2);
		// Coming back rebuilds the level select, so the play text has to be found again.
		Click("UILevelSelect(Clone)/SelectSeason/Season1Button");
		play = GameObject.Find("UILevelSelect(Clone)/EpisodePlaceHolder/PlayButton/Text").GetComponent<Text>();

		GameData.Instance.CurrentEpisode = Resources.Load<EpisodeDesc>("Desc/Episodes/Episode1");
		LevelCompleteTrigger levelEnd = new GameObject("LevelComplete").AddComponent<LevelCompleteTrigger>();
		// Completing Episode1 queues it as the reward and marks Episode2's first unlock; after a
		// second completion the reward pays 300 cash and 300 experience.
		levelEnd.RewardEpisodeComplete();
		Assert.Same(GameData.Instance.CurrentEpisode, GameData.Instance.RewardDesc);
		Assert.Equal(1, PlayerPrefs.GetInt("EPISODE_Episode2firstUnlock"));
		levelEnd.RewardEpisodeComplete();
		Assert.Equal(300, GameData.Instance.RewardDesc.Cash);
		Assert.Equal(300, GameData.Instance.RewardDesc.Experience);

		// Selecting another episode and then Episode2 again refreshes the button, which now reads
		// PLAY.
		Click("UILevelSelect(Clone)/EpisodePlaceHolder/Episode1Button");
		Click("UILevelSelect(Clone)/EpisodePlaceHolder/Episode2Button");
		Assert.Equal("PLAY", play.text);
	}

	// A frame of an episode as the engine plays it: the root motion (RunTests.Pace) and the gunman's shot animation's
	// event as each of his shots begins, which `shots` records (whether the runner was in his cover, and the hit points
	// that the shot took). A player who plays wins a struggle that holds the runner; it returns whether one did.
	static bool Play(bool playing, List<(bool cover, int lost)> shots)
	{
		Controller_Runner runner = Game.Instance().Player;
		GameObject gunmanObject = GameObject.Find("Gunman(Clone)");
		Pawn gunman = gunmanObject == null ? null : gunmanObject.GetComponent<Pawn>();
		// Read before the frame so that a shot is counted only on the frame where the gunman
		// enters his action state, which gives one record per shot.
		bool aiming = gunman != null && gunman.State == PawnFSM.StateAction;
		RunTests.Pace(1);
		if (gunman != null && !aiming && gunman.State == PawnFSM.StateAction)
		{
			int hitPoints = runner.HitPoints;
			// This is the event the shot animation would send; the hit points read before it give
			// what this shot took.
			gunman.SendMessage("PlayMuzzleFlash");
			shots.Add((runner.IsInCover, hitPoints - runner.HitPoints));
		}
		// While the runner struggles, the zombie holding him is taken to be the nearest one in a
		// struggle state.
		Controller_Enemy holding = runner.State is PlayerState_Struggle
			? UnityEngine.Object.FindObjectsOfType<Controller_Enemy>().Where(z => z.State is EnemyState_Struggle).OrderBy(z => Vector3.Distance(z.Position, runner.Position)).FirstOrDefault() : null;
		if (playing && holding != null)
		{
			CombatTests.WinStruggle(holding);
		}
		return holding != null;
	}

	// Played as the physics world plays it (trigger contacts from the boot on): the camera's unlock, a zombie, the
	// checkpoint, the gunman, whose hit out of cover hurts the runner, and the level's end are met on the way, and the
	// gunman falls to the runner's shots.
	[Fact]
	public void TheUnlockedEpisodeIsPlayedToItsEndPastAZombieACheckpointAndTheGunmanItsCompletionUnlocksAndSavesTheNextEpisode()
	{
		// Trigger contacts are turned on before Boot so that the physics world reports them from
		// the start.
		TriggerContacts.Begin();
		Boot(60);
		PlayEpisode1();
		Game game = Game.Instance();
		Assert.False(game.SurvivalMode);
		Assert.Equal("Episode1", GameData.Instance.CurrentEpisode.DescID);
		Transform camera = game.MainCamera.transform, runner = game.Player.transform;
		float lockedX = camera.position.x;
		// For the first 30 paced frames the camera stays locked. After 60 more paced frames and 30
		// plain ones it follows the runner at its follow offset, to two decimals.
		RunTests.Pace(30);
		Assert.Equal(lockedX, camera.position.x);
		RunTests.Pace(60);
		Engine.Run(30);
		Assert.Equal(runner.position.x + game.MainCamera.m_followOffset.x, camera.position.x, 2);

		List<(bool cover, int lost)> shots = new List<(bool, int)>();
		bool zombieMet = false;
		// Plays for up to 900 frames until the gunman shoots the runner outside his cover; the |=
		// keeps the fact that a struggle was met anywhere on the way.
		Until(() => shots.Any(s => !s.cover), 900, () => zombieMet |= Play(true, shots));
		Assert.True(zombieMet);
		// The checkpoint passed on the way saves the runner at x 40, and the first uncovered shot
		// takes 1 hit point.
		Assert.Equal(40f, CheckPointManager.Instance.CheckPointData.PlayerPosition.x);
		Assert.Equal((false, 1), shots.First(s => !s.cover));
		Pawn gunman = GameObject.Find("Gunman(Clone)").GetComponent<Pawn>();
		// The runner's shot kills the gunman within 30 frames.
		WorldTests.Shoot(gunman.gameObject);
		Until(() => gunman.State == PawnFSM.StateDead, 30);
		Assert.Equal(PawnFSM.StateDead, gunman.State);
		Assert.True(gunman.IsDead);

		// The rest of the level is played until the level select opens, with the runner checked as
		// alive every frame; Play is skipped while no run is going.
		Until(() => UI.CurrentPath == UI.m_screenList.m_levelSelectScreenPath, 900, () =>
		{
			if (Game.Instance().GameRunning)
			{
				Play(true, shots);
			}
			Assert.False(Game.Instance().Player != null && Game.Instance().Player.IsDead);
		});
		Assert.Equal(UI.m_screenList.m_levelSelectScreenPath, UI.CurrentPath);
		// Reaching the end clears the checkpoint and writes Episode2's unlock to the save file as
		// 1.
		Assert.Null(CheckPointManager.Instance.CheckPointData);
		float unlocked;
		Assert.True(SaveData.LoadFromFile<PlayerSaveData>().GetScriptSaveValue("EPISODE_Episode2", out unlocked));
		Assert.Equal(1f, unlocked);
	}

	// The player plays past the checkpoint, then stops: a zombie kills the runner, the episode is failed, and Retry
	// starts the level again at the checkpoint, where the camera follows the runner.
	[Fact]
	public void AnEpisodeIsFailedWhenThePlayerStopsPlayingAndItsRetryRestartsTheLevelAtTheLastCheckpoint()
	{
		TriggerContacts.Begin();
		Boot(60);
		PlayEpisode1();
		Controller_Runner runner = Game.Instance().Player;
		List<(bool cover, int lost)> shots = new List<(bool, int)>();
		// Plays until the checkpoint is saved, then stops answering struggles so that a zombie
		// kills the runner.
		Until(() => CheckPointManager.Instance.CheckPointData != null, 900, () => Play(true, shots));
		Until(() => runner.IsDead, 900, () => Play(false, shots));
		Engine.Run(60);
		Assert.Equal(UI.m_screenList.m_gameOverScreenPath, UI.CurrentPath);
		UIGameOver screen = UnityEngine.Object.FindObjectOfType<UIGameOver>();
		Assert.Equal("FAILED!", screen.m_EpisodeTitle.text);

		// Retry reloads Episode1 and puts the runner at the checkpoint's x of 40; after 60 frames
		// the camera follows him, to one decimal.
		Tap(screen.m_retryButton);
		Until(() => SceneManager.GetActiveScene().name == "Episode1" && Game.Instance() != null && Game.Instance().GameRunning, 900);
		Game game = Game.Instance();
		Assert.Equal(40f, game.Player.transform.position.x);
		Engine.Run(60);
		Assert.Equal(40f + game.MainCamera.m_followOffset.x, game.MainCamera.transform.position.x, 1);
	}
}
