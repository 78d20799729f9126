/*
 * Runs the survival loadout screen, where the player picks a character skin and equipment before
 * moving to the ammo screen. Start sets up the camera and player bar, waits for the inventory to
 * load, and selects the skin slot as if it had been clicked. Choosing a skin for a different
 * character hides the player and schedules a respawn after one second. bSpawningPlayer and the
 * disabled Next button block further choices and leaving the screen until the respawn coroutine
 * finishes. Purchases only refresh the tray, info panel and player bar.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class UIScreen_Survival : Rust.UI.UIScreen 
{
	public UISurvivalItemTray Tray;
	public UISurvivalItemInfo Info;
	public Button NextButton;

	bool bSpawningPlayer = false;

	public SurvivalDesc SurvivalDesc
	{
		get { return SingletonMonoBehaviour<GameData>.Instance.SurvivalDesc; }
	}

	protected override IEnumerator Start()
	{
		base.Start();

		if (Game.Instance().MainCamera != null)
		{
			Game.Instance().MainCamera.UICameraMode = GameCamera.UIMode.Menu;
		}

		UIPlayerBar.RequestInstance();
		if (UIPlayerBar.Instance != null)
		{
			UIPlayerBar.Instance.Show((uint)UIPlayerBar.EFlags.ShowSettings);
			UIPlayerBar.Instance.SurvivalMode(true);
			UIManager uimgr = Game.Instance().InterfaceManager;
			if (uimgr != null)
			{
				UIPlayerBar.Instance.BackButtonPath = uimgr.m_screenList.m_gameModeScreenPath;
			}

			UIPlayerBar.Instance.RequestGrabBagAd();
		}

		yield return new WaitForPlayerInventoryLoaded();
		Refresh();

		if (Tray != null)
		{
			// Selecting the skin slot and handling it like a click fills the info panel with the
			// current skin when the screen opens.
			Item item = Tray.Select(EEquipmentSlot.Skin);
			if (item != null)
			{
				OnInventoryItemClicked(item);
			}
		}

		// The leaderboard sync runs once per request, because the flag is cleared afterwards even
		// when no service instance exists.
		if (Game.ShouldSyncLeaderboards)
		{
			if (CYRETIX.AchievementsServiceManager.Instance != null)
			{
				CYRETIX.AchievementsServiceManager.Instance.SyncLeaderboards();
			}
			
			Game.ShouldSyncLeaderboards = false;
		}
	}

	protected override void Update()
	{
		base.Update();

		// The player is pinned to the spawn point every frame while this screen is open.
		Game.Instance().Player.transform.position = Game.Instance().PlayerSpawnPoint.transform.position;
	}

	public void Refresh(bool reset = false)
	{
		if (Tray != null)
		{
			Tray.Refresh();	
		}
		if (Info != null)
		{
			Info.Refresh(reset);
		}
	}

	public void OnNextClicked()
	{
		if (bSpawningPlayer)
		{
			return;
		}

		Inventory inv = Game.Instance().Player.GetComponent<Inventory>();
		if (inv != null)
		{
			// Saving before the transition keeps the equipment chosen here for the next screen.
			inv.SaveInventory();
		}

		UIManager iManager = Game.Instance().InterfaceManager;
		iManager.TransitionScreen(iManager.m_screenList.m_ammoScreenPath);
	}

	public void OnTraySkinClicked()
	{
		Debug.LogError("ERROR.  dont use this function");
		return;
	}

	void OnTrayItemClicked(Item item)
	{
		if (Info != null)
		{
			Info.Item = item;
			Refresh(true);
			Info.Show();
		}

		if (item is WeaponRanged && Game.Instance().Player != null)
		{
			if (Game.Instance().Player.CurrentWeapon != null)
			{
				Game.Instance().Player.CurrentWeapon.SheathWeapon();
			}

			Game.Instance().Player.CurrentWeapon = item as WeaponRanged;
		}
	}

	void OnInventoryItemClicked(Item item)
	{
		bool bRespawn = false;
		
		// Dont let player change characters while player is spawning
		if (bSpawningPlayer)
		{
			return;
		}

		if (Info != null)
		{
			Info.Item = item;
	
			if (Tray != null)
			{
				Inventory inv = Game.Instance().Player.GetComponent<Inventory>();
				if (inv != null)
				{
					if (!item.Locked)
					{
						// A skin starts a respawn only when it belongs to a different character
						// than the one already selected. Other unlocked items, including a skin
						// for the current character, are simply equipped, and a ranged weapon also
						// replaces the current weapon after sheathing it.
						if (item.EquipmentSlot == EEquipmentSlot.Skin 
							&& SingletonMonoBehaviour<GameData>.Instance.PlayerData.SelectedCharacter != (item.Desc as SkinDesc).ActorDesc.DescID)
						{
							inv.EquipItem(item.Desc);

							SkinDesc skinDesc = item.Desc as SkinDesc;
							if (skinDesc != null && 
								SingletonMonoBehaviour<GameData>.Instance.PlayerData.SelectedCharacter != skinDesc.ActorDesc.DescID)
							{
								SingletonMonoBehaviour<GameData>.Instance.PlayerData.SelectedCharacter = skinDesc.ActorDesc.DescID;
								bRespawn = true;
							}
							UIPlayerBar.Instance.Refresh();
						}
						else
						{
							inv.EquipItem(item.Desc);
							if (item is WeaponRanged && Game.Instance().Player != null)
							{
								if (Game.Instance().Player.CurrentWeapon != null)
								{
									Game.Instance().Player.CurrentWeapon.SheathWeapon();
								}
								
								Game.Instance().Player.CurrentWeapon = item as WeaponRanged;
							}
						}
					}
				}
			}

			Refresh(true);
		}

		if (Tray != null)
		{
			Tray.Show();
		}

		if (item.EquipmentSlot == EEquipmentSlot.Skin && bRespawn)
		{
			Game.Instance().Player.gameObject.SetActive(false);
			// Cancelling any pending spawn before scheduling a new one means rapid skin changes
			// lead to one respawn, one second after the last change.
			if (IsInvoking("SpawnPlayer"))
			{
				CancelInvoke("SpawnPlayer");
			}
			
			if (NextButton != null)
			{
				NextButton.interactable = false;
			}
			Invoke("SpawnPlayer", 1.0f);
		}
	}

	void SpawnPlayer()
	{
		Inventory inv = Game.Instance().Player.GetComponent<Inventory>();
		if (inv != null)
		{
			StartCoroutine(OnCharacterSelectSkinClicked_Completed());
		}
	}

	IEnumerator OnCharacterSelectSkinClicked_Completed()
	{
		// This flag is set only when the coroutine begins, a second after the click. Until then,
		// only the disabled Next button holds the player on this screen.
		bSpawningPlayer = true;
		if (NextButton != null)
		{
			NextButton.interactable = false;
		}
		Inventory inv = Game.Instance().Player.GetComponent<Inventory>();
		if (inv != null)
		{
			inv.SaveInventory();
		}

		// Saving first and waiting for the end of frame before and after spawning lets the new
		// player exist before the tray and info panels refresh against it.
		yield return new WaitForEndOfFrame();
		Game.Instance().SpawnPlayer();

		yield return new WaitForEndOfFrame();
		Refresh();
		if (Tray != null)
		{
			Tray.Show();
		}

		yield return new WaitForEndOfFrame();
		
		bSpawningPlayer = false;
		if (NextButton != null)
		{
			NextButton.interactable = true;
		}
	}

	public void OnBuyAmmo()
	{
		Refresh();

		if (UIPlayerBar.Instance != null)
		{
			UIPlayerBar.Instance.Refresh();
		}
	}

	public void OnBuyUpgrade()
	{
		Refresh();

		if (UIPlayerBar.Instance != null)
		{
			UIPlayerBar.Instance.Refresh();
		}
	}

	public void OnBuyItem()
	{
		Refresh();

		if (UIPlayerBar.Instance != null)
		{
			UIPlayerBar.Instance.Refresh();
		}
	}
}
