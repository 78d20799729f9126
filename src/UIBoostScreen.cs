/*
 * Runs the pre-run boost shop. On start it waits for the player inventory, then either asks to
 * reroll the saved set of three boost offers or shows the saved set. Update rerolls for free once
 * the saved timestamp passes. DoReroll picks the offers, saves them and rebuilds the buttons
 * through Clear and Refresh. Equip clicks store the chosen boosts in Game.ActiveBoosts by slot and
 * keep TotalCost as the running price. OnNextClicked charges that total and starts the game.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Globalization;

public class UIBoostScreen : Rust.UI.UIScreen
{
	[Header("UI")]
	public Text TotalCostText;
	public Text RererollText;
	public Text RerollCostText;
	public CanvasGroup RerollGroup;
	public Button RerollButton;
	public Text WatchAdValueText;

	/// <summary>
	/// Uses the same comparison as OnRerollClicked, which does not read this property.
	/// </summary>
	public bool CanReroll { get { return GameData.Instance.SoftCurrency >= GameData.Instance.RerollCost;} }

	/// <summary>
	/// Sum of the prices of the currently selected boosts. Clear resets it to zero, and
	/// OnNextClicked deducts it in one charge.
	/// </summary>
	private int TotalCost = 0;
	/// <summary>
	/// Stays empty until Start collects the child buttons. Clear and Refresh index it by slot.
	/// </summary>
	private UIEquipBoostButton[] Buttons = new UIEquipBoostButton[0]; 

	protected override IEnumerator Start()
	{
		base.Start();
		Buttons = GetComponentsInChildren<UIEquipBoostButton>();
		// Runs before the inventory wait, so no boost from an earlier visit stays active.
		Clear();

		yield return new WaitForPlayerInventoryLoaded();

		PlayerSaveData psave = GameData.Instance.PlayerData;
		// An expired timestamp or fewer than three saved offers leads to the reroll prompt, not
		// the saved list. If the player answers YES, the reroll is the paid one.
		if(psave.RolledBoostTimeStamp < DateTime.Now)
		{
			Reroll();
		}
		else if (psave.RolledBoosts.Count < 3)
		{
			Reroll();
		}
		else
		{
			Refresh();
		}

		if (WatchAdValueText != null)
		{
			// "C0" with the en-US culture prints whole dollars with separators, so 1500 becomes
			// "$1,500".
			string adValueString = "+" + GameData.Instance.WatchAdValue.ToString("C0", CultureInfo.CreateSpecificCulture("en-US"));
			WatchAdValueText.text = adValueString;
		}

		if (RerollCostText != null)
		{
			string rerollCostString = GameData.Instance.RerollCost.ToString("C0", CultureInfo.CreateSpecificCulture("en-US"));
			RerollCostText.text = rerollCostString;
		}

		if (UIPlayerBar.Instance != null)
		{
			UIPlayerBar.Instance.Show(0);

			UIManager uiManager = Game.Instance().InterfaceManager;
			if(uiManager != null)
			{
				// Makes the bar's back button return to the mission screen.
				UIPlayerBar.Instance.BackButtonPath = uiManager.m_screenList.m_missionScreenPath;
			}
		}
	}

	void Clear()
	{
		TotalCost = 0;
		// Clears every ActiveBoosts slot and unselects the button with the same index. This
		// requires Buttons to have at least as many entries as ActiveBoosts.
		for(int i = 0; i < Game.Instance().ActiveBoosts.Length; ++i)
		{
			Game.Instance().ActiveBoosts[i] = null;
			Buttons[i].OnUnselect();
		}
	}

	public void OnEnable()
	{
	}

	protected override void Update ()
	{
		base.Update ();

		PlayerSaveData psave = GameData.Instance.PlayerData;
		// Runs every frame. Because DoReroll pushes the timestamp to NextReroll, the free reroll
		// fires once per expiry rather than every frame.
		if(psave.RolledBoostTimeStamp < DateTime.Now)
		{
			DoReroll(true);
		}

		if (RererollText != null)
		{
			var ts = GameData.Instance.PlayerData.RolledBoostTimeStamp - DateTime.Now;
			// Uses only the Hours field, so whole days are not shown. 1 hour 5 minutes 9 seconds
			// prints "01:05:09".
			string s = String.Format("{0:D2}:{1:D2}:{2:D2}", ts.Hours, ts.Minutes, ts.Seconds);
			RererollText.text = "REROLL IN " + s;
		}
	}

	void Refresh()
	{
		Inventory playerInv = Game.Instance().Player.GetComponent<Inventory>();
		if(playerInv == null)
		{
			return;
		}

		// populate the items
		int i = 0;
		PlayerSaveData psave = GameData.Instance.PlayerData;
		foreach(ItemSaveData impl in psave.RolledBoosts)
		{
			if(i < Buttons.Length)
			{
				// Each button receives the current running total along with its slot and item.
				// Offers beyond Buttons.Length are skipped, and a null offer hides its button.
				Buttons[i].TotalCost = TotalCost;
				Buttons[i].Slot = i;
				Buttons[i].Item = impl;
				Buttons[i].Refresh();
				Buttons[i].gameObject.SetActive(impl != null);
			}
			++i;
		}

		if (TotalCostText != null)
		{
			string costString = TotalCost.ToString("C0", CultureInfo.CreateSpecificCulture("en-US"));
			TotalCostText.text = costString;
		}
	}

	void Reroll()
	{
		UIPlayerBar.Instance.MessagePanel_OkCancel.ShowMessage("REROLL?",
		                                                       "YES", Reroll_Yes,
		                                                       "NO", null);
	}

	void Reroll_Yes()
	{
		DoReroll(false);
	}

	void DoReroll(bool bFree)
	{
		Inventory playerInv = Game.Instance().Player.GetComponent<Inventory>();
		if(playerInv == null)
		{
			return;
		}

		// Only the confirmed reroll is charged. The timed reroll from Update passes true and costs
		// nothing.
		if (!bFree)
		{
			// charge
			int cost = GameData.Instance.RerollCost;
			Game.Instance().SendResourceSpentEvent(cost, "coin", "boost", "reroll");
			UIPlayerBar.StaticGainCash(-cost);
		}

		// reroll...
		PlayerSaveData psave = GameData.Instance.PlayerData;
		psave.RolledBoosts.Clear();
		// The new timestamp is set before the offers are picked, so Update stops firing the timed
		// reroll on the next frame.
		psave.RolledBoostTimeStamp = GameData.Instance.NextReroll;
		List<Item> itemsForSlot = new List<Item>();

		if(playerInv.InqItemsForSlot(EEquipmentSlot.Boost, ref itemsForSlot))
		{
			// Picks without replacement, so the three offers are distinct. With five owned boosts
			// you get three different ones. With two, only two offers are saved.
			for(int i = 0; i < 3; ++i)
			{
				// add an entry
				if(itemsForSlot.Count > 0)
				{
					int index = UnityEngine.Random.Range(0, itemsForSlot.Count);
					Item boost = itemsForSlot[index];
					ItemSaveData isd = new ItemSaveData();
					isd.DescID = boost.Desc.DescID;
					isd.Equipped = false;
					isd.Quantity = 0;

					// add it
					psave.RolledBoosts.Add(isd);

					// remove from itemsForSlot
					itemsForSlot.Remove(boost);
				}
			}
		}

		GameData.Instance.Save();

		// Clear drops any selection and total made against the old offers before Refresh shows the
		// new ones.
		Clear();
		Refresh();
	}

	public void OnNextClicked()
	{
		foreach (Boost boost in Game.Instance().ActiveBoosts)
		{
			if (boost != null)
			{
				// Reports one analytics spend per chosen boost. The cash itself is deducted once
				// below, using TotalCost.
				Game.Instance().SendResourceSpentEvent(boost.Desc.m_priceSoftCurrency, "coin", "boost", boost.Desc.DescID);
			}
		}

		// remove cash
		UIPlayerBar.StaticGainCash(-this.TotalCost);

		// go to next screen
		UIPlayerBar.Instance.Show(UIPlayerBar.HideFlag.CASH | UIPlayerBar.HideFlag.ADDCASH);
		Animator anim = GetComponent<Animator>();
		anim.Play("Start");
		// Invoke looks up the method by name, so renaming OnStartGame breaks this call. The 0.1 s
		// delay lets the "Start" animation begin first.
		Invoke("OnStartGame",0.1f);
	}

	
	void OnStartGame()
	{
		Game.Instance().StartGame();
	}

	public void OnWatchAdClicked()
	{
		Debug.Log("AD PLAYED!");

		Inventory playerInv = Game.Instance().Player.GetComponent<Inventory>();
		if(playerInv != null)
		{
			int watchAdValue = GameData.Instance.WatchAdValue;
			// Adds WatchAdValue straight to the inventory and saves it. The bar and this screen
			// are refreshed afterwards so both show the new balance.
			playerInv.SoftCurrency += watchAdValue;
			playerInv.SaveInventory();
		}

		UIPlayerBar.Instance.Refresh();
		UIPlayerBar.Instance.CloseCashPanel();

		Refresh();
	}

	public void OnRerollClicked()
	{
		if (GameData.Instance.SoftCurrency >= GameData.Instance.RerollCost)
		{
			// Reroll only shows the confirmation. The money is taken in DoReroll after YES.
			Reroll();
		}
		else
		{
			UIPlayerBar.Instance.YouNeedCash();
		}
	}

	public void OnEquipBoostClicked(UIEquipBoostButton boostButton)
	{
		Inventory playerInv = Game.Instance().Player.GetComponent<Inventory>();
		if(playerInv != null && boostButton != null && boostButton.Item != null)
		{
			ItemDesc itemDesc = DescLoader.LoadDesc<ItemDesc>(boostButton.Item.DescID);
			if(itemDesc != null)
			{
				// The button's selection state at click time decides the outcome. Selected adds
				// the price and fills ActiveBoosts at the button's slot. Unselected clears that
				// slot and subtracts the price.
				if(boostButton.IsSelected)
				{
					// equip
					Boost boost = playerInv.GetItem(itemDesc) as Boost;
					if(boost != null)
					{
						Game.Instance().ActiveBoosts[boostButton.Slot] = boost;
					}
					// The price is added even if GetItem returns no Boost.
					TotalCost += itemDesc.m_priceSoftCurrency;
				}
				else
				{
					// unequip
					Game.Instance().ActiveBoosts[boostButton.Slot] = null;
					TotalCost -= itemDesc.m_priceSoftCurrency;
				}
			}
		}

		// Sends the new TotalCost to the buttons and the cost label.
		Refresh();
	}
}
