using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A fresh engine world and an empty data folder for each test.
public abstract class TestWorld : IDisposable
{
	protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	protected TestWorld()
	{
		Directory.CreateDirectory(DataPath);
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
		Engine.Reset();
		// A new process starts with no level load under way (a test that ended during one, its loading screen
		// still holding, would otherwise make the next run wait for it), the actors' awareness off and no checkpoint
		// manager (the last world's, destroyed, would still hold its checkpoint).
		UILoadingScreen.Loading = false;
		AwarenessManager.AwarenessEnabled = false;
		typeof(CheckPointManager).GetField("m_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		// The time server and the connection check refuse at once (a closed loopback port), as when offline.
		GameData.TimeServer = "127.0.0.1";
		GameData.TimeServerPort = 1;
		NetworkHelp.ConnectionCheckUrl = "http://127.0.0.1:1/";
		// One seed for every test, so a test's rolls are the same on every run.
		UnityEngine.Random.InitState(1);
	}

	// The game started from its boot scene, whose splash gives way to the menu scene: its main menu after 30 frames
	// unless told.
	protected static void Boot(int frames = 30)
	{
		GameHost.Start();
		Until(() => SceneManager.GetActiveScene().name == GameHost.MenuScene, 400);
		Engine.Run(frames);
	}

	// A few more frames, then the process ends and a new one starts the game again on what it saved.
	protected static void Restart()
	{
		Engine.Run(70);
		Engine.Reset();
		Boot();
	}

	// Runs frames until done holds, at most the given number; a step runs first each frame when given.
	protected static void Until(Func<bool> done, int frames, Action step = null)
	{
		for (int i = 0; i < frames && !done(); i++)
		{
			step?.Invoke();
			Engine.Step(1f / 30f);
		}
	}

	// The player's tap on a button (the component's own object, or the child at path), and the frames after it:
	// a player reaches only a button that is shown and interactable.
	protected static void Tap(Component root, string path = "", int frames = 3)
	{
		Button button = (path == "" ? root.transform : root.transform.Find(path)).GetComponent<Button>();
		Assert.True(button.gameObject.activeInHierarchy && button.interactable, "button not shown or not interactable: " + button.name);
		button.onClick.Invoke();
		Engine.Run(frames);
	}

	// The game events sent from now on.
	protected static List<GameEventType> Events()
	{
		List<GameEventType> events = new List<GameEventType>();
		GameEventManager.Instance.BroadcastGameEvent += e => events.Add(e.EventType);
		return events;
	}

	// The data of the events of one type sent from now on.
	protected static List<T> Events<T>(GameEventType type)
	{
		List<T> events = new List<T>();
		GameEventManager.Instance.BroadcastGameEvent += e => { if (e.EventType == type) events.Add((T)e.Data); };
		return events;
	}

	// The log lines written while the action runs.
	protected static string[] Log(Action action)
	{
		StringWriter log = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(log);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(console);
		}
		return log.ToString().Split('\n').Select(l => l.Trim()).ToArray();
	}

	public virtual void Dispose()
	{
		Engine.Reset();
		Directory.Delete(DataPath, true);
	}
}
