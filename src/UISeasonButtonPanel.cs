/*
 * Buttons that switch the interface to the level-select screen or the store screen through the
 * UIManager.
 */
using UnityEngine;
using Rust;

public class UISeasonButtonPanel : MonoBehaviour {

	public int SeasonID;

	public void OnClickPlay(){
		UIManager interfaceManager = Game.Instance().InterfaceManager;
		
		interfaceManager.TransitionScreen( interfaceManager.m_screenList.m_levelSelectScreenPath );
	}
	public void OnClickBuy(){
		UIManager interfaceManager = Game.Instance().InterfaceManager;
		
		interfaceManager.TransitionScreen( interfaceManager.m_screenList.m_storeScreenPath );
	}


}
