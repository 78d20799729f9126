/*
 * Drives a survival run to its end through the real screens and the save it leaves behind. Kill
 * deals a zombie blow past the runner's health. Each test then checks which screen UIManager
 * shows: the continue offer, the game-over summary or the ammo refill. It taps that screen's
 * buttons by name and reads PlayerSaveData and soft currency afterwards. RunLoad waits out a level
 * load, so a test can follow a button that reloads the scene. The last two tests cover pausing:
 * the pause menu, focus loss, a tap panel, purchases and loading.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class RunEndTests : TestWorld
{
	/// <summary>
	/// Shortcuts re-read on every use, so they follow the Game and save of whichever scene is
	/// current, including after a reload.
	/// </summary>
	static UIManager UI { get { return Game.Instance().InterfaceManager; } }
	static UIScreenList Paths { get { return UI.m_screenList; } }
	static PlayerSaveData Save { get { return GameData.Instance.PlayerData; } }

	// A blow that takes the runner 30 below zero, as a zombie's bite does; the dead state starts next frame.
	internal static void Kill(int frames = 2)
	{
		Controller_Runner runner = Game.Instance().Player;
		// The damage is the current health plus 30, so one call is enough from any health; the
		// tests then expect HitPoints to read 0, not -30.
		DamageInfo info = new DamageInfo { AttackerType = DamageTarget.Zombie, VictimType = DamageTarget.Player, DamageAmount = runner.HitPoints + 30 };
		runner.TakeDamage(ref info);
		Engine.Run(frames);
	}

	// Runs frames until the level load has brought up the next scene's Game and the loading screen is gone.
	internal static void RunLoad()
	{
		// Both conditions are needed: the static Loading flag can clear before the loading screen
		// object is gone. The search gives up after 400 frames.
		Until(() => !UILoadingScreen.Loading && Object.FindObjectOfType<UILoadingScreen>() == null, 400);
		Engine.Run(2);
	}

	[Fact]
	public void ADeathOffersTheContinueAndAWatchedVideoRevivesTheRunnerAtFullHealth()
	{
		Game game = RunTests.StartRun();
		// 40 frames at Advance's default 0.25 m a frame put the runner 10 m down the track before
		// he dies.
		RunTests.Advance(40);
		// Ten plays since the last continue, so this death qualifies for the offer; the asserts
		// below show the count drops to 0 and one continue is used up.
		Save.NumPlaysSinceContinue = 10;

		Kill();

		Controller_Runner runner = game.Player;
		Assert.True(runner.IsDead);
		Assert.Equal(0, runner.HitPoints);
		Assert.False(game.GameRunning);
		Assert.Equal(Paths.m_continueToRunScreenPath, UI.CurrentPath);
		Assert.Equal(1, Save.NumToContinues);
		Assert.Equal(0, Save.NumPlaysSinceContinue);
		UIContinueToRunScreen screen = Object.FindObjectOfType<UIContinueToRunScreen>();
		// Watching the video swaps No for Run and disables the video button, so it can't be
		// watched twice.
		Tap(screen, "WatchAdButton");
		Assert.True(screen.RunButton.gameObject.activeSelf);
		Assert.False(screen.NoButton.gameObject.activeSelf);
		Assert.False(screen.WatchAdButton.interactable);

		Tap(screen, "RunButton");
		float distance = game.DistanceTraveled;
		RunTests.Advance(40);

		Assert.False(runner.IsDead);
		Assert.Equal(runner.MaxHitPoints, runner.HitPoints);
		Assert.True(game.GameRunning);
		Assert.True(runner.IsRunning());
		Assert.Equal(Paths.m_hudScreenPath, UI.CurrentPath);
		// After the revive, the 40 frames at 0.25 m each must add exactly 10 m, which shows the
		// runner moves again from where he fell.
		Assert.Equal(distance + 10f, game.DistanceTraveled, 1);
	}

	[Fact]
	public void ADeathWithNoContinueEndsTheRunAndTheGameOverScreenPaysItOutAndSavesIt()
	{
		Game game = WorldTests.Run();
		RunTests.Advance(400);
		for (int i = 0; i < 4; i++)
		{
			// Four primary-weapon kills, only the first a forced headshot, give the expected 4
			// kills and 1 head shot.
			game.OnPlayerKill(null, new DamageInfo { WeaponCategory = EWeaponCategory.Primary, ForceHeadshot = i == 0 });
		}
		game.OnPickUpCash(10);
		int cash = GameData.Instance.SoftCurrency;
		Dictionary<string, float> events = new Dictionary<string, float>();
		// The dictionary keeps only the last value sent under each event name.
		GameEventManager.Instance.BroadcastGameEvent += e => { if (e.Data is AnalyticDesignEventData d) events[d.EventName] = d.EventValue; };

		Kill();

		Assert.Equal(Paths.m_gameOverScreenPath, UI.CurrentPath);
		Assert.Equal(1f, events["survival:end"]);
		Assert.Equal(4f, events["survival:stats:Infected Kills"]);
		Assert.Equal(1f, events["survival:stats:Head shots"]);
		// Advance(400) at 0.25 m a frame is the 100 m reported here and shown as "100.0m".
		Assert.Equal(100f, events["survival:stats:Distance Traveled"]);
		Assert.Equal(60f, events["survival:stats:experience"]);
		UIGameOver screen = Object.FindObjectOfType<UIGameOver>();
		Assert.Equal("100.0m", screen.m_Title.text);
		Assert.Equal("60 XP", screen.m_XP.text);
		Assert.Equal("$80", screen.m_Total.text);
		// The payout is already in the currency while the summary is open, before Next is tapped.
		Assert.Equal(cash + 80, GameData.Instance.SoftCurrency);
		string runner = game.Player.Desc.DescID;

		Tap(screen, "NextButton");
		RunLoad();
		Assert.Equal(Paths.m_gameModeScreenPath, UI.CurrentPath);
		// The asserts after Restart() check that the run's totals survived it, not just the
		// in-memory save.
		Restart();

		Assert.Equal(1, Save.Plays);
		Assert.Equal(1, Save.CharacterPlays[runner]);
		Assert.Equal(4, Save.Kills);
		Assert.Equal(4, Save.PrimaryKills);
		Assert.Equal(100f, Save.TotalDistance, 1);
		Assert.Equal(100, Save.LongestDistance);
		Assert.Equal(100f, Save.Survival_DistanceTraveled, 1);
		Assert.Equal(60, Save.PlayerExperience);
		Assert.Equal(cash + 80, GameData.Instance.SoftCurrency);
		// C0 in en-US gives a dollar sign, thousands separators and no cents, for example 1234
		// reads "$1,234".
		Assert.Equal((cash + 80).ToString("C0", System.Globalization.CultureInfo.CreateSpecificCulture("en-US")), UIPlayerBar.Instance.CashText.text);
	}

	[Theory]
	[InlineData(3, 1, 10, false)]
	[InlineData(3, 9, 10, true)]
	[InlineData(0, 1, 2, false)]
	[InlineData(0, 1, 10, true)]
	public void AContinueComesAfterThreePlaysAtMostThreeTimesInEightHoursAndNoGivesUpTheRun(int continues, int hoursSinceFirst, int plays, bool offered)
	{
		RunTests.StartRun();
		// The first continue of the window is set hoursSinceFirst hours back; rows at 9 hours fall
		// outside the eight-hour window, rows at 1 hour inside it.
		DateTime last = DateTime.Now.AddHours(-hoursSinceFirst);
		Save.NumToContinues = continues;
		Save.LastContinue = last;
		Save.NumPlaysSinceContinue = plays;

		Kill();

		Assert.Equal(offered ? Paths.m_continueToRunScreenPath : Paths.m_gameOverScreenPath, UI.CurrentPath);
		// Worked rows: (3,1,10) is refused and the plays stay at 10, because the count only grows
		// while fewer than three continues are used. (0,1,2) is refused and rises to 3. Offered
		// rows reset it to 0.
		Assert.Equal(offered ? 0 : (continues < 3 ? plays + 1 : plays), Save.NumPlaysSinceContinue);
		// (3,9,10) opens a new window, so the count restarts at 1 and LastContinue moves; (0,1,10)
		// stays in the old window and goes from 0 to 1.
		Assert.Equal(offered ? (hoursSinceFirst >= 8 ? 1 : continues + 1) : continues, Save.NumToContinues);
		Assert.Equal(offered && hoursSinceFirst >= 8, Save.LastContinue != last);
		if (offered)
		{
			Tap(Object.FindObjectOfType<UIContinueToRunScreen>(), "NoButton");
			Assert.Equal(Paths.m_gameOverScreenPath, UI.CurrentPath);
			// Declining leaves the runner dead and records the run as exactly one play.
			Assert.True(Game.Instance().Player.IsDead);
			Assert.Equal(1, Save.Plays);
		}
	}

	[Theory]
	[InlineData(0f, "$125", "$180")]
	[InlineData(0.5f, "1.5X $188", "$243")]
	[InlineData(1f, "2X $250", "$305")]
	public void ThePayoutTruncatesEachTermAndIsPaidOnceEvenWhenTheSummaryOpensAgain(float multiple, string distanceCash, string total)
	{
		Game game = RunTests.StartRun();
		int cash = GameData.Instance.SoftCurrency;
		game.DistanceTraveled = 250.7f;
		game.DistanceCashMulitple = multiple;
		game.PlayerExperience = 7;
		game.CashPickedUp = 40;
		game.ZombieKills = game.DestructableDestroyed = 3;
		game.Rescues = game.KillFrenzy = game.KillStreak = game.SharpShooter = game.BeatDown = 1;

		Kill();
		UIGameOver screen = Object.FindObjectOfType<UIGameOver>();
		// The summary is left for the stats screen and opened again from it, so the currency check
		// below shows the payout wasn't added a second time.
		Tap(screen, "StatsButton");
		Assert.Equal(Paths.m_statsScreenPath, UI.CurrentPath);
		Tap(Object.FindObjectOfType<UIScreen_Stats>(), "NextButton");

		screen = Object.FindObjectOfType<UIGameOver>();
		Assert.Equal("250.7m", screen.m_Title.text);
		Assert.Equal("205 XP", screen.m_XP.text);
		Assert.Equal("$40", screen.m_ChaosCash.text);
		Assert.Equal("$15", screen.m_ZombieHunterCash.text);
		// The rows differ only in the distance term; each total is that term plus $55, the $40 and
		// $15 terms above.
		Assert.Equal(distanceCash, screen.m_DistanceCash.text);
		Assert.Equal(total, screen.m_Total.text);
		Assert.Equal(cash + int.Parse(total.Substring(1)), GameData.Instance.SoftCurrency);
		Assert.Equal(205, Save.PlayerExperience);
		Assert.Equal(2, Save.PlayerLevel);
		Assert.Equal(1, Save.Plays);
		Assert.Equal(3, Save.Kills);
		Assert.Equal(3, Save.Survival_ZombieKillCount);
		// The 250.7 m run is stored as the whole number 250.
		Assert.Equal(250, Save.LongestDistance);
	}

	[Fact]
	public void TheRefillBuysTheMissingAmmoWithCashAndReloadsStraightIntoARun()
	{
		Game game = RunTests.StartRun();
		Controller_Runner runner = game.Player;
		runner.PrimaryWeapon.Ammo.Quantity = runner.PrimaryWeapon.MaxAmmo - 10;
		runner.SecondaryWeapon.Ammo.Quantity = runner.SecondaryWeapon.MaxAmmo - 4;
		runner.CurrentAccessory.Quantity = runner.CurrentAccessory.MaxCount - 1;
		Kill();
		int cash = GameData.Instance.SoftCurrency;
		UIGameOver2 refill = Object.FindObjectOfType<UIGameOver2>();
		// 10 primary rounds, 4 secondary rounds and one accessory are missing, priced together at
		// $50.
		Assert.Equal("$50", refill.m_RetryCash.text);

		Tap(refill, "ReloadButton");
		Assert.Equal(cash - 50, GameData.Instance.SoftCurrency);
		RunLoad();
		Until(() => Game.Instance().GameRunning, 60);

		runner = Game.Instance().Player;
		Assert.True(Game.Instance().GameRunning);
		Assert.Equal(Paths.m_hudScreenPath, UI.CurrentPath);
		Assert.Equal(runner.PrimaryWeapon.MaxAmmo, runner.PrimaryWeapon.Ammo.Quantity);
		Assert.Equal(runner.SecondaryWeapon.MaxAmmo, runner.SecondaryWeapon.Ammo.Quantity);
		Assert.Equal(runner.CurrentAccessory.MaxCount, runner.CurrentAccessory.Quantity);
		// Still only 50 less after the reload and the new run's start, so the refill was charged
		// once.
		Assert.Equal(cash - 50, GameData.Instance.SoftCurrency);
	}

	// A run started by taps: the HUD's pause button and a focus loss show the pause menu, whose Resume goes on and
	// whose Quit leaves through the loading screen for the menus; under a tap panel (the tutorial) the menu stays hidden.
	[Fact]
	public void ThePauseMenuShowsOnAPauseResumesAndQuitsToTheMenusButNotUnderATapPanel()
	{
		Game game = RunTests.StartRun();
		RunTests.Advance(40);
		Transform pause = RunTests.Hud<Transform>("Pause"), menu = pause.Find("Menu");
		float distance = game.DistanceTraveled, time = Time.time;

		Tap(pause, "PauseButton", 30);
		Assert.Equal(0f, Time.timeScale);
		// With timeScale at 0, Time.time stands still and no distance is added.
		Assert.Equal(time, Time.time);
		Assert.Equal(distance, game.DistanceTraveled);
		Tap(pause, "Menu/ResumeButton");
		Assert.False(menu.gameObject.activeSelf);
		RunTests.Advance(10);
		Assert.True(game.DistanceTraveled > distance);
		// A focus loss and regain brings the menu back, so Resume has to be tapped again.
		Engine.Pause(true);
		Engine.Pause(false);
		Tap(pause, "Menu/ResumeButton");
		Assert.False(game.IsPaused);
		Assert.Equal(1f, Time.timeScale);

		// The level script's ShowScreen trigger opens the tutorial's tap panel.
		WorldTests.Touch(WorldTests.PlaceAhead("Triggers/LevelScripts").transform.Find("ShowScreen"), game.Player);
		Engine.Run(2);
		Tap(pause, "PauseButton");
		Engine.Pause(true);
		Engine.Pause(false);
		// The game is paused under the panel, but the menu stays hidden; tapping the panel is what
		// resumes.
		Assert.True(game.IsPaused);
		Assert.False(menu.gameObject.activeSelf);
		Tap(GameObject.Find("UITutorial(Clone)").transform);
		Assert.False(game.IsPaused);

		// The reduced ammo is read again from the runner in the reloaded scene at the end.
		game.Player.PrimaryWeapon.Ammo.Quantity = 10;
		Tap(pause, "PauseButton");
		Tap(pause, "Menu/QuitButton", 0);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(game.IsPaused);
		Assert.Equal(Paths.m_loadingScreenPath, UI.CurrentPath);
		RunLoad();
		Assert.NotSame(game, Game.Instance());
		Assert.False(Game.Instance().GameRunning);
		Assert.Equal(0f, Game.Instance().DistanceTraveled);
		Assert.Equal(Paths.m_gameModeScreenPath, UI.CurrentPath);
		Assert.Equal(10, Game.Instance().Player.PrimaryWeapon.Ammo.Quantity);
	}

	[Fact]
	public void OnlyARunningGamePausesAFocusLossPausesWithoutResumingAndPausedTimeStaysStopped()
	{
		Boot();
		Game game = Game.Instance();
		List<GameEventType> events = Events();
		// On the menu, with no run going, neither PauseGame nor a focus loss pauses.
		game.PauseGame();
		Engine.Pause(true);
		Assert.False(game.IsPaused);
		Assert.Equal(1f, Time.timeScale);
		Engine.Pause(false);

		RunTests.BeginRun();
		game.IsPurchasing = true;
		// A focus loss during a purchase is ignored.
		game.OnApplicationPause(true);
		Assert.False(game.IsPaused);
		game.IsPurchasing = false;
		Engine.Pause(true);
		Assert.True(game.IsPaused);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(0f, AudioListener.volume);
		Assert.Single(events, GameEventType.GamePaused);
		// Forcing timeScale back to 1 is undone by the next step while paused.
		Time.timeScale = 1f;
		Engine.Step(1f / 30f);
		Assert.Equal(0f, Time.timeScale);
		Engine.Pause(false);
		// Regaining focus brings the sound back but leaves the game paused until PauseGame(false).
		Assert.True(game.IsPaused);
		Assert.Equal(1f, AudioListener.volume);

		game.PauseGame(false);
		Assert.False(game.IsPaused);
		Assert.Equal(1f, Time.timeScale);
		Assert.Single(events, GameEventType.GameResumed);
		game.IsLoading = true;
		// While loading, the focus loss doesn't pause at once; the pause lands on the next step.
		game.OnApplicationFocus(false);
		Assert.False(game.IsPaused);
		Engine.Step(1f / 30f);
		Assert.True(game.IsPaused);
	}
}
