using System;
using System.IO;
using System.Linq;
using Lanverex;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

public class BootTests : TestWorld
{
	static string Scene { get { return SceneManager.GetActiveScene().name; } }
	static UIManager UI { get { return Game.Instance().InterfaceManager; } }

	// The engine opens the build's first scene, which holds the boot object; the game's own scenes are registered.
	static T Boot<T>(string path) where T : Component
	{
		GameHost.Register();
		return Object.Instantiate(Resources.Load<GameObject>(path)).GetComponent<T>();
	}

	static bool Shown(Component root, string child) { return root.transform.Find(child).gameObject.activeSelf; }

	static void Touch()
	{
		Engine.Touch(TouchPhase.Began, Vector3.zero);
		Engine.Step(1f / 30f);
	}

	static HandheldMoviePlayer Movie(string path, bool playOnStart)
	{
		GameObject go = new GameObject("Movie");
		go.SetActive(false);
		HandheldMoviePlayer movie = go.AddComponent<HandheldMoviePlayer>();
		movie.Path = path;
		movie.PlayOnStart = playOnStart;
		go.SetActive(true);
		return movie;
	}

	[Fact]
	public void TheSplashLoadsTheMenuSceneAfterItsDelay()
	{
		UIScreen_Splash splash = Boot<UIScreen_Splash>("UI/Screens/UISplash");
		Engine.Run(295);
		Assert.True(splash != null);
		Assert.False(Shown(splash, "Bar"));

		Engine.Run(10);
		Assert.Equal(GameHost.MenuScene, Scene);
		Assert.True(splash == null);
		Engine.Run(60);
		Assert.Equal(UI.m_screenList.m_mainMenuScreenPath, UI.CurrentPath);
	}

	[Fact]
	public void AKeyOnTheSplashIsIgnoredUntilTheSkipDelayThenLoadsTheMenuScene()
	{
		UIScreen_Splash splash = Boot<UIScreen_Splash>("UI/Screens/UISplash");
		Engine.Run(30);
		Touch();
		Engine.Run(2);
		Assert.False(Shown(splash, "Bar"));

		Engine.Run(15);
		Touch();
		Assert.True(Shown(splash, "Bar") && Shown(splash, "Progress") && Shown(splash, "Status"));
		Assert.False(Shown(splash, "Logo"));
		Engine.Step(1f / 30f);
		Assert.Equal(GameHost.MenuScene, Scene);
		Assert.True(splash == null);
	}

	[Fact]
	public void TheLevelEndMovieReportsDoneAndTheLevelCompletesAndReturnsToTheMenus()
	{
		Boot(60);
		ProgressTests.PlayEpisode1();
		LevelCompleteTrigger levelEnd = Object.FindObjectOfType<LevelCompleteTrigger>();
		GameObject movie = Object.Instantiate(Resources.Load<GameObject>("Movies/EpisodeEnd"));
		levelEnd.MovieWhenDone = movie.GetComponent<FullscreenMovie>();

		WorldTests.Touch(levelEnd, Game.Instance().Player);
		Until(() => movie == null, 120);
		Assert.True(movie == null);
		Assert.Equal(1, PlayerPrefs.GetInt("Episode2IsUnlocked"));
		Until(() => Game.Instance() != null && UI.CurrentPath == UI.m_screenList.m_levelSelectScreenPath, 900);
		Assert.Equal(UI.m_screenList.m_levelSelectScreenPath, UI.CurrentPath);
	}

	[Fact]
	public void TheBootupMoviePlaysAndIsMarkedSeenThenTheMenuSceneLoads()
	{
		Boot<BootupAnimation>("Boot/BootupAnimation");
		Engine.Run(2);
		Assert.Equal(1, PlayerPrefs.GetInt("MovieIntro.mp4"));
		Assert.Equal(GameHost.MenuScene, Scene);
		Engine.Run(60);
		Assert.Equal(UI.m_screenList.m_mainMenuScreenPath, UI.CurrentPath);
	}

	[Fact]
	public void OffAndroidTheObbDownloaderDownloadsNothingAndLoadsTheMenuSceneASecondLater()
	{
		OBB_Downloader obb = Boot<OBB_Downloader>("Boot/OBB_Downloader");
		Engine.Run(1);
		Assert.True(obb.DownloadComplete && obb.LoadingNextLevel);
		Assert.False(obb.DownloadStarted || obb.DeletedOldOBBs);
		Engine.Run(25);
		Assert.NotEqual(GameHost.MenuScene, Scene);
		Engine.Run(10);
		Assert.Equal(GameHost.MenuScene, Scene);
	}

