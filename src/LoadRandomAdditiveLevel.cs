/*
 * On Awake, additively loads one scene picked at random from RandomLevels; the integer
 * Random.Range excludes its maximum, so the index always stays valid.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadRandomAdditiveLevel : MonoBehaviour
{
	public string[] RandomLevels = new string[0];

	private void Awake()
	{
		if (RandomLevels.Length > 0)
		{
			int num = Random.Range(0, RandomLevels.Length);
			string levelName = RandomLevels[num];
			SceneManager.LoadScene(levelName, LoadSceneMode.Additive);
		}
	}
}
