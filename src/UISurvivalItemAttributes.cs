/*
 * Shows an item's stat rows and boost text, choosing the layout from the kind of item held in
 * Item. Refresh hides every stat row and the description, sets the stats and hide buttons from
 * ShowStats, and then sends Item to one refresh method: placeholder, ranged weapon, melee weapon,
 * accessory, skin-described or boost-described. Each stat branch fills Attributes rows in order
 * through RefreshStatLine and compares the current level's values with the values UpgradePoints
 * levels ahead. Another component sets Item and UpgradePoints before calling Refresh. ShowStats is
 * read from PlayerPrefs in Start and written by the two stats button handlers, which then refresh
 * again.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISurvivalItemAttributes : MonoBehaviour
{
    [Header("UI")]
    public Text BoostName;
    public Text BoostNameGrey;
    public Text BoostNameGold;
    public Text BoostText;
    public Text BoostTextGrey;
    public Text BoostTextGold;
    public GameObject LockIcon;
    public GameObject AccessoryDescription;
    public GameObject AttributeBoost;
	public GameObject StatsButton;
	public GameObject HideButton;
	public GameObject NextLevelObject;
	
    [Header("Icons")]  
    public Sprite Icon_Accuracy;
    public Sprite Icon_Piercing;
    public Sprite Icon_StoppingPower;
    public Sprite Icon_ReloadSpeed;
    public Sprite Icon_ClipSize;
    public Sprite Icon_MaxAmmo;
    public Sprite Icon_Damage;
    public Sprite Icon_Critical;
    public Sprite Icon_MaxCount;
	
    public Sprite Icon_HealthBonus;
    public Sprite Icon_AccuracyBonus;
    public Sprite Icon_CritBonus;
    public Sprite Icon_AmmoBonus;
    public Sprite Icon_ArmorBonus;
    
	[Header("Attributes")]
	public UISurvivalItemStat[] Attributes = new UISurvivalItemStat[0];
    public GameObject MessageReciever;

    [System.NonSerialized]
    public Item Item;
    [System.NonSerialized]
    public int UpgradePoints;
	[System.NonSerialized]
	public bool ShowStats;
	[System.NonSerialized]
	public bool ShowStatsButton = true;
	
	void Start()
	{
		// A stored 1 means shown; a missing key or any other stored value means hidden.
		ShowStats = PlayerPrefs.GetInt("ShowStats", 0)==1?true:false;
		
        Refresh();
	}
	
	public void Refresh()
	{
		// Every row is hidden first so that rows the current item type does not use stay hidden;
		// each refresh method turns on only the rows it fills.
		foreach(var a in Attributes)
		{
			a.gameObject.SetActive(false);
		}
		
		if (AccessoryDescription!=null)
		{
			AccessoryDescription.SetActive(false);
		}		
		
		if (NextLevelObject!=null) NextLevelObject.SetActive(ShowStats);
		
		// Exactly one of the two buttons is shown: Stats while the rows are hidden, Hide while
		// they are shown.
		if (ShowStatsButton)
		{
			if (StatsButton!=null) StatsButton.SetActive(!ShowStats);
			if (HideButton!=null) HideButton.SetActive(ShowStats);
		}		

        if (Item!=null)
        {
			// Placeholder is tested before the item's type, so a placeholder weapon still gets the
			// description view; the skin and boost cases go by the type of Desc, not of Item.
			if (Item.Placeholder)
			{
				RefreshPlaceholder(Item);
			}
            else
            if (Item is WeaponRanged)
            {
                RefreshWeaponRanged(Item as WeaponRanged);
            }
            else
            if (Item is WeaponMelee)
            {
                RefreshWeaponMelee(Item as WeaponMelee);
            }
            else
            if (Item is Accessory)
            {
                RefreshAccessory(Item as Accessory);
            }
            else
            if (Item!=null && Item.Desc is SkinDesc)
            {
                RefreshCharacter(Item);
            }
            else
            if (Item!=null && Item.Desc is BoostDesc)
            {
                RefreshBoost(Item as Boost);
            }
        }		
	}
	
	/// <summary>
	/// With ShowStats false the row stays hidden from Refresh. Otherwise it shows the current value
	/// and the change to the next value, e.g. stat 10 and next 14 give "+4"; callers with no next
	/// level pass stat as next, which shows "+0".
	/// </summary>
	void RefreshStatLine(UISurvivalItemStat ui, Sprite icon, string statName, int stat, int next)
	{
		if (ShowStats==false) return;
		
		int diff = next-stat; 
		string sign = "+";
		if (diff<0)
		{
			sign = "-";
		}
		
		ui.gameObject.SetActive(true);
		if (ui.Icon!=null)
		{
			ui.Icon.sprite = icon;
		}			

		if (ui.StatName!=null)
		{
			ui.StatName.text= statName.ToUpper();
		}				
		
		if (ui.Stat!=null)
		{
			ui.Stat.text= stat.ToString();
		}				
		
		if (ui.StatNext!=null)
		{
			ui.StatNext.text = sign + diff.ToString();
		}						
	}
	
	/// <summary>
	/// Shows the description in the first Text under AccessoryDescription, hides the boost section
	/// and turns off both stats buttons, overriding what Refresh just set for them.
	/// </summary>
	void RefreshPlaceholder(Item item)
	{
		AccessoryDescription.SetActive(true);
        AccessoryDescription.GetComponentInChildren<Text>().text = item.Desc.m_description;
		
		if (AttributeBoost!=null)
		{
			AttributeBoost.SetActive(false);
		}
		
		StatsButton.SetActive(false);
		HideButton.SetActive(false);		
	}
	
	void RefreshCharacter(Item item)
	{
        SkinDesc desc = item.Desc as SkinDesc;
        int attribIdx = 0;
        // The level is clamped below MaxLevel, e.g. LevelIdx 5 with MaxLevel 5 gives 4.
        int lvl = Mathf.Min(item.LevelIdx, item.MaxLevel - 1);

        // This keeps desc.Attributes[lvl] in range; when it is out of range, only the rows hidden
        // by Refresh remain.
        if (lvl < desc.Attributes.Length)
        {
            SkinDesc.AttributeData attributes = desc.Attributes[lvl];
            SkinDesc.AttributeData nextAttribute = null;
           
            // The preview entry is lvl + UpgradePoints, e.g. lvl 1 with 2 points and 5 entries
            // reads index 3; past the end nextAttribute stays null and each row shows no change.
            if (UpgradePoints > 0 && lvl + UpgradePoints < desc.Attributes.Length)   //If there's next level available.
            {
                nextAttribute = desc.Attributes[lvl + UpgradePoints];
            }

            if (attributes == null)
            {
                return;
            }

            //Displaying
            RefreshStatLine(Attributes[attribIdx++], Icon_HealthBonus, "Health Bonus", attributes.HealthBonus, nextAttribute != null ? nextAttribute.HealthBonus : attributes.HealthBonus);
            RefreshStatLine(Attributes[attribIdx++], Icon_AccuracyBonus, "Accuracy Bonus", attributes.AccuracyBonus, nextAttribute != null ? nextAttribute.AccuracyBonus : attributes.AccuracyBonus);
            // The Crit Bonus row displays the MeleeBonus value.
            RefreshStatLine(Attributes[attribIdx++], Icon_CritBonus, "Crit Bonus", attributes.MeleeBonus, nextAttribute != null ? nextAttribute.MeleeBonus : attributes.MeleeBonus);
            RefreshStatLine(Attributes[attribIdx++], Icon_ArmorBonus, "Armor Bonus", attributes.ArmorBonus, nextAttribute != null ? nextAttribute.ArmorBonus : attributes.ArmorBonus);
            RefreshStatLine(Attributes[attribIdx++], Icon_AmmoBonus, "Ammo Bonus", attributes.StartingAmmoBonus, nextAttribute != null ? nextAttribute.StartingAmmoBonus : attributes.StartingAmmoBonus);

            if (AttributeBoost!=null)
            {
                AttributeBoost.SetActive(true);
            }

            if (BoostText != null && BoostName != null && BoostNameGold != null && Item.BoostDesc != null)
            {
                // The boost has three states: lvl on the last entry shows white unlocked text; lvl
                // plus points reaching the last entry shows gold text; otherwise grey text with
                // the lock icon. E.g. 5 entries, lvl 2 and 2 points give 4 >= 4, which is gold.
                // Each state clears the other two text pairs so only one colour is visible.
                if (lvl == desc.Attributes.Length - 1)    //Last attribute level active, display with white text
                {
                    BoostName.text = Item.BoostDesc.m_name;
                    BoostNameGrey.text = string.Empty;
                    BoostNameGold.text = string.Empty;
                    BoostText.text = Item.BoostDesc.m_description;
                    BoostTextGrey.text = string.Empty;
                    BoostTextGold.text = string.Empty;
                    LockIcon.SetActive(false);
                }
                else if (lvl + UpgradePoints >= desc.Attributes.Length - 1)    //Last attribute level available with upgrades, display with full gold text
                {
                    BoostName.text = string.Empty;
                    BoostNameGrey.text = string.Empty;
                    BoostNameGold.text = Item.BoostDesc.m_name;
                    BoostText.text = string.Empty;
                    BoostTextGrey.text = string.Empty;
                    BoostTextGold.text = Item.BoostDesc.m_description;
                    LockIcon.SetActive(false);
                }
                else    //Last attribute level not active yet, display with grey text
                {
                    BoostName.text = string.Empty;
                    BoostNameGrey.text = Item.BoostDesc.m_name;
                    BoostNameGold.text = string.Empty;
                    BoostText.text = string.Empty;
                    BoostTextGrey.text = Item.BoostDesc.m_description;
                    BoostTextGold.text = string.Empty;
                    LockIcon.SetActive(true);
                }
            }
        }
        
	}
	
	void RefreshWeaponRanged(WeaponRanged weap)
	{
		int attribIdx = 0;
		
		// The current values come from the weapon's own Attributes, while the preview is read from
		// the description's per-level array.
		WeaponRangedDesc.AttributeData attributes = weap.Attributes;
		WeaponRangedDesc.AttributeData nextAttributes = null;
		
		// With MaxLevel 3 and LevelIdx 7, lvl is 2, so the preview index starts from the last
		// valid level.
		int lvl = Mathf.Min(weap.LevelIdx, weap.MaxLevel-1);      //Make sure that weapon level is smaller than the cost array
		// The preview is skipped when the weapon has no ranged description or when lvl +
		// UpgradePoints runs past its attribute array.
		if (UpgradePoints > 0 && weap.WeaponRangedDesc!=null && lvl + UpgradePoints < weap.WeaponRangedDesc.Attributes.Length)   //If there's next level available.
		{
			nextAttributes = weap.WeaponRangedDesc.Attributes[lvl + UpgradePoints];
		}
		
		// Returning here leaves every stat row hidden and the boost section as it was.
		if (attributes == null)
		{
			return;
		}
		
		//Displaying
		RefreshStatLine(Attributes[attribIdx++], Icon_Accuracy,"Accuracy",attributes.Accuracy, nextAttributes!=null? nextAttributes.Accuracy : attributes.Accuracy );
        RefreshStatLine(Attributes[attribIdx++], Icon_Piercing,"Piercing",attributes.Piercing, nextAttributes != null ? nextAttributes.Piercing : attributes.Piercing);
        RefreshStatLine(Attributes[attribIdx++], Icon_StoppingPower,"Stopping Power",attributes.StoppingPower, nextAttributes != null ? nextAttributes.StoppingPower : attributes.StoppingPower);
        // The Reload Amount row uses the ReloadSpeed icon.
        RefreshStatLine(Attributes[attribIdx++], Icon_ReloadSpeed,"Reload Amount",attributes.ReloadAmount, nextAttributes != null ? nextAttributes.ReloadAmount : attributes.ReloadAmount);
        RefreshStatLine(Attributes[attribIdx++], Icon_ClipSize,"Clip Size",attributes.ClipSize, nextAttributes != null ? nextAttributes.ClipSize : attributes.ClipSize);
        RefreshStatLine(Attributes[attribIdx++], Icon_MaxAmmo,"Max Ammo",attributes.MaxAmmo, nextAttributes != null ? nextAttributes.MaxAmmo : attributes.MaxAmmo);
				
		if (AttributeBoost!=null)
		{
			AttributeBoost.SetActive(true);
		}

        if (BoostText != null && BoostName != null && Item.BoostDesc != null)
        {
            // This is the same three-state boost test as for characters, measured against the
            // ranged description's attribute count.
            if (lvl == weap.WeaponRangedDesc.Attributes.Length - 1)    //Last attribute level active, display with white text
            {
                BoostName.text = Item.BoostDesc.m_name;
                BoostNameGrey.text = string.Empty;
                BoostNameGold.text = string.Empty;
                BoostText.text = Item.BoostDesc.m_description;
                BoostTextGrey.text = string.Empty;
                BoostTextGold.text = string.Empty;
                LockIcon.SetActive(false);
            }
            else if (lvl + UpgradePoints >= weap.WeaponRangedDesc.Attributes.Length - 1)    //Last attribute level available with upgrades, display with full gold text
            {
                BoostName.text = string.Empty;
                BoostNameGrey.text = string.Empty;
                BoostNameGold.text = Item.BoostDesc.m_name;
                BoostText.text = string.Empty;
                BoostTextGrey.text = string.Empty;
                BoostTextGold.text = Item.BoostDesc.m_description;
                LockIcon.SetActive(false);
            }
            else    //Last attribute level not active yet, display with grey text
            {
                BoostName.text = string.Empty;
                BoostNameGrey.text = Item.BoostDesc.m_name;
                BoostNameGold.text = string.Empty;
                BoostText.text = string.Empty;
                BoostTextGrey.text = Item.BoostDesc.m_description;
                BoostTextGold.text = string.Empty;
                LockIcon.SetActive(true);
            }
        }		
	}
	
	void RefreshWeaponMelee(WeaponMelee weap)
	{
		int attribIdx = 0;
		
		WeaponMeleeDesc.AttributeData attributes = weap.Attributes;
		WeaponMeleeDesc.AttributeData nextAttributes = null;
		
		int lvl = Mathf.Min(weap.LevelIdx, weap.MaxLevel-1);      //Make sure that weapon level is smaller than the cost array
		// As with ranged weapons, the preview appears only when lvl + UpgradePoints is still
		// inside the melee description's attribute array.
		if (UpgradePoints > 0 && lvl + UpgradePoints < weap.WeaponMeleeDesc.Attributes.Length)   //If there's next level available.
		{
			nextAttributes = weap.WeaponMeleeDesc.Attributes[lvl + UpgradePoints];
		}
		
		if (attributes == null)
		{
			return;
		}
		
		//Displaying
		RefreshStatLine(Attributes[attribIdx++], Icon_Damage,"Damage",attributes.Damage, nextAttributes!=null? nextAttributes.Damage : attributes.Damage );
		// Melee weapons fill only the first two rows; the rest stay hidden from Refresh.
		RefreshStatLine(Attributes[attribIdx++], Icon_Critical,"Critical",attributes.Critical, nextAttributes!=null? nextAttributes.Critical : attributes.Critical );
        		
		if (AttributeBoost!=null)
		{
			AttributeBoost.SetActive(true);
		}
		
        if (BoostText != null && BoostName!=null && Item.BoostDesc!=null)
        {
            // This is the same white, gold or grey boost test, measured against the melee
            // description's attribute count.
            if (lvl == weap.WeaponMeleeDesc.Attributes.Length - 1)    //Last attribute level active, display with white text
            {
                BoostName.text = Item.BoostDesc.m_name;
                BoostNameGrey.text = string.Empty;
                BoostNameGold.text = string.Empty;
                BoostText.text = Item.BoostDesc.m_description;
                BoostTextGrey.text = string.Empty;
                BoostTextGold.text = string.Empty;
                LockIcon.SetActive(false);
            }
            else if (lvl + UpgradePoints >= weap.WeaponMeleeDesc.Attributes.Length - 1)    //Last attribute level available with upgrades, display with full gold text
            {
                BoostName.text = string.Empty;
                BoostNameGrey.text = string.Empty;
                BoostNameGold.text = Item.BoostDesc.m_name;
                BoostText.text = string.Empty;
                BoostTextGrey.text = string.Empty;
                BoostTextGold.text = Item.BoostDesc.m_description;
                LockIcon.SetActive(false);
            }
            else    //Last attribute level not active yet, display with grey text
            {
                BoostName.text = string.Empty ;
                BoostNameGrey.text = Item.BoostDesc.m_name;
                BoostNameGold.text = string.Empty;
                BoostText.text = string.Empty;
                BoostTextGrey.text = Item.BoostDesc.m_description;
                BoostTextGold.text = string.Empty;
                LockIcon.SetActive(true);
            }
        }				
	}

    void RefreshAccessory(Accessory accessory)
    {
        int attribIdx = 0;

        AccessoryDesc.AttributeData attributes = accessory.Attributes;
        AccessoryDesc.AttributeData nextAttributes = null;

        // E.g. LevelIdx 4 with MaxLevel 3 gives lvl 2.
        int lvl = Mathf.Min(accessory.LevelIdx, accessory.MaxLevel - 1);      //Make sure that the level is smaller than the cost array
		if (UpgradePoints > 0 && lvl + UpgradePoints < accessory.AccessoryDesc.Attributes.Length)   //If there's next level available.
		{
			nextAttributes = accessory.AccessoryDesc.Attributes[lvl + UpgradePoints];
		}

        // The description is shown before the null check, so it appears even when the accessory
        // has no attribute data.
        AccessoryDescription.SetActive(true);
        AccessoryDescription.GetComponentInChildren<Text>().text = accessory.AccessoryDesc.m_description;

        if (attributes == null)
        {
            return;
        }

		//Displaying
		RefreshStatLine(Attributes[attribIdx++], Icon_MaxCount,"Max Count",attributes.MaxCount, nextAttributes!=null? nextAttributes.MaxCount : attributes.MaxCount );

		// Accessories show a single Max Count row and no boost section.
		if (AttributeBoost!=null)
		{
			AttributeBoost.SetActive(false);
		}
    }

    void RefreshBoost(Boost boost)
    {
        AccessoryDescription.SetActive(true);
        // Boosts show only their description text, prefixed with "Boost:  ", and no stat rows.
        AccessoryDescription.GetComponentInChildren<Text>().text = "Boost:  " + boost.Desc.m_description;

        if (AttributeBoost != null)
        {
            AttributeBoost.SetActive(false);
        }
    }

    public void OnClicked(int idx)
    {
    }
	
	/// <summary>
	/// Stores the choice so later screens start with stats shown, and refreshes to reveal the rows.
	/// </summary>
	public void OnStatsClicked()
	{
		ShowStats = true;
		PlayerPrefs.SetInt("ShowStats",1);
		Refresh();
	}
	
	/// <summary>
	/// Stores the hidden state and refreshes, which hides the rows and swaps the buttons back.
	/// </summary>
	public void OnStatsHideClicked()
	{
		ShowStats = false;
		PlayerPrefs.SetInt("ShowStats",0);
		Refresh();
	}	
}
