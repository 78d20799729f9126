/*
 * Click handler that moves the interface to the store screen through the UI manager.
 */
using UnityEngine;

public class UIShopAdButtonPanel : MonoBehaviour
{
	public void OnClick(string itemOfInterest)
	{
		UIManager man = Game.Instance ().InterfaceManager;
		man.TransitionScreen (man.m_screenList.m_storeScreenPath);
	}

}
