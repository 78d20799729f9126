using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RunTests : TestWorld
{
	// Starts the game on its main menu, then a survival run (BeginRun).
	internal static Game StartRun()
	{
		Boot();
		return BeginRun();
	}

	// From the main menu or a screen on the way, a survival run started by the player's taps (the survival panel's
	// Play, then Next on the gear, ammo, mission and boost screens from the one open); returns once the runner runs
	// (GameRunning, input unlocked, the HUD open).
	internal static Game BeginRun()
	{
		System.Type[] screens = { typeof(UIScreen_Survival), typeof(UIAmmoScreen), typeof(UIMissionScreen), typeof(UIBoostScreen) };
		if (!screens.Any(s => Object.FindObjectOfType(s) != null))
		{
			MenuTests.OpenGear();
		}
		foreach (System.Type screen in screens.SkipWhile(s => Object.FindObjectOfType(s) == null))
		{
			Tap((Component)Object.FindObjectOfType(screen), "NextButton");
		}
		Until(() => Game.Instance().GameRunning, 10);
		Engine.Run(2);
		return Game.Instance();
	}

	// The engine's part of running frames: the runner's animator gives `step` metres of root motion along the
	// track (+x) and the engine calls OnAnimatorMove, then the frame runs.
	internal static void Advance(int frames, float step = 0.25f)
	{
		Controller_Runner runner = Game.Instance().Player;
		Animator animator = runner.GetComponent<Animator>();
		for (int i = 0; i < frames; i++)
		{
			Engine.SetRootMotion(animator, new Vector3(step, 0f, 0f), Quaternion.identity);
			runner.SendMessage("OnAnimatorMove");
			Engine.Step(1f / 30f);
		}
	}

	// The engine's part of frames at run pace: the runner's root motion (0.25 m a frame while he runs or crouches
	// along a cover, none while he stands, struggles or lies dead), a fleeing civilian's, towards its place beside
	// its target, and a chasing zombie's, ahead at its top speed in metres a second.
	internal static void Pace(int frames)
	{
		for (int i = 0; i < frames; i++)
		{
			foreach (Controller_Enemy zombie in Object.FindObjectsOfType<Controller_Enemy>().Where(z => z.State is EnemyState_Chase))
			{
				zombie.transform.position += zombie.transform.forward * zombie.MaxSpeed / 30f;
			}
			foreach (Controller_NPC civilian in Object.FindObjectsOfType<Controller_NPC>().Where(n => n.State is NPCState_Flee && n.m_fleeTarget != null))
			{
				Vector3 place = civilian.m_fleeTarget.position + civilian.m_offsetFromPlayer - civilian.transform.position;
				civilian.transform.position += place.normalized * Mathf.Min(0.25f, place.magnitude);
			}
			Controller_Runner runner = Game.Instance().Player;
			Advance(1, runner.IsRunning() || runner.IsInCover ? 0.25f : 0f);
		}
	}

	// A part of the HUD.
	internal static T Hud<T>(string path) where T : Component
	{
		return Object.FindObjectOfType<UIDistance>().transform.parent.Find(path).GetComponent<T>();
	}

	static float[] ActiveChunkXs()
	{
		return Object.FindObjectsOfType<EnvironmentChunk>().Select(c => c.transform.position.x).OrderBy(x => x).ToArray();
	}

	[Fact]
	public void ARunStreamsTheTrackCountsTheDistanceAndTheHudReadsIt()
	{
		Boot();
		GameData.Instance.PlayerData.SetSurvivalBestDistance(250f, 250f);
		GameData.Instance.SaveInternal();
		Game game = BeginRun();
		UIManager ui = game.InterfaceManager;
		Assert.Equal(ui.m_screenList.m_hudScreenPath, ui.CurrentPath);
		Assert.True(game.Player.IsRunning());
		Assert.False(game.InputManager.Locked);
		GameObject first = Object.FindObjectsOfType<EnvironmentChunk>().First(c => c.transform.position.x == 0f).gameObject;

		Advance(600);

		Assert.Equal(150f, game.DistanceTraveled, 1);
		Assert.Equal(new float[] { 80f, 120f, 160f }, ActiveChunkXs());
		Assert.True(first == null);
		Assert.Equal("150.0 m", Hud<Text>("Distance").text);
		Assert.Equal("BEST: 250.0 m", Hud<Text>("DistanceBest").text);
		Assert.Equal("$0", Hud<Text>("Cash/TotalCash").text);
		Assert.Equal(1f, Hud<Slider>("Health").value);
		Assert.Equal(game.Player.CurrentWeapon.CurrentClip.ToString(), Hud<Text>("AmmoPanel/CurrentWeaponButton/ClipText").text);
	}

	[Fact]
	public void AReloadPassingStartGameGoesThroughTheLoadingScreenIntoARun()
	{
		Boot();
		Game.Instance().LoadLevel(GameHost.MenuScene, "StartGame");
		Assert.NotNull(Object.FindObjectOfType<UILoadingScreen>());
		Engine.Run(120);
		Assert.False(Game.Instance().GameRunning);
		Assert.True(UILoadingScreen.Loading);

		Engine.Run(90);

		Assert.False(UILoadingScreen.Loading);
		Assert.Null(Object.FindObjectOfType<UILoadingScreen>());
		Assert.True(Game.Instance().GameRunning);
		Assert.Equal(Game.Instance().InterfaceManager.m_screenList.m_hudScreenPath, Game.Instance().InterfaceManager.CurrentPath);
	}

	[Fact]
	public void TheTrackKeepsOnePieceBehindAndOneAheadAndIntensityRisesEveryFrequencyPieces()
	{
		Boot(0); // the menu scene is built and its first pieces load at the default frequency 1
		EnvironmentManager environment = Game.Instance().EnvironmentManager;
		environment.IntensificationFrequency = 2;
		int intensity = EncounterManager.Intensity, loaded = intensity - environment.StartingIntensity;
		Engine.Run(30);
		BeginRun();
		Advance(10, 0.5f);

		for (int k = 1; k <= 6; k++)
		{
			Advance(80, 0.5f);
			Assert.Equal(new float[] { 40f * (k - 1), 40f * k, 40f * (k + 1) }, ActiveChunkXs());
			Assert.Equal(40f * k, environment.CurrentChunk.PrefabObject.transform.position.x);
			Assert.Equal(intensity + (k + 3) / 2 - loaded / 2, EncounterManager.Intensity);
		}
	}

	[Theory]
	[InlineData(false, false)]
	[InlineData(true, false)]
	[InlineData(true, true)]
	public void ALandmarkFollowsEveryThreePiecesOnceItsEpisodeIsUnlockedAndNotRemoved(bool unlocked, bool removed)
	{
		Boot();
		EpisodeDesc episode = GameData.Instance.ChapterDesc.m_landmarkPrefabs[0].EpisodeDesc;
		if (unlocked)
		{
			GameData.Instance.PlayerData.SetScriptSaveValue(episode.UnlockPrefString, 1f);
		}
		PlayerPrefs.SetInt(episode.levelName + "removeFromChunk", removed ? 1 : 0);
		BeginRun();
		Advance(10, 0.5f);

		Dictionary<float, string> placed = new Dictionary<float, string>();
		for (int i = 0; i < 32; i++)
		{
			Advance(40, 0.5f);
			foreach (EnvironmentChunk chunk in Object.FindObjectsOfType<EnvironmentChunk>())
			{
				placed[chunk.transform.position.x] = chunk.name;
			}
		}

		Assert.Equal(Enumerable.Range(0, 18).Select(i => 40f * i), placed.Keys.OrderBy(x => x));
		float[] landmarks = placed.Where(p => p.Value.StartsWith("Landmark_")).Select(p => p.Key).OrderBy(x => x).ToArray();
		Assert.Equal(unlocked && !removed ? new float[] { 120f, 280f, 440f, 600f } : new float[0], landmarks);
	}
}
