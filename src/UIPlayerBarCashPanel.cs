/*
 * Each offer button in the cash panel grants a flat 100 soft currency. GiveCash adds it to the
 * player's inventory, saves, refreshes the player bar and closes the panel; "No thanks" only
 * closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPlayerBarCashPanel: MonoBehaviour
{
	public int SeasonID;
	
	public void OnClickAd()
	{
		Debug.Log("Show Ad!");
		GiveCash(100);
	}
	
	public void OnClickFacebook()
	{
		Debug.Log("Show Ad!");
		GiveCash(100);	
	}

	public void OnClickTwitter()
	{
		Debug.Log("Show Ad!");
		GiveCash(100);
	}
	
	public void OnClickNoThanks()
	{
		UIPlayerBar.Instance.CloseCashPanel();
	}
	
	protected void GiveCash( int cash )
	{
		Inventory inventory = Game.Instance().Player.GetComponent<Inventory>();
		if ( inventory != null )
		{
			inventory.SoftCurrency += cash;
			inventory.SaveInventory();
		}
		
		// The bar is refreshed and the panel closed even when the player has no Inventory.
		UIPlayerBar.Instance.Refresh();
		UIPlayerBar.Instance.CloseCashPanel();
	}
}
