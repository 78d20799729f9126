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

	/// <summary>
	/// A missing child makes Find return null, so the check throws instead of reading as hidden.
	/// </summary>
	static bool Shown(Component root, string child) { return root.transform.Find(child).gameObject.activeSelf; }

	/// <summary>
	/// The touch is only handled once a frame runs, so each tap steps one frame at 30 per second.
	/// </summary>
	static void Touch()
	{
		Engine.Touch(TouchPhase.Began, Vector3.zero);
		Engine.Step(1f / 30f);
	}

	/// <summary>
	/// The object stays inactive while Path and PlayOnStart are set, so its start-up code sees both
	/// values when it is activated.
	/// </summary>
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
	public void AKeyOnTheSplashIsIgnoredUntilTheSkipDelayThenLoadsTheMenuScene()
	{
		GameHost.Start();
		Engine.Run(30);
		UIScreen_Splash splash = Object.FindObjectOfType<UIScreen_Splash>();
		// This tap comes before the skip delay has passed, so the splash ignores it and the
		// progress bar stays hidden.
		Touch();
		Engine.Run(2);
		Assert.False(Shown(splash, "Bar"));

		Engine.Run(15);
		Touch();
		// Once the delay is over, a tap swaps the logo for the bar at once, and the menu scene
		// loads on the next frame.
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
		// Game.Instance() is checked first because the return to the menus reloads the scene, and
		// for a while there may be no game.
		Until(() => Game.Instance() != null && UI.CurrentPath == UI.m_screenList.m_levelSelectScreenPath, 900);
		Assert.Equal(UI.m_screenList.m_levelSelectScreenPath, UI.CurrentPath);
	}

	[Fact]
	public void OffAndroidThePluginHidesThePromptGetsNoDeviceInfoAndTakesADenialAsNeverAskAgain()
	{
		GameHost.Start();
		Engine.Run(2);
		AndoridBuddyInit init = Object.FindObjectOfType<AndoridBuddyInit>();
		Assert.False(init.SetPermission.activeSelf);
		new GameObject("SampleRunner").AddComponent<SampleRunner>();
		Engine.Run(90);

		AndroidBuddy buddy = AndroidBuddy.Instance;
		Assert.Null(buddy.AppVersionName);
		Assert.Null(buddy.AndroidId);
		Assert.Null(buddy.GoogleAdvertisingId);
		// Each permission answer is a JSON object, and the answers are separated by '|'; RawStatus
		// -1 is a denial and 0 is a grant.
		string[] log = Log(() => buddy.AndroidPermissionCallback(
			"{\"Permission\":\"android.permission.CAMERA\",\"RawStatus\":-1}|{\"Permission\":\"android.permission.GET_ACCOUNTS\",\"RawStatus\":0}"));
		Assert.Contains("Permission: android.permission.CAMERA, Result: PERMISSION_DENIED (-1), CanNotAskAgain: True", log);
		Assert.Contains("Permission: android.permission.GET_ACCOUNTS, Result: PERMISSION_GRANTED (0), CanNotAskAgain: False", log);

		Until(() => Scene == GameHost.MenuScene, 400);
		Assert.True(init == null);
		Assert.Same(buddy, AndroidBuddy.Instance);
	}

	[Fact]
	public void AMoviesPathEndsInMp4AndItIsMarkedSeenOncePlayed()
	{
		// A path without an extension gets ".mp4", and the seen flag is saved under "Movie" plus
		// that full path.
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
		// Its hidden controls hold the first time; seen once, a tap may cancel it.
		Assert.Equal(FullScreenMovieControlMode.Hidden, first.Controls);
		Assert.Equal(FullScreenMovieControlMode.CancelOnInput, Movie("Intro", false).Controls);
		// An uppercase extension is kept as it is, and a movie that plays on start is marked seen
		// after one frame.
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
		// The movie events are static, so the handlers are removed in finally to keep them from
		// counting in other tests.
		try
		{
			GameObject go = Object.Instantiate(Resources.Load<GameObject>("Movies/EpisodeEnd"));
			FullscreenMovie movie = go.GetComponent<FullscreenMovie>();
			movie.HoldFadeTime = 1f;
			// Nothing listens on loopback port 1, so the download fails, yet the clip still
			// reports started and done.
			movie.Clips = new[] { new FullscreenMovie.MovieClip { url = "http://127.0.0.1:1/clip.mp4" } };
			go.SetActive(true);
			Engine.Run(2);
			Assert.Equal(1, started);
			Assert.Equal(1, done);
			Assert.False(File.Exists(Path.Combine(DataPath, "your-video-file.mp4")));
			// With HoldFadeTime at 1 s, the object outlasts 30 frames, is gone within 10 more, and
			// does not report done a second time.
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
}
