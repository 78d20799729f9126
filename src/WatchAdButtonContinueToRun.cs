/*
 * A rewarded-video button on the continue-to-run screen. A click shows the owner's blocker and
 * starts the ad flow; when caching ends, the video plays if one is available, otherwise the
 * blocker is removed and the run counts as failed. A completed video in survival mode re-enables
 * the run. Any other outcome logs the failure, ends the game, trims extra ammo and moves to the
 * game over screen. Analytics events record when the option was offered, chosen or failed.
 */
using UnityEngine;
using UnityEngine.UI;

public class WatchAdButtonContinueToRun : WatchAdButton
{
	[SerializeField]
	protected UIContinueToRunScreen m_owner = null;

    protected override void Start()
    {
        AdManager = AdManager.Instance;
        if (Button == null)
        {
            Button = GetComponent<Button>();
        }
        if (Game.Instance().SurvivalMode) 
		{
            SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.Analytics_SurvivalEnd,
                                                new AnalyticDesignEventData
                                                {
	            									EventName = "continue_to_run_available",
	            									EventValue = 0.0f
                                                });
        }
    }

    public override void OnClicked()
    {
        // Started stops repeat clicks from starting a second ad flow.
        if (!Started)
        {
        	if (m_owner != null)
        	{
            	m_owner.ShowBlocker();
            }
            StartUp();
        }
    }
    
    protected override void AdCacheComplete(bool success)
	{
		// Even when caching failed, the video still plays if the manager reports one ready.
		if (success || (AdManager != null && AdManager.IsReadyToShowVideo()))
		{
        	if (AdManager != null)
        	{
            	AdManager.ShowVideo(OnVideoCompleted);
            }
		}
		else
		{
           	if (m_owner != null)
           	{
            	m_owner.HideBlocker();
            }
			// With no video available, the run goes straight to the failure path.
			OnVideoCompleted(false);
		}
	}

	protected override void AdManager_OnVideoStartedEvent()
	{
		// The blocker stays up through caching and comes down once the video actually starts;
		// disabling the button stops another start meanwhile.
		Button.interactable = false;
        SingletonMonoBehaviour<GameData>.Instance.PlayerData.TouchAdPlay();
        if (m_owner != null)
        {
            m_owner.HideBlocker();
        }
	}
	
    protected override void OnVideoCompleted(bool success)
    {
        // A successful video outside survival mode also takes the game over branch.
        if (success && Game.Instance().SurvivalMode)
        {
			SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.EnableContinueToRun, null);
			
			SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.Analytics_SurvivalEnd, 
                                                new AnalyticDesignEventData {
            									EventName = "continue_to_run_chosen",
	            								EventValue = 0.0f
                                                });
        }
		else 
		{
			// Die
			SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.Analytics_SurvivalEnd, 
                                                new AnalyticDesignEventData {
            									EventName = "continue_to_run_failed",
	            								EventValue = 0.0f
                                                });

			Game.Instance().GameOver();
			Game.Instance().Player.ShaveOffExtraAmmo();
			
	        UIManager InterfaceManager = Game.Instance().InterfaceManager;
	        InterfaceManager.TransitionScreen(InterfaceManager.m_screenList.m_gameOverScreenPath);
		}
    }
}
