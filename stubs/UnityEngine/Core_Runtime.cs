// Stand-in for the Unity engine (UnityEngine): Time, Debug, Application and PlayerPrefs (kept in a file under
// Application.persistentDataPath). Plain: no profiler, no editor.
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
		LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, WSAPlayerX86 = 18, WSAPlayerX64 = 19, WSAPlayerARM = 20, TizenPlayer = 23, PS4 = 25, XboxOne = 27, tvOS = 31, Switch = 32
	}

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }
		public static float realtimeSinceStartup { get; private set; }

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
			unscaledTime += dt;
			// This is the sum of the frame steps, the same as unscaledTime; Unity reads the real
			// clock, so its value also grows while a frame runs.
			realtimeSinceStartup += dt;
		}
		internal static void Reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = 0f; frameCount = 0; timeScale = 1f; }
	}

	public static class Debug
	{
		/// <summary>
		/// Fixed at false here; in Unity it is true in the editor and in development builds.
		/// </summary>
		public static bool isDebugBuild { get { return false; } }
		public static void Log(object message) { Console.Out.WriteLine(message); }
		public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
		public static void LogException(Exception exception, Object context) { LogException(exception); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public static class Application
	{
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				// Taken from the GAME_DATA_PATH variable or a save folder beside the program, and
				// created on each read; Unity builds the path from the company and product names.
				if (string.IsNullOrEmpty(path)) path = Path.Combine(AppContext.BaseDirectory, "save");
				Directory.CreateDirectory(path);
				return path;
			}
		}
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		/// <summary>
		/// Always WindowsPlayer here, whatever system runs the code; Unity reports the platform it
		/// actually runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }
		public static bool isPlaying { get { return true; } }
		public static void Quit() { Engine.Quit(); }
		public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
		public static int loadedLevel { get { return SceneManagement.SceneManager.GetActiveScene().buildIndex; } }
		public static string loadedLevelName { get { return SceneManagement.SceneManager.GetActiveScene().name; } }
		public static bool CanStreamedLevelBeLoaded(string levelName) { return Engine.HasScene(levelName); }
	}

	public static class PlayerPrefs
	{
		class Store { public Dictionary<string, int> ints = new Dictionary<string, int>(); public Dictionary<string, double> floats = new Dictionary<string, double>(); public Dictionary<string, string> strings = new Dictionary<string, string>(); }
		static Store s_store;
		static string s_path;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
		// The file is found when the store is read: the data folder changes only with a new world (Engine.Reset reloads).
		static Store Data
		{
			get
			{
				if (s_store == null)
				{
					s_path = FilePath;
					s_store = File.Exists(s_path) ? JsonMapper.ToObject<Store>(File.ReadAllText(s_path)) : new Store();
				}
				return s_store;
			}
		}
		internal static void Reload() { s_store = null; }

		public static void SetInt(string key, int value) { DeleteKey(key); Data.ints[key] = value; }
		public static void SetFloat(string key, float value) { DeleteKey(key); Data.floats[key] = value; }
		public static void SetString(string key, string value) { DeleteKey(key); Data.strings[key] = value; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { int v; return Data.ints.TryGetValue(key, out v) ? v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { double v; return Data.floats.TryGetValue(key, out v) ? (float)v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { string v; return Data.strings.TryGetValue(key, out v) ? v : defaultValue; }
		public static bool HasKey(string key) { Store d = Data; return d.ints.ContainsKey(key) || d.floats.ContainsKey(key) || d.strings.ContainsKey(key); }
		public static void DeleteKey(string key) { Store d = Data; d.ints.Remove(key); d.floats.Remove(key); d.strings.Remove(key); }
		public static void DeleteAll() { s_store = new Store(); s_path = FilePath; }
		public static void Save()
		{
			if (s_store == null) return;
			File.WriteAllText(s_path, JsonMapper.ToJson(s_store));
		}
	}
}
