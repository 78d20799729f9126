using System;
using System.IO;
using System.Linq;
using UnityEngine;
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
		// A new process starts with no level load under way; a test that ended during one (its loading screen
		// still holding) would otherwise make the next run wait for it.
		UILoadingScreen.Loading = false;
		// One seed for every test, so a test's rolls are the same on every run.
		UnityEngine.Random.InitState(1);
	}

	// The player's tap on a button (the component's own object, or the child at path), and the frames after it.
	protected static void Tap(Component root, string path = "")
	{
		(path == "" ? root.transform : root.transform.Find(path)).GetComponent<Button>().onClick.Invoke();
		Engine.Run(3);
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
