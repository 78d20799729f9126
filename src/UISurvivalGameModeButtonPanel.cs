/*
 * Buttons on the game mode panel: Play moves to the character select screen, and Buy opens the
 * store and records a store-entry analytics event.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISurvivalGameModeButtonPanel : MonoBehaviour
{
	public int SeasonID;
	
	public void OnClickPlay()
	{
		UIManager InterfaceManager = Game.Instance().InterfaceManager;
		InterfaceManager.TransitionScreen(InterfaceManager.m_screenList.m_characterSelectScreenPath);
	}
	
	public void OnClickBuy()
	{
		UIManager InterfaceManager = Game.Instance().InterfaceManager;
		// Stores the current screen as the player bar's back target unless it is an options, dev
		// options or store screen, so going back from the store never lands on one of those.
		if ( InterfaceManager.CurrentPath != InterfaceManager.m_screenList.m_optionsScreenPath && InterfaceManager.CurrentPath != InterfaceManager.m_screenList.m_optionsDevScreenPath && InterfaceManager.CurrentPath != InterfaceManager.m_screenList.m_storeScreenPath )
			UIPlayerBar.Instance.BackButtonPath = InterfaceManager.CurrentPath;

		// Skips the transition when the store is already open, but the analytics event below is
		// still sent.
		if ( InterfaceManager.CurrentPath != InterfaceManager.m_screenList.m_storeScreenPath )
		{
		    InterfaceManager.TransitionScreen(InterfaceManager.m_screenList.m_storeScreenPath);
		}
		
		SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.Analytics_StoreEntry,
                                            new AnalyticDesignEventData
                                            {
												EventName = "store_entry",
    											EventValue = 0.0f
                                            });
	}
}
