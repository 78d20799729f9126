/*
 * Drives the ammo screen: once the player's inventory has loaded, it gives each ammo panel the
 * item equipped in the matching slot and pushes a shared purchase multiplier to every panel. The
 * player can cycle that multiplier, and the panels re-read it on each text refresh. Start also
 * shows the watch-ad reward, and asks the player bar to show, retrying until the bar exists. The
 * Next and watch-ad handlers save the inventory before moving on or after granting the reward.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Globalization;

public class UIAmmoScreen : MonoBehaviour
{
	/// <summary>
	/// Panel order sets each panel's slot through Index2Slot: panel 0 gets the primary weapon,
	/// panel 1 the special weapon, and any later panel the accessory.
	/// </summary>
	public UIAmmoInfoPanel[] Panels = new UIAmmoInfoPanel[0];
	public Text MultiplierText;
	/// <summary>
	/// A value of -1 is shown as "MAX"; any positive value is shown as that number.
	/// </summary>
	private int Multiplier = -1;
	private Animator Animator;
    public Text WatchAdValueText;

	/// <summary>
	/// Any index outside 0 and 1, negative ones included, falls through to the accessory slot.
	/// </summary>
	private EEquipmentSlot Index2Slot( int idx)
	{
		switch (idx){
		case 0:
			return EEquipmentSlot.PrimaryWeapon;
		case 1:
			return EEquipmentSlot.SpecialWeapon;
		default:
			return EEquipmentSlot.Accessory;
		}
	}

	IEnumerator Start () 
	{
		Animator = GetComponent<Animator> ();
		// The panels are filled only after this wait, so GetEquippedItem reads the loaded
		// inventory.
		yield return new WaitForPlayerInventoryLoaded ();
		Inventory inv = Game.Instance().Player.GetComponent<Inventory>();
		if (inv != null) {
			int islot = 0;
			foreach (UIAmmoInfoPanel Panel in Panels) {
				Item i = inv.GetEquippedItem(Index2Slot(islot));

				Panel.Item = i;
				Panel.Multiplier = Multiplier;
				Panel.Refresh();
				islot++;
			}
		}

        if(WatchAdValueText != null)
        {
            // The "C0" format with en-US gives a dollar sign and no decimals: a value of 1500
            // shows as "$1,500".
            string cash = SingletonMonoBehaviour<GameData>.Instance.WatchAdValue.ToString("C0", CultureInfo.CreateSpecificCulture("en-US"));
            WatchAdValueText.text = cash;
        }

        RefreshText();
		RequestPlayerBar ();
	}

	public void OnEnable()
	{
	}

	void RequestPlayerBar()
	{
		if (UIPlayerBar.Instance != null) {
			UIPlayerBar.Instance.Show(0);
			UIManager manager = Game.Instance().InterfaceManager;
			if(manager != null) {
				UIPlayerBar.Instance.BackButtonPath = manager.m_screenList.m_characterSelectScreenPath;
			}
		} else {
			// The player bar may not exist yet, so this re-invokes itself every second until
			// UIPlayerBar.Instance is set.
			Invoke("RequestPlayerBar", 1.0f);
		}
	}

	void Update ()
	{
	
	}

	public void Refresh()
	{
		Inventory inv = Game.Instance().Player.GetComponent<Inventory>();
		if (inv == null) {
			return;
		}

		foreach (UIAmmoInfoPanel Panel in Panels) {
			Panel.RefreshText();
		}
	}

	public void RefreshText()
	{
		if (MultiplierText != null) {
			MultiplierText.text = "x " + ((Multiplier > 0) ? Multiplier.ToString() : "MAX");
		}
		Inventory inv = Game.Instance().Player.GetComponent<Inventory>();
		if (inv != null) {
			foreach (UIAmmoInfoPanel Panel in Panels) {
				Panel.Multiplier = Multiplier;
				Panel.RefreshText();
			}
		}	
	}

	public virtual void OnNextClicked()
	{
		Inventory inv = Game.Instance().Player.GetComponent<Inventory>();
		if (inv!=null) {
			inv.SaveInventory();
		}
		UIManager manager = Game.Instance().InterfaceManager;
		manager.TransitionScreen(manager.m_screenList.m_missionScreenPath);
	}

	/// <summary>
	/// The cycle runs 1 → 5 → 10 → -1 (MAX) → 1. Any other value, including the starting -1, goes
	/// to 1.
	/// </summary>
	public void OnChangeMultiplier()
	{
		if (Multiplier == 1) {
			Multiplier = 5;
		} else if (Multiplier == 5) {
			Multiplier = 10;
		} else if (Multiplier == 10) {
			Multiplier = -1;
		} else {
			Multiplier = 1;
		}
		RefreshText ();
	}

    public void OnWatchAdClicked()
    {
		Debug.Log ("AD PLAYED!");
		Inventory inv = Game.Instance().Player.GetComponent<Inventory>();
		if (inv != null) {
            // The reward is saved right away, so it is kept even if the player leaves the screen
            // next.
            inv.SoftCurrency += SingletonMonoBehaviour<GameData>.Instance.WatchAdValue;
            inv.SaveInventory();
		}

        //refresh player bar
        UIPlayerBar.Instance.Refresh();

        //close cash panel
        UIPlayerBar.Instance.CloseCashPanel();
	}

}
