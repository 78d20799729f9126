/*
 * Displays one equipped item or character: name, type, icon, ammo, level stars and locked state,
 * plus a selected state driven through the animator. Item and Char exclude each other, since
 * setting one clears the other, and Refresh picks a layout from the item's runtime type. A click
 * passes the item or character to a message receiver, clears selection on the receiver and
 * everything under it, then selects this panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISurvivalItemPanel : MonoBehaviour
{
	public Text Name;
	public Text ItemType;
	public Image Icon;
	public Text Ammo;
	public GameObject Locked;
	public GameObject MessageReciever;
	public Image[] LevelStarsBkg = new Image[0];
	public Image[] LevelStars = new Image[0];
	public Animator Animator;

	protected Item		_Item;
	protected SkinDesc 	_Char;
	private bool		_IsSelected;

	private Color OriginalNameColor = Color.white;

	public bool IsValid() {
		return  	_Item != null || _Char != null;
	}

	public Item Item { 
		get { return _Item; } 
		set { _Item = value; _Char = null; } 
	} 

	public SkinDesc Char { 
		get { return _Char; }
		set { _Char = value; _Item = null; }
	}

	public  bool IsSelected {
		get { return _IsSelected; }
		set { _IsSelected = value; }
	}

	/// <summary>
	/// Captures the designed name colour before the first Refresh can turn it white.
	/// </summary>
	void Start () {
	 	if (Name != null) {
			OriginalNameColor = Name.color;
		}

	 	Refresh();

	 	if (Animator != null) {
	 		Animator.SetBool ("Selected", IsSelected);
	 	}
	}
	
	public void Refresh() {

		if (!IsValid()) {
			return;
		}
		// The type tests run in order and the first match wins. A Weapon that is neither ranged
		// nor melee, and any other item, gets only RefreshItem, which leaves the Ammo text as it
		// was.
		if (this.Item is WeaponRanged) {
			RefreshWeaponRanged();
		} else if (this.Item is WeaponMelee) {
			RefreshWeaponMelee();
		} else if (this.Item is Weapon) {
			RefreshItem ();
		} else if (this.Item is Accessory) {
			RefreshAccessory ();
		} else if (this.Item != null) {
			RefreshItem ();			
		} else if (Char != null) {
			RefreshCharacter();
		}
	}

	private void RefreshWeaponRanged() {
		WeaponRanged weapon = this.Item as WeaponRanged;
        if (this.Ammo != null) {
        	// Locked weapons hide the ammo count.
        	this.Ammo.gameObject.SetActive(!this.Item.Desc.m_locked);
        	this.Ammo.text 			    = string.Format("{0}/{1}", weapon.AmmoCount, weapon.MaxAmmo);
        }
		RefreshItem();
	}

	private void RefreshWeaponMelee() {
        if (this.Ammo != null) {
        	this.Ammo.gameObject.SetActive(false);
        }
		RefreshItem();
	}

	private void RefreshItem() {
		if (Name != null) {
			// Items that are not owned keep their designed colour; owned ones turn white.
			if (this.Item.NotOwned)
				Name.color = OriginalNameColor;
			else
				Name.color = Color.white;
			
			Name.text = this.Item.Name;
		}
		if (ItemType != null) {
			ItemType.text = this.Item.TypeName;
		}
		if (Icon != null) {
			Icon.sprite = Resources.Load<Sprite> (this.Item.Desc.m_iconPath);
		}
		// Background stars show up to MaxLevel, and filled stars up to and including Level, so
		// Level 0 already fills one. With MaxLevel 4 and Level 1, four backgrounds and two filled
		// stars show.
		for (int i = 0; i < LevelStarsBkg.Length; i++) {
			LevelStarsBkg[i].gameObject.SetActive(i < this.Item.MaxLevel);
		}			
		for (int i = 0; i < LevelStars.Length; i++) {
			LevelStars[i].gameObject.SetActive(i <= this.Item.Level);
		}
		if (Locked != null) {
			Locked.SetActive(this.Item.Locked);
		}
	}

	private void RefreshAccessory() {
       	if (this.Ammo != null) {
        	this.Ammo.gameObject.SetActive(false);
       	}
		RefreshItem();
	}

	private void RefreshCharacter() {
		if (Name != null) {
			Name.text = this.Char.Label;
		}
		if (ItemType != null) {
			ItemType.text = "CHARACTER";
		}
		if (Icon != null) {
			Icon.sprite = Resources.Load<Sprite> (this.Char.Icon);
		}
        if (this.Ammo != null) {
        	this.Ammo.gameObject.SetActive(false);
        }

		for (int i = 0; i < LevelStarsBkg.Length; i++) {
			LevelStarsBkg[i].gameObject.SetActive(false);
		}			
		for (int i = 0; i < LevelStars.Length; i++) {
			LevelStars[i].gameObject.SetActive(false);
		}
	}

	public void OnClicked(string message) {
		if   (MessageReciever != null) {
			if   (this.Item != null) {
				MessageReciever.SendMessage(message, this.Item, SendMessageOptions.DontRequireReceiver);
			} else if (this.Char != null) {
				MessageReciever.SendMessage(message, this.Char, SendMessageOptions.DontRequireReceiver);
			}
			// BroadcastMessage reaches the receiver and all its children, clearing other panels
			// and possibly this one, so OnSelect must come after it.
			MessageReciever.BroadcastMessage ("OnUnselect", SendMessageOptions.DontRequireReceiver);
		}	
		
		OnSelect();
	}

	public void OnUnselect() {
		IsSelected 	= false;
		if (Animator != null) {
			Animator.SetBool ("Selected", IsSelected);
		}
	}
	public void OnSelect() {
		IsSelected 	= true;
		if (Animator != null) {
			Animator.SetBool ("Selected", IsSelected);
		}
	}
}
