using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using System.Globalization;

/// <summary>
/// Offers to refill ammo for as much as the player can afford and retry.
/// </summary>
public class UIGameOver2 : MonoBehaviour
{
	public Text m_RetryCash;
	int retryCost;
	void Start ()
	{
		Inventory playerInv = Game.Instance().Player.GetComponent<Inventory>();
		if(playerInv == null)
		{
			return;
		}

		// compute cost as much as ammo as they can afford...
		if(m_RetryCash != null)
		{
			retryCost = 0;
			int workingAmount = GameData.Instance.SoftCurrency;
			// Order matters: primary, then secondary, then accessory each take from what remains
			// of the same budget.
			ActualReloadCost(Game.Instance().Player.PrimaryWeapon, ref workingAmount);
			ActualReloadCost(Game.Instance().Player.SecondaryWeapon, ref workingAmount);
			ActualReloadCost(Game.Instance().Player.CurrentAccessory, ref workingAmount);
			// Cost is the amount spent, e.g. 500 cash with 320 left after refills gives 180.
			retryCost = Mathf.Min(new int[]{GameData.Instance.SoftCurrency - workingAmount});

			string retryCostString = retryCost.ToString("C0", CultureInfo.CreateSpecificCulture("en-US"));

			m_RetryCash.text = retryCostString;
		}

		if (UIPlayerBar.Instance != null)
		{
			UIPlayerBar.Instance.Show(0);

			UIManager uiManager = Game.Instance().InterfaceManager;
			if(uiManager != null)
			{
				UIPlayerBar.Instance.BackButtonPath = uiManager.m_screenList.m_missionScreenPath;
			}
		}
	}

	internal int ActualReloadCost(WeaponRanged weap, ref int money)
	{
		if(weap == null)
		{
			return 0;
		}

		// quick hit, see how much ammo we can afford 
		int possibleAmount = money / weap.Ammo.PriceSoft;

		// take into account how much they can actually get
		int amountRemaining = weap.MaxAmmo - weap.Ammo.Quantity;

		// see which is the smallest...
		int actualAmount = Mathf.Min(possibleAmount, amountRemaining);

		// subtract the cost
		money = money - (actualAmount * weap.Ammo.PriceSoft);

		return actualAmount;
	}

	internal int ActualReloadCost(Accessory a, ref int money)
	{
		if(a == null)
		{
			return 0;
		}

		// quick hit, see how much ammo we can afford 
		int possibleAmount = money / a.StackPriceSoft;

		// take into account how much they can actually get
		int amountRemaining = a.MaxCount - a.Quantity;

		// see which is the smallest...
		int actualAmount = Mathf.Min(possibleAmount, amountRemaining);

		// subtract the cost
		money = money - (actualAmount * a.StackPriceSoft);

		return actualAmount;
	}

	public void OnMainMenuClicked()
	{
		Game.ShouldSyncLeaderboards = true;
		Game.Instance().ReturnToMenus(String.Empty);
	}

	public void OnReloadClicked()
	{
		Inventory playerInv = Game.Instance().Player.GetComponent<Inventory>();
		if(playerInv == null)
		{
			return;
		}

		// need to compute again because of monetary shuffling
		int workingAmount = GameData.Instance.SoftCurrency;
		Game.Instance().Player.PrimaryWeapon.GiveAmmo(ActualReloadCost(Game.Instance().Player.PrimaryWeapon, ref workingAmount));
		if(Game.Instance().Player.SecondaryWeapon != null)
			Game.Instance().Player.SecondaryWeapon.GiveAmmo(ActualReloadCost(Game.Instance().Player.SecondaryWeapon, ref workingAmount));
		if(Game.Instance().Player.CurrentAccessory != null)
			Game.Instance().Player.CurrentAccessory.Quantity += ActualReloadCost(Game.Instance().Player.CurrentAccessory, ref workingAmount);
		// diff is the positive total spent, and cash is reduced by it.
		int diff = -(workingAmount - GameData.Instance.SoftCurrency);
		Game.Instance().SendResourceSpentEvent(diff, "coin", "ammo", "reload_and_run");

		// give the difference for analytics
		UIPlayerBar.StaticGainCash(-diff);

		Game.Instance().ReturnToMenus("StartGame");
	}

	// Update is called once per frame
	void Update () 
	{
		AudioListener.volume = Mathf.Clamp(AudioListener.volume - Time.deltaTime/2.0f, 0.3f, 1.0f);
	}

	void OnDisable()
	{
		AudioListener.volume = 1.0f;
	}
}
