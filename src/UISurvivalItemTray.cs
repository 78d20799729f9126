/*
 * Builds a tray of panels for the player's equipped items. Refresh reads the inventory and, from a
 * hidden template, creates or updates one panel per filled slot, with the skin sent to a separate
 * panel. Select moves the highlight to the panel for a slot and returns its item, tracking the
 * highlighted index in CurrentIdx.
 */
using UnityEngine;
using UnityEngine.UI;
using Rust;

public class UISurvivalItemTray : MonoBehaviour {
	public UISurvivalItemPanel ButtonTemplate;
	public GridLayoutGroup	  GridTray;
	public UISurvivalItemPanel SkinPanel;
	private UISurvivalItemPanel[] Buttons   = new UISurvivalItemPanel[4];
	private int CurrentIdx 			= -1;
	
	public int Slot2Index(EEquipmentSlot slot) {
		int idx = (int)slot;
		// Slot values shift down by one to index the four-entry Buttons array.
		return idx - 1;
	}
	
	public void Show() {
		Animator anim = GetComponent<Animator>();
		if (anim != null) {
			// Clearing the opposite trigger keeps a pending one from firing after this call.
			anim.ResetTrigger("Hide");
			anim.SetTrigger("Show");
		}
	}
	
	public void Hide() {
		Animator anim = GetComponent<Animator>();
		if (anim != null) {
			anim.ResetTrigger("Show");
			anim.SetTrigger("Hide");
		}
	}
	
	public Item Select(EEquipmentSlot slot) {
		if (SkinPanel != null) {
           	SkinPanel.OnUnselect();
			if (slot == EEquipmentSlot.Skin) {
            	SkinPanel.OnSelect();
	            return SkinPanel.Item;
			}
		}
		int idx = Slot2Index(slot);
		// Selecting the slot already highlighted changes nothing and returns null.
		if (CurrentIdx != idx) {
			if (CurrentIdx != -1 && CurrentIdx < Buttons.Length) {
				Buttons[CurrentIdx].OnUnselect();
			}
			CurrentIdx  = idx;
			if (CurrentIdx != -1 && CurrentIdx < Buttons.Length) {
				Buttons[CurrentIdx].OnSelect();
				return Buttons[CurrentIdx].Item;
			}
		}
		return null;
	}	
	
	// Use this for initialization
	void Start () {
		if (ButtonTemplate != null) {
			// The template serves only as a clone source and stays hidden in the grid.
			ButtonTemplate.gameObject.SetActive(false);	
		}
	}
	
	public void Clear() {
		foreach (UISurvivalItemPanel p in Buttons) {
			if (p != null) {
				Destroy(p.gameObject);
			}
		}
	}
	
	public void Refresh() {
		if (Game.Instance().Player != null) {
			Inventory inventory 	 = Game.Instance().Player.GetComponent<Inventory>();
			if (inventory != null) {
				Item skin	 = inventory.GetEquippedItem(EEquipmentSlot.Skin);
				Item primary = inventory.GetEquippedItem(EEquipmentSlot.PrimaryWeapon);
				Item special = inventory.GetEquippedItem(EEquipmentSlot.SpecialWeapon);
				Item melee   = inventory.GetEquippedItem(EEquipmentSlot.MeleeWeapon);
				Item accessory = inventory.GetEquippedItem(EEquipmentSlot.Accessory);
				
				CreateButton(primary);
				CreateButton(special);
				CreateButton(melee);
				CreateButton(accessory);

				if (SkinPanel != null) {
	              	SkinPanel.Item   = skin;
	              	SkinPanel.Refresh();
				}
			} 
		}
	}
	
	private void CreateButton(Item item) {
		if (item == null) {
			return;
		}
		UISurvivalItemPanel button = null;
		// The index comes from the item's own slot, not from call order, so each slot reuses its
		// own panel.
		int index = Slot2Index(item.EquipmentSlot);
		if (index < Buttons.Length) {
			button = Buttons[index];
		}
		
		if (button == null) {
			GameObject go   = GameObject.Instantiate(ButtonTemplate.gameObject);
			
			if (go != null) {
				button = go.GetComponent<UISurvivalItemPanel>();
				if (button != null) {
					// A new panel is not refreshed here; its own Start does that when it runs.
					button.Item = item;
				}
				go.SetActive(true);
				go.transform.SetParent(GridTray.transform);
				Buttons[index] 	= button;
			}
		} else {
			button.Item = item;
			button.Refresh();
		}
	}
}