	[Fact]
	public void OffAndroidThePluginHidesThePromptGetsNoDeviceInfoAndTakesADenialAsNeverAskAgain()
	{
		Boot(2);
		AndoridBuddyInit init = Object.Instantiate(Resources.Load<GameObject>("Boot/AndroidBuddyInit")).GetComponent<AndoridBuddyInit>();
		Assert.False(init.SetPermission.activeSelf);
		new GameObject("SampleRunner").AddComponent<SampleRunner>();
		Engine.Run(90);

		AndroidBuddy buddy = AndroidBuddy.Instance;
		Assert.Null(buddy.AppVersionName);
		Assert.Null(buddy.AndroidId);
		Assert.Null(buddy.GoogleAdvertisingId);
		string[] log = Log(() => buddy.AndroidPermissionCallback(
			"{\"Permission\":\"android.permission.CAMERA\",\"RawStatus\":-1}|{\"Permission\":\"android.permission.GET_ACCOUNTS\",\"RawStatus\":0}"));
		Assert.Contains("Permission: android.permission.CAMERA, Result: PERMISSION_DENIED (-1), CanNotAskAgain: True", log);
		Assert.Contains("Permission: android.permission.GET_ACCOUNTS, Result: PERMISSION_GRANTED (0), CanNotAskAgain: False", log);

		SceneManager.LoadScene(GameHost.MenuScene);
		Engine.Run(2);
		Assert.True(init == null);
		Assert.Same(buddy, AndroidBuddy.Instance);
	}

	[Fact]
	public void AMoviesPathEndsInMp4AndItIsMarkedSeenOncePlayed()
	{
		HandheldMoviePlayer first = Movie("Intro", false);
		Engine.Run(1);
		Assert.Equal("Intro.mp4", first.Path);
		Assert.Equal(0, PlayerPrefs.GetInt("MovieIntro.mp4"));
		string events = "";
		first.BeforeMovieEvent = () => events += "before ";
		first.AfterMovieEvent = () => events += "after";
		first.Play();
		Assert.Equal("before after", events);

		Assert.Equal(1, PlayerPrefs.GetInt("MovieIntro.mp4"));
		Movie("Outro.MP4", true);
		Engine.Run(1);
		Assert.Equal(1, PlayerPrefs.GetInt("MovieOutro.MP4"));
	}

	[Fact]
	public void AHeldMovieReportsDoneBeforeItsHoldAndARemoteClipThatFailsToDownloadStillPlays()
	{
		int started = 0, done = 0;
		Action onStarted = () => started++, onDone = () => done++;
		FullscreenMovie.OnMovieClipsStarted += onStarted;
		FullscreenMovie.OnMovieClipsDone += onDone;
		try
		{
			GameObject go = Object.Instantiate(Resources.Load<GameObject>("Movies/EpisodeEnd"));
			FullscreenMovie movie = go.GetComponent<FullscreenMovie>();
			movie.HoldFadeTime = 1f;
			movie.Clips = new[] { new FullscreenMovie.MovieClip { url = "http://127.0.0.1:1/clip.mp4" } };
			go.SetActive(true);
			Engine.Run(2);
			Assert.Equal(1, started);
			Assert.Equal(1, done);
			Assert.False(File.Exists(Path.Combine(DataPath, "your-video-file.mp4")));
			Engine.Run(30);
			Assert.True(go != null);
			Engine.Run(10);
			Assert.True(go == null);
			Assert.Equal(1, done);
		}
		finally
		{
			FullscreenMovie.OnMovieClipsStarted -= onStarted;
			FullscreenMovie.OnMovieClipsDone -= onDone;
		}
	}

	[Fact]
	public void WithNoLevelNamedTheBootObjectsFinishButLoadNothing()
	{
		GameHost.Register();
		GameObject boot = new GameObject("Boot");
		boot.SetActive(false);
		BootupAnimation intro = boot.AddComponent<BootupAnimation>();
		intro.Path = "Intro";
		intro.LevelToLoad = "";
		OBB_Downloader obb = boot.AddComponent<OBB_Downloader>();
		boot.SetActive(true);
		Engine.Run(60);
		Assert.Equal(1, PlayerPrefs.GetInt("MovieIntro.mp4"));
		Assert.True(obb.DownloadComplete);
		Assert.False(obb.LoadingNextLevel);
		Assert.True(boot != null);
		Assert.Equal("", Scene);
	}
}
