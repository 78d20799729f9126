/*
 * Drives the prompt shown when a survival run ends, offering to continue or end the run. While
 * enabled it listens for game events, and an EnableContinueToRun event switches the layout to a
 * single Run button. Declining sends an analytics event, ends the game and moves to the game-over
 * screen. Continuing resumes play, returns to the HUD and broadcasts ContinueToRun.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIContinueToRunScreen : MonoBehaviour 
{
	[Header("UI")]
	public Button WatchAdButton;
	public Button NoButton;
	public Button RunButton;
	public Text DescriptionText;
	public Image ScreenBlocker;

	#region private_variables

	private Animator Animator = null;

	#endregion

	void Start () 
	{
		Animator = GetComponent<Animator>();
	}

	void OnEnable()
	{
		if(SingletonMonoBehaviour<GameEventManager>.Instance != null)
		{
			// Removing the handler before adding it means repeated enables never subscribe it
			// twice.
			SingletonMonoBehaviour<GameEventManager>.Instance.BroadcastGameEvent -= OnGameEvent;
			SingletonMonoBehaviour<GameEventManager>.Instance.BroadcastGameEvent += OnGameEvent;
		}
	}

	void OnDisable()
	{
		if(SingletonMonoBehaviour<GameEventManager>.Instance != null)
		{
			SingletonMonoBehaviour<GameEventManager>.Instance.BroadcastGameEvent -= OnGameEvent;
		}
	}

	public void Refresh()
	{
		if(Animator != null)
		{
			// Does nothing if called before Start has cached the Animator.
			Animator.SetTrigger("Intro");
		}
	}

	public virtual void OnNoClicked()
	{
		GameEventType gameEvent = GameEventType.Analytics_SurvivalEnd;
		AnalyticDesignEventData data = new AnalyticDesignEventData();
		data.EventName = "continue_to_run_cancelled";
		data.EventValue = 0.0f;
		SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(gameEvent, data);
		Game.Instance().GameOver();
		// Runs after GameOver, then the interface moves to the game-over screen.
		Game.Instance().Player.ShaveOffExtraAmmo();

		UIManager uiManager = Game.Instance().InterfaceManager;
		uiManager.TransitionScreen(uiManager.m_screenList.m_gameOverScreenPath);
	}

	public void OnContinueToRunClicked()
	{
		Game.Instance().ResumeGame();
		// Sets GameRunning after ResumeGame, then switches to the HUD before broadcasting
		// ContinueToRun.
		Game.Instance().GameRunning = true;
		Game.Instance().InterfaceManager.TransitionScreen(Game.Instance().InterfaceManager.m_screenList.m_hudScreenPath);
		SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.ContinueToRun, null);
	}

	public void ShowBlocker()
	{
		if(ScreenBlocker != null)
		{
			ScreenBlocker.gameObject.SetActive(true);
			// Shows the large native spinner while the blocker covers the screen. HideBlocker
			// stops it.
			Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
			Handheld.StartActivityIndicator();
		}
	}

	public void HideBlocker()
	{
		if(ScreenBlocker != null)
		{
			ScreenBlocker.gameObject.SetActive(false);
			Handheld.StopActivityIndicator();
		}
	}

	private void EnableContinueToRun()
	{
		// Shows only the Run button and hides the description, No and watch-ad controls.
		RunButton.gameObject.SetActive(true);
		DescriptionText.gameObject.SetActive(false);
		NoButton.gameObject.SetActive(false);
		WatchAdButton.gameObject.SetActive(false);
	}

	private void OnGameEvent (GameEvent gameEvent)
	{
		switch(gameEvent.EventType)
		{
		case GameEventType.EnableContinueToRun:
			EnableContinueToRun();
			break;
		}
	}
}
