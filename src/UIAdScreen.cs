using UnityEngine;

/// <summary>
/// The forced-ad screen (UIScreenList.m_adScreenPath) that Game.StartGameInternal opens before a
/// reload-and-play run when the ad policy applies, and then waits on until the HUD is the current
/// screen. It plays a video through AdManager, counting it as an ad play when it starts, and opens
/// the HUD once the video ends, or at once when none could be cached.
/// </summary>
public class UIAdScreen : MonoBehaviour
{
	private AdManager m_adManager;

	private void Start()
	{
		m_adManager = AdManager.Instance;
		m_adManager.OnVideoStartedEvent += OnVideoStarted;

		if (m_adManager.IsReadyToShowVideo())
		{
			OnCacheComplete(true);
		}
		else
		{
			m_adManager.Cache(OnCacheComplete);
		}
	}

	private void OnDestroy()
	{
		if (m_adManager != null)
		{
			m_adManager.OnVideoStartedEvent -= OnVideoStarted;
		}
	}

	private void OnVideoStarted()
	{
		SingletonMonoBehaviour<GameData>.Instance.PlayerData.TouchAdPlay();
	}

	private void OnCacheComplete(bool success)
	{
		if (success)
		{
			m_adManager.ShowVideo(OnVideoCompleted);
		}
		else
		{
			OnVideoCompleted(false);
		}
	}

	private void OnVideoCompleted(bool success)
	{
		UIManager interfaceManager = Game.Instance().InterfaceManager;
		interfaceManager.TransitionScreen(interfaceManager.m_screenList.m_hudScreenPath);
	}
}
