/*
 * Shows a splash screen that starts loading a fixed scene by name, either when a delay timer runs
 * out or when any key is pressed after a shorter skip delay. Update counts both timers down,
 * StartLoading begins the asynchronous load at most once, and ShowLoading swaps the splash visuals
 * for the status text and progress bar. LateUpdate then reads the load progress each frame and
 * resizes the progress image to match. Until loading begins, the status, bar and progress objects
 * stay hidden.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;

public class UIScreen_Splash : Rust.UI.UIScreen
{
	[SerializeField] float m_delay = 10.0f;
	[SerializeField] float m_skipdelay = 1.5f;
	float m_timer = 0.0f;

	[SerializeField]
	Text Status;
	[SerializeField]
	Image Bar;
	[SerializeField]
	Image Progress;

	[UsedImplicitly]
	AsyncOperation LoadingTask;

	[SerializeField]
	GameObject[] LoadingOffObjects = new GameObject[0];

	protected override IEnumerator Start()
	{
		base.Start();

		// The timer starts at the full delay, and Update counts it down to the automatic start of
		// loading.
		m_timer = m_delay;
		ShowLoading(false);

		return null;
	}

	/// <summary>
	/// Passing false only hides the status text, bar and progress image. Passing true also stops
	/// the animator's playback and turns off every object in LoadingOffObjects before showing them.
	/// </summary>
	void ShowLoading(bool val)
	{
		if (val)
		{
			Animator anim = GetComponent<Animator>();
			if (anim != null)
			{
				anim.StopPlayback();
			}
			foreach (GameObject o in LoadingOffObjects)
			{
				o.SetActive(false);
			}
		}

		if (Status != null)
		{
			Status.gameObject.SetActive(val);
		}
		if (Bar != null)
		{
			Bar.gameObject.SetActive(val);
		}
		if (Progress != null)
		{
			Progress.gameObject.SetActive(val);
		}
	}

	protected override void Update()
	{
		base.Update();

		// This keeps counting below zero after the skip window opens. From then on, holding any
		// key calls StartLoading every frame, but the null check there makes every call after the
		// first do nothing.
		m_skipdelay -= Time.deltaTime;
		if (m_skipdelay <= 0.0f && Input.anyKey)
		{
			StartLoading();
		}

		m_timer -= Time.deltaTime;
		if (m_timer <= 0.0f)
		{
			StartLoading();
		}
	}

	public void StartLoading()
	{
		// Because of this guard, the timer and key paths can both fire without starting a second
		// load.
		if (LoadingTask == null)
		{
			LoadingTask = SceneManager.LoadSceneAsync("SurvivalLevel_GD_All");
			ShowLoading(true);
		}
	}

	protected void LateUpdate()
	{
		if (LoadingTask != null && Progress != null && Bar != null)
		{
			if (Status != null)
			{
				Status.gameObject.SetActive(true);
			}
			if (Bar != null)
			{
				Bar.gameObject.SetActive(true);
			}
			if (Progress != null)
			{
				Progress.gameObject.SetActive(true);
			}

			// The raw progress is scaled by 1.2 and capped at 1, so the bar fills early. For
			// example, 0.5 gives 0.6, while 0.9 gives 1.08, which is capped to 1.0. With a
			// 400-wide bar, a progress of 0.5 makes the fill 240 wide.
			float fPercent = Mathf.Min(LoadingTask.progress + 0.2f * LoadingTask.progress, 1.0f); 
			Progress.rectTransform.sizeDelta = new Vector2(Bar.rectTransform.sizeDelta.x * fPercent, 
				Bar.rectTransform.sizeDelta.y);
		}
	}
}
