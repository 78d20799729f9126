/*
 * Shows a ranged weapon's or an accessory's ammo count against its cap, switches the low-ammo
 * markers and prices a refill that the buy button then charges. Refresh reloads the icon and then
 * the text, while RefreshText() only redraws the counts; both choose a path from the runtime type
 * of Item. RefreshText(int,int,int) stores AmtToBuy and CostToBuy, which OnBuyAmmo later reads, so
 * a refresh must run before a purchase or those stored amounts are stale or zero. After a
 * purchase, OnBuyAmmo messages MessageReciever, refreshes the panel and saves the inventory.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;

public class UIAmmoInfoPanel : MonoBehaviour 
{
	public Image WeaponIcon;
    public Text CountText;
	public Text Cost;	
	public Text Full;
	public Text BuyAmmo;	
	public Image Frame;
	public GameObject[] LowAmmoObjects = new GameObject[] { };

	[NonSerialized]
	public Item Item;
	[NonSerialized]
	public int Multiplier = 1;
	
	public GameObject MessageReciever;
	
	/// <summary>
	/// Written by RefreshText(int,int,int) and spent by OnBuyAmmo, so the purchase uses whatever
	/// the last refresh computed.
	/// </summary>
	private int AmtToBuy;
	private int CostToBuy;

    private void Start () 
	{
	}
	
	public void Refresh()
	{
		if ( Item == null )
		{
			return;
		}
		
		// An Item that is neither WeaponRanged nor Accessory leaves the panel as it was.
		if ( Item is WeaponRanged )
		{
			RefreshWeapon( Item as WeaponRanged );
		}
		else if ( Item is Accessory )
		{
			RefreshAccessory( Item as Accessory );
		}
	}

    public void RefreshText()
    {
        if (Item == null)
        {
            return;
        }

        if (Item is WeaponRanged)
        {
            RefreshWeaponText(Item as WeaponRanged);
        }
        else if (Item is Accessory)
        {
            RefreshAccessoryText(Item as Accessory);
        }
    }

    public void RefreshWeapon( WeaponRanged weap )
    {
        if ( WeaponIcon != null )
        {
            Sprite ico = Resources.Load<Sprite>(weap.Desc.m_hudIconPath);
            WeaponIcon.sprite = ico;
        }
		
		RefreshWeaponText(weap);
    }
	
	public void RefreshWeaponText( WeaponRanged weap )
	{
		if ( weap.Ammo != null )
		{
            RefreshText(weap.Ammo.Quantity, weap.MaxAmmo, weap.Ammo.PriceSoft);
            // Low means under 20% of the cap; for example 9 of 50 gives 0.18, which is low, and 10
            // of 50 gives 0.2, which is not.
            bool lowAmmo = ((float)weap.Ammo.Quantity / (float)weap.MaxAmmo) < 0.2f ? true : false;
            foreach (GameObject obj in LowAmmoObjects)
                obj.SetActive(lowAmmo);
        }
	}
	
	public void RefreshAccessory( Accessory accessory )
	{
		if ( WeaponIcon != null )
		{
            Sprite ico = Resources.Load<Sprite>(accessory.Desc.m_hudIconPath);
            WeaponIcon.sprite = ico;
		}
		
		RefreshAccessoryText(accessory);
	}
	
	public void RefreshAccessoryText( Accessory accessory )
	{
		// Clamps the level to the last valid index, so the Attributes lookup stays in range when
		// LevelIdx runs past MaxLevel - 1.
		int lvl = Mathf.Min(accessory.LevelIdx, accessory.MaxLevel - 1);
		RefreshText( accessory.Quantity, accessory.AccessoryDesc.Attributes[ lvl ].MaxCount, accessory.StackPriceSoft );
		
		// Accessories count as low only when none are left, unlike the 20% rule used for weapons.
		bool lowAmmo = accessory.Quantity == 0;
        foreach ( GameObject obj in LowAmmoObjects )
            obj.SetActive(lowAmmo);
	}

	public void RefreshText(int amt, int max, int cost)
	{
        int finalMulti = Multiplier == -1 ? 10000000 : Multiplier;
		// A max of 0 is treated as a cap of 99 for the purchase math, while the count text below
		// shows no cap at all.
		int realMax = max == 0 ? 99 : max;

		int remain = realMax - amt;			
		// Example: amt 30, max 50 and Multiplier 10 give remain 20 and cur 10, so CostToBuy is 10
		// * cost; with Multiplier -1, cur is the full 20.
		int cur = Mathf.Min(remain, finalMulti);
		AmtToBuy = cur;
		CostToBuy = cur * cost;
		
		if ( CountText != null )
		{
            // Shows "amt/max" when there is a cap and only amt when max is 0.
            string amtText = max > 0 ? (amt).ToString() + "/" + (max).ToString() : (amt).ToString();
			CountText.text = amtText;
		}
		
		if ( Cost != null )
		{	
			string text = "FULL";
			Cost.color = Color.white;
			// cur > 0 means there is still something to buy, so the price, frame and buy label are
			// shown; otherwise only the Full label is shown.
			if ( cur > 0 )
			{
                Cost.color = Game.Instance().Settings.ColorOfMoney;
				// "C0" with en-US formats a whole-dollar amount, so 1500 becomes $1,500.
				text = CostToBuy.ToString("C0", CultureInfo.CreateSpecificCulture("en-US"));
                Frame.enabled = true;
                BuyAmmo.enabled = true;
				Cost.enabled = true;
				Full.enabled = false;
			}
			else
			{
                Frame.enabled = false;
                BuyAmmo.enabled = false;
				Cost.enabled = false;
				Full.enabled = true;
			}
			Cost.text = text;
		}
	}
	
	public void OnBuyAmmo()
	{
        Inventory inventory = Game.Instance().Player.GetComponent<Inventory>();
		if ( inventory != null )
		{
			// The funds check uses the soft currency in GameData, and the charge is a negative
			// GainCash on the player bar, made after the spend event is sent.
			WeaponRanged weapon = ( Item is WeaponRanged ) ? ( Item as WeaponRanged ) : null;
			if ( weapon != null && weapon.Ammo != null )
			{
                if (SingletonMonoBehaviour<GameData>.Instance.SoftCurrency >= CostToBuy)
                {
					weapon.Ammo.GainAmmo( AmtToBuy );

                    Game.Instance().SendResourceSpentEvent(CostToBuy, "coin", "ammo", weapon.Desc.DescID);
                    UIPlayerBar.Instance.GainCash(-CostToBuy);
                }
			}
			
			Accessory accessory = ( Item is Accessory ) ? ( Item as Accessory ) : null;
			if ( accessory != null )
			{
                if (SingletonMonoBehaviour<GameData>.Instance.SoftCurrency >= CostToBuy)
                {
					accessory.Quantity += AmtToBuy;

                    Game.Instance().SendResourceSpentEvent(CostToBuy, "coin", "ammo", accessory.Desc.DescID);
                    UIPlayerBar.Instance.GainCash(-CostToBuy);
                }
			}
			
			// The receiver is messaged even when the funds check failed and nothing was bought.
			if ( MessageReciever != null )
			{
				MessageReciever.SendMessage("OnBuyAmmo", Item, SendMessageOptions.DontRequireReceiver);
			}
			
			// Refresh recomputes AmtToBuy and CostToBuy from the new quantity before the inventory
			// is saved.
			Refresh();
			inventory.SaveInventory();
		}
	}
}
