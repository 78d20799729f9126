// Stand-in for the Unity engine (UnityEngine.SceneManagement): scene loading through the builders that the host registers.
using UnityEngine;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		readonly string m_name;
		readonly int m_buildIndex;
		internal Scene(string name, int buildIndex) { m_name = name; m_buildIndex = buildIndex; }
		public string name { get { return m_name ?? ""; } }
		public int buildIndex { get { return m_name == null ? -1 : m_buildIndex; } }
	}

	public static class SceneManager
	{
		internal static Scene s_active;
		public static Scene GetActiveScene() { return s_active; }
		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.QueueSceneLoad(sceneName, mode); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Engine.QueueSceneLoad(sceneName, mode); }
	}
}
