/*
 * Takes over a level change when Game raises LoadLevelRequest. It fades a persistent overlay in,
 * shuts down the environment and unloads assets, then passes through the "Loading" scene. Next it
 * loads the target scene asynchronously with a progress bar, or loads a fixed scene if the target
 * cannot be loaded. After a hold it fades out and destroys itself. The static Loading flag is true
 * from the start of the load until the hold ends.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

using    System.Collections;

public class UILoadingScreen : MonoBehaviour
{
	public CanvasGroup CanvasGroup;
	public Image Bar;
	public Image Progress;

	public static bool Loading = false;

	//use Awake so to initialize fade and listeners before Start is called
	void Awake()
	{
		if (CanvasGroup != null)
		{
			CanvasGroup.alpha = 0.0f;
		}

		Game.Instance().LoadLevelRequest += LoadLevelEvent;
		FullscreenMovie.OnMovieClipsStarted += OnMoviePlayed;
		// Kept across scene loads because the coroutine that changes scenes runs on this object.
		DontDestroyOnLoad(gameObject);
		Game.Instance().IsLoading = true;
	}

	void OnDestroy()
	{
		FullscreenMovie.OnMovieClipsStarted -= OnMoviePlayed;
		Game.Instance().IsLoading = false;
	}

	void OnDisable()
	{
		if (Game.Instance() != null)
		{
			Game.Instance().LoadLevelRequest -= LoadLevelEvent;
		}
	}

	void LoadLevelEvent(string levelToLevel)
	{
		// Unsubscribes before starting, so each instance handles only one load request.
		Game.Instance().LoadLevelRequest -= LoadLevelEvent;
		StartCoroutine(LoadLevelCoroutine(levelToLevel));
	}
	void OnMoviePlayed()
	{
		if (CanvasGroup != null)
		{
			CanvasGroup.alpha = 0.0f;
		}
	}

	IEnumerator LoadLevelCoroutine(string levelToLevel)
	{
		Loading = true;

		if (CanvasGroup!=null)
		{
			while (CanvasGroup.alpha < 1.0f)
			{
				// Uses unscaled time so the fade runs even when Time.timeScale is zero. It takes
				// about one second.
				CanvasGroup.alpha += Time.unscaledDeltaTime;
				yield return new WaitForEndOfFrame();
			}
		}

		if (Game.Instance().EnvironmentManager != null)
		{
			yield return Game.Instance().EnvironmentManager.Shutdown();
		}
		
		yield return Resources.UnloadUnusedAssets();

		yield return new WaitForSecondsRealtime(0.25f);

		{
			SceneManager.LoadScene("Loading");
		}

		yield return new WaitForSecondsRealtime(0.25f);

		yield return Resources.UnloadUnusedAssets();
		
		yield return new WaitForSecondsRealtime(1.0f);

		if (Application.CanStreamedLevelBeLoaded(levelToLevel))
		{
			if (Bar != null)
			{
				Bar.gameObject.SetActive(true);
			}
			if (Progress!=null)
			{
				Progress.gameObject.SetActive(true);
			}

			AsyncOperation asyncOp = SceneManager.LoadSceneAsync(levelToLevel);
			
			while (!asyncOp.isDone)
			{
				if (Progress != null && Bar != null)
				{
					// Scales progress by 1.2 and caps it at 1. For example, 0.5 fills 60% of the
					// bar's width, and any value from about 0.84 upward fills it.
					float perc = Mathf.Min(asyncOp.progress + 0.2f * asyncOp.progress, 1.0f);
					Progress.rectTransform.sizeDelta = new Vector2(Bar.rectTransform.sizeDelta.x*perc, Bar.rectTransform.sizeDelta.y);
				}
				yield return new WaitForEndOfFrame();
			}

			if (Bar != null)
			{
				Bar.gameObject.SetActive(false);
			}
			
			if (Progress!=null)
			{
				Progress.gameObject.SetActive(false);
			}
		}
		else
		{
			// The fallback scene is loaded synchronously without the progress bar.
			SceneManager.LoadScene("SurvivalLevel_GD_All");
		}

		yield return new WaitForEndOfFrame();

		// Resets the time scale that may have been left paused before the load.
		Time.timeScale = 1.0f;

		float holdFade = 2.0f;

		while (holdFade > 0.0f)
		{
			// Each frame counts at most 0.1 s, so a long frame after the load cannot shorten the 2
			// s hold. The hold always lasts at least 20 frames.
			holdFade -= Mathf.Min(0.1f, Time.unscaledDeltaTime);
			yield return new WaitForEndOfFrame();
		}

		Loading = false;

		if (CanvasGroup!=null)
		{
			while (CanvasGroup.alpha > 0.0f)
			{
				CanvasGroup.alpha -= Time.unscaledDeltaTime;
				yield return new WaitForEndOfFrame();
			}
		}

		Destroy(gameObject);
	}

}
