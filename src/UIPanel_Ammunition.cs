/*
 * Drives the ammunition HUD: four UIButton_Weapon buttons for the current weapon, the alternate
 * weapon, an accessory and an accessory pickup, each refreshed with clip, capacity and total
 * counts read from Game.Instance().Player. While enabled it listens to GameEventManager broadcasts
 * and to the interface manager's WeaponChanged event. EarnedAmmo events create or reuse a
 * UIPanel_AmmoLoading per item, parented above that item's button. Its per-unit IncreaseAmmo
 * events come back through HandleEvents and refresh the matching button. m_currentWeaponType and
 * m_altWeaponType record which weapon type each weapon slot shows, so a weapon switch can swap the
 * slots' sprites, types and loading panels.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIPanel_Ammunition : Rust.UI.UIPanel
{
	[SerializeField]
	protected Image m_currentWeaponImage;
	[SerializeField]
	protected Image m_altWeaponImage;
	[SerializeField]
	protected Image m_accessoryImage;
	[SerializeField]
	protected Image m_accessoryPickupImage;
	[SerializeField]
	protected UIButton_Weapon m_currentWeaponButton;
	[SerializeField]
	protected UIButton_Weapon m_altWeaponButton;
	[SerializeField]
	protected UIButton_Weapon m_accessoryButton;
	[SerializeField]
	protected UIButton_Weapon m_accessoryPickupButton;
	[SerializeField]
	protected UIPanel_AmmoLoading m_loadingPanelPrefab;

	/// <summary>
	/// One loading panel per Item. A null value marks an item whose panel could not be created
	/// because no button showed it at the time; the next EarnedAmmo for that item tries again.
	/// </summary>
	protected Dictionary<Item, UIPanel_AmmoLoading> m_ammoLoadingPanels = new Dictionary<Item, UIPanel_AmmoLoading>();

	/// <summary>
	/// Seeded by BuildAmmoImages and swapped in OnWeaponChanged; together they say which weapon
	/// slot currently shows which weapon type.
	/// </summary>
	protected EWeaponType m_currentWeaponType;
	protected EWeaponType m_altWeaponType;
  /// <summary>
  /// Set by the ShowAccessoryPickup and HideAccessoryPickup events; the pickup button is shown only
  /// while this is true and a pickup exists.
  /// </summary>
  bool showAccessoryPickup;

	private void OnEnable()
	{
		// Register event handlers for Ammo Panel
		if (SingletonMonoBehaviour<GameEventManager>.Instance != null)
		{
			// Removing before adding keeps a re-enabled panel from receiving each broadcast twice.
			SingletonMonoBehaviour<GameEventManager>.Instance.BroadcastGameEvent -= HandleEvents;
			SingletonMonoBehaviour<GameEventManager>.Instance.BroadcastGameEvent += HandleEvents;
		}

		if (Game.Instance().InterfaceManager != null)
			Game.Instance().InterfaceManager.WeaponChanged += OnWeaponChanged;
	}

	public void OnDisable()
	{
		if (SingletonMonoBehaviour<GameEventManager>.Instance != null)
		{
			SingletonMonoBehaviour<GameEventManager>.Instance.BroadcastGameEvent -= HandleEvents;
		}

		if (Game.Instance() != null && Game.Instance().InterfaceManager != null)
			Game.Instance().InterfaceManager.WeaponChanged -= OnWeaponChanged;
	}

	private void Start()
	{
		InitializeAmmoButtons();
	}

	public void InitializeAmmoButtons()
	{
		BuildAmmoImages();
	}

	public void OnReloadButtonPress()
	{
		Game.Instance().Player.ReloadRangedWeapon();
	}

	public void OnChangeWeaponButtonPress()
	{
		Game.Instance().Player.SwitchRangedWeapon();
	}

	public void OnAccessoryButtonPress()
	{
		Accessory accessory = Game.Instance().Player.CurrentAccessory;
		// The count is read after UseAccessory returns true, so the button shows the quantity as
		// it stands after use; -1 is passed as the clip, as in every accessory refresh here.
		if (accessory.Quantity > 0 && Game.Instance().Player.UseAccessory())
		{
			int count = accessory.Quantity;
			UpdateButtonText(m_accessoryButton, -1, accessory.MaxCount, count);
		}
	}

	public void OnAccessoryPickupButtonPress()
	{
		Accessory accessory = Game.Instance().Player.CurrentAccessoryPickup;
		if (accessory.Quantity > 0 && Game.Instance().Player.UseAccessory(true))
		{
			int count = accessory.Quantity;
			UpdateButtonText(m_accessoryPickupButton, -1, accessory.MaxCount, count);
		}
	}

	private void HandleEvents(GameEvent gameEvent)
	{
		switch (gameEvent.EventType)
		{
			case GameEventType.EarnedAmmo:
				ItemAmountEvent itemAmount = gameEvent.Data as ItemAmountEvent;
				if (itemAmount != null)
				{
					OnEarnedAmmo(itemAmount);
				}
				break;
			case GameEventType.AmmoLoadingComplete:
				break;
			case GameEventType.AmmoUpdateHUD:
				OnAmmoUpdated(false);
				break;
			case GameEventType.AmmoUpdateHUD_Both:
				OnAmmoUpdated(true);
				break;
			case GameEventType.IncreaseAmmo:
				// Sent once per unit by UIPanel_AmmoLoading as each loading icon is removed.
				OnAmmoUpdated((gameEvent.Data as ItemAmountEvent));
				break;
     case GameEventType.ShowAccessoryPickup:
       showAccessoryPickup = true;
       ShowAmmoButtons();
       break;
    case GameEventType.HideAccessoryPickup:
       showAccessoryPickup = false;
       ShowAmmoButtons();
       break;
			default:
				break;
		}
	}

	public void OnWeaponChanged(EWeaponType type)
	{
		// Button visibility is refreshed on every weapon change, before the early return below.
		ShowAmmoButtons();

		// A type that neither slot shows leaves sprites and counts untouched.
		if (type != m_currentWeaponType && type != m_altWeaponType)
		{
			return;
		}

		// The slots are out of date only when the player now holds the type shown in the alternate
		// slot. For example, with slots showing A and B and the player switching to B, they swap
		// so the current slot shows B and the alternate shows A.
		if (Game.Instance().Player.CurrentWeapon.WeaponType == m_altWeaponType)
		{
			WeaponRanged currentWeapon = Game.Instance().Player.CurrentWeapon;
			WeaponRanged nextWeapon = Game.Instance().Player.NextWeapon;

			Sprite tempSprite = m_currentWeaponImage.sprite;
			m_currentWeaponImage.sprite = m_altWeaponImage.sprite;
			m_altWeaponImage.sprite = tempSprite;

			EWeaponType type2 = m_currentWeaponType;
			m_currentWeaponType = m_altWeaponType;
			m_altWeaponType = type2;

			int clip = -1;
			int total = -1;

			if (currentWeapon != null)
			{
				clip = currentWeapon.CurrentClip;
				// The current slot's total comes from Player.TotalAmmo, while the alternate slot
				// below uses the weapon's ReserveAmmo.
				total = Game.Instance().Player.TotalAmmo;
				UpdateButtonText(m_currentWeaponButton, clip, currentWeapon.ClipSize, total);
			}

			if (nextWeapon != null)
			{
				clip = nextWeapon.CurrentClip;
				total = nextWeapon.ReserveAmmo;
				UpdateButtonText(m_altWeaponButton, clip, nextWeapon.ClipSize, total);
			}

			// Runs after the types are swapped, so the panels follow their weapons to the swapped
			// buttons.
			SwapAmmoLoadingPanels();
		}
	}

	public void OnAmmoUpdated(bool updateBoth)
	{
		WeaponRanged curWpn = Game.Instance().Player.CurrentWeapon;

		if (curWpn != null)
		{
			UpdateButtonText(m_currentWeaponButton, curWpn.CurrentClip, curWpn.ClipSize, curWpn.ReserveAmmo);
		}

		if (updateBoth)
		{
			WeaponRanged nextWpn = Game.Instance().Player.NextWeapon;
			if (nextWpn != null)
			{
				UpdateButtonText(m_altWeaponButton, nextWpn.CurrentClip, nextWpn.ClipSize, nextWpn.ReserveAmmo);
			}
		}
	}

	public void OnAmmoUpdated(ItemAmountEvent data)
	{
		WeaponRanged curWpn = Game.Instance().Player.CurrentWeapon;
		WeaponRanged nextWpn = Game.Instance().Player.NextWeapon;
		Accessory curAccessory = Game.Instance().Player.CurrentAccessory;
		Accessory curAccessoryPickup = Game.Instance().Player.CurrentAccessoryPickup;

		// Checked in the order current weapon, next weapon, accessory, pickup; only the first slot
		// holding the event's item is refreshed, and an item held by none is ignored.
		if (data.Item == curWpn) //If it's our weapon, update it
		{
			if (curWpn != null)
			{
				UpdateButtonText(m_currentWeaponButton, curWpn.CurrentClip, curWpn.ClipSize, curWpn.ReserveAmmo);
			}
		}
		else if (data.Item == nextWpn)
		{
			if (nextWpn != null)
			{
				UpdateButtonText(m_altWeaponButton, nextWpn.CurrentClip, nextWpn.ClipSize, nextWpn.ReserveAmmo);
			}
		}
		else if (data.Item == curAccessory) //If it's our accessory, update it
		{
			if (curAccessory != null)
			{
				UpdateButtonText(m_accessoryButton, -1, curAccessory.Quantity, curAccessory.Quantity);
			}
		}
		else if (data.Item == curAccessoryPickup)
		{
			if (curAccessoryPickup != null)
			{
				UpdateButtonText(m_accessoryPickupButton, -1, curAccessoryPickup.Quantity, curAccessoryPickup.Quantity);
			}
		}
	}

  private void OnEarnedAmmo(ItemAmountEvent itemAmount)
	{
		Item item = itemAmount.Item;
		if (item != null)
		{
			if (m_ammoLoadingPanels.ContainsKey(item))
			{
				if (m_ammoLoadingPanels[item] != null)
				{
					UIButton_Weapon button = GetItemButton(item);
					if (button != null)
					{
						// Earning a positive amount forces the button visible before the icons are
						// added.
						if (itemAmount.Amount > 0)
						{
							// Show button
							button.ForceUnhide();
						}
					}
					m_ammoLoadingPanels[item].AddAmmo(itemAmount);
				}
				else
				{
					// Create a new panel
					CreateNewAmmoLoadingPanel(itemAmount);
				}
			}
			else
			{
				// Create a new panel
				m_ammoLoadingPanels.Add(item, null);
				// The null placeholder added first keeps the key present, so if no button shows
				// this item yet, later events land in the branch that retries creation.
				CreateNewAmmoLoadingPanel(itemAmount);
			}
		}
	}
	
	private void CreateNewAmmoLoadingPanel(ItemAmountEvent itemAmount)
	{
		// With no button currently showing the item, nothing is created and the dictionary entry
		// keeps its previous value, null for a new item.
		RectTransform itemButtonRT = GetItemButtonTransform(itemAmount.Item);
		if (itemButtonRT != null)
		{
			UIPanel_AmmoLoading panel = Instantiate(m_loadingPanelPrefab);
			if (panel != null)
			{
				m_ammoLoadingPanels[itemAmount.Item] = panel;
				m_ammoLoadingPanels[itemAmount.Item].Item = itemAmount.Item;

				RectTransform rt = panel.GetComponent<RectTransform>();
				rt.SetParent(itemButtonRT, false);

				Vector2 pos = rt.anchoredPosition;
				// Sets the panel's y to the button's height, e.g. 80 for an 80-unit-tall button,
				// so the icon stack starts there.
				pos.y = itemButtonRT.rect.height;
				rt.anchoredPosition = pos;

				UIButton_Weapon button = GetItemButton(itemAmount.Item);
				if (button != null)
				{
					if (itemAmount.Amount > 0)
					{
						// Show button
						button.ForceUnhide();
					}
				}
				m_ammoLoadingPanels[itemAmount.Item].AddAmmo(itemAmount);
			}
		}
	}

	/// <summary>
	/// Maps an item to the button of the first player slot holding it; a null item matches the
	/// first slot whose player item is also null.
	/// </summary>
	private UIButton_Weapon GetItemButton(Item item)
	{
		Item currentWeapon = Game.Instance().Player.CurrentWeapon;
		Item nextWeapon = Game.Instance().Player.NextWeapon;
		Item currentAccessory = Game.Instance().Player.CurrentAccessory;
		Item currentAccessoryPickup = Game.Instance().Player.CurrentAccessoryPickup;

		if (currentWeapon == item)
		{
			return m_currentWeaponButton;
		}
		else if (nextWeapon == item)
		{
			return m_altWeaponButton;
		}
		else if (currentAccessory == item)
		{
			return m_accessoryButton;
		}
		else if (currentAccessoryPickup == item)
		{
			return m_accessoryPickupButton;
		}
		return null;
	}

	private RectTransform GetItemButtonTransform(Item item)
	{
		UIButton_Weapon button = GetItemButton(item);
		if (button != null)
		{
			return button.GetComponent<RectTransform>();
		}
		return null;
	}

	/// <summary>
	/// Re-parents each weapon's panel under the button that GetItemButton now resolves for it and
	/// resets its y to that button's height. Nothing moves unless both weapons resolve to a button.
	/// </summary>
	private void SwapAmmoLoadingPanels()
	{
		Item currentWeapon = Game.Instance().Player.CurrentWeapon;
		Item altWeapon = Game.Instance().Player.NextWeapon;
		RectTransform currentRT = GetItemButtonTransform(currentWeapon);
		RectTransform altRT = GetItemButtonTransform(altWeapon);
		if (currentRT != null && altRT != null)
		{
			if (m_ammoLoadingPanels.ContainsKey(currentWeapon))
			{
				UIPanel_AmmoLoading panel = m_ammoLoadingPanels[currentWeapon];
				if (panel != null)
				{
					RectTransform rt = panel.GetComponent<RectTransform>();
					rt.SetParent(currentRT, false);

					Vector2 pos = rt.anchoredPosition;
					pos.y = currentRT.rect.height;
					rt.anchoredPosition = pos;
				}
			}
			if (m_ammoLoadingPanels.ContainsKey(altWeapon))
			{
				UIPanel_AmmoLoading panel = m_ammoLoadingPanels[altWeapon];
				if (panel != null)
				{
					RectTransform rt = panel.GetComponent<RectTransform>();
					rt.SetParent(altRT, false);

					Vector2 pos = rt.anchoredPosition;
					pos.y = altRT.rect.height;
					rt.anchoredPosition = pos;
				}
			}
		}
	}

	private void BuildAmmoImages()
	{
		WeaponRanged currentWeapon = Game.Instance().Player.CurrentWeapon;
		WeaponRanged otherWeapon = Game.Instance().Player.NextWeapon;
		Accessory currentAccessory = Game.Instance().Player.CurrentAccessory;
		Accessory currentAccessoryPickup = Game.Instance().Player.CurrentAccessoryPickup;

		// Make sure all are showing
		ShowAmmoButtons();

		// Shared by all four blocks below; each block sets both values before using them.
		int clip = -1;
		int total = -1;
		// A slot whose item is missing or has no icon path keeps its earlier sprite and, for
		// weapons, its recorded type.
		if (currentWeapon != null && !string.IsNullOrEmpty(currentWeapon.HudIcon))
		{
			m_currentWeaponType = currentWeapon.WeaponType;

			clip = currentWeapon.CurrentClip;
			total = Game.Instance().Player.TotalAmmo;

			m_currentWeaponImage.sprite = Resources.Load<Sprite>(currentWeapon.HudIcon);
			if (m_currentWeaponImage.sprite == null)
			{
				Debug.LogError("ERROR UIAmmoIndicator::InitializeHudIcons Unable to load Icon: " + currentWeapon.HudIcon);
			}
			UpdateButtonText(m_currentWeaponButton, clip, currentWeapon.ClipSize, total);
		}

		if (otherWeapon != null && !string.IsNullOrEmpty(otherWeapon.HudIcon))
		{
			m_altWeaponType = otherWeapon.WeaponType;

			clip = otherWeapon.CurrentClip;
			total = otherWeapon.ReserveAmmo;

			m_altWeaponImage.sprite = Resources.Load<Sprite>(otherWeapon.HudIcon);
			if (m_altWeaponImage.sprite == null)
			{
				Debug.LogError("ERROR UIAmmoIndicator::InitializeHudIcons Unable to load Icon: " + otherWeapon.HudIcon);
			}
			UpdateButtonText(m_altWeaponButton, clip, otherWeapon.ClipSize, total);
		}

		if (currentAccessory != null && !string.IsNullOrEmpty(currentAccessory.HudIcon))
		{
			clip = -1;
			total = currentAccessory.Quantity;

			m_accessoryImage.sprite = Resources.Load<Sprite>(currentAccessory.HudIcon);
			if (m_accessoryImage.sprite == null)
			{
				Debug.LogError("ERROR UIAmmoIndicator::InitializeHudIcons Unable to load Icon: " + currentAccessory.HudIcon);
			}
			UpdateButtonText(m_accessoryButton, clip, currentAccessory.MaxCount, total);
		}

		if (currentAccessoryPickup != null && !string.IsNullOrEmpty(currentAccessoryPickup.HudIcon))
		{
			clip = -1;
			total = currentAccessoryPickup.Quantity;

			m_accessoryPickupImage.sprite = Resources.Load<Sprite>(currentAccessoryPickup.HudIcon);
			if (m_accessoryPickupImage.sprite == null)
			{
				Debug.LogError("ERROR UIAmmoIndicator::InitializeHudIcons Unable to load Icon: " + currentAccessoryPickup.HudIcon);
			}
			UpdateButtonText(m_accessoryPickupButton, clip, currentAccessoryPickup.MaxCount, total);
		}
	}

	/// <summary>
	/// Thin pass-through; the button must be non-null, as Refresh is called on it directly.
	/// </summary>
	private void UpdateButtonText(UIButton_Weapon button, int current, int clipSize, int total)
	{
		button.Refresh(current, clipSize, total);
	}

	protected void ShowAmmoButtons()
	{
		WeaponRanged currentWeapon = Game.Instance().Player.CurrentWeapon;
		WeaponRanged otherWeapon = Game.Instance().Player.NextWeapon;
		Accessory currentAccessory = Game.Instance().Player.CurrentAccessory;
		Accessory currentAccessoryPickup = Game.Instance().Player.CurrentAccessoryPickup;

		// Item is assigned even when null, so a button never keeps an item the player no longer
		// holds.
		m_currentWeaponButton.Item = currentWeapon;
		if (m_currentWeaponButton != null && currentWeapon != null)
		{
			m_currentWeaponButton.Unhide();
		}
		else
		{
			m_currentWeaponButton.Hide();
		}

		m_altWeaponButton.Item = otherWeapon;
		if (m_altWeaponButton != null && otherWeapon != null)
		{
			m_altWeaponButton.Unhide();
		}
		else
		{
			m_altWeaponButton.Hide();
		}

		m_accessoryButton.Item = currentAccessory;
		if (m_accessoryButton != null && currentAccessory != null)
		{
			m_accessoryButton.Unhide();
		}
		else
		{
			m_accessoryButton.Hide();
		}

		m_accessoryPickupButton.Item = currentAccessoryPickup;
		// Unlike the other three, the pickup button also needs showAccessoryPickup to be set
		// before it is unhidden.
		if (m_accessoryPickupButton != null && currentAccessoryPickup != null && showAccessoryPickup)
		{
			m_accessoryPickupButton.Unhide();
		}
		else
		{
			m_accessoryPickupButton.Hide();
		}
	}
}
