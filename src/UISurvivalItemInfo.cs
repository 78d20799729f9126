/*
 * Drives an item detail screen: it shows one Item with its stars, stat rows and buy or upgrade
 * button, lets the player step through items of the same equipment slot, and runs the purchase and
 * upgrade flow. Refresh pushes Item into Panel and Stars, rebuilds the browse list Results, and
 * then RefreshUpgrade works out the required level and cost from the star points the player picked
 * and hands Item and those points to the attributes view. NextItem walks Results cyclically and
 * either refreshes here or passes the chosen item to MessageReciever. OnBuyUpgrade_Yes buys an
 * unowned item and then spends the UpgradeCost and UpgradePoints stored by the last
 * RefreshUpgrade, so that must run before a purchase.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Globalization;

public class UISurvivalItemInfo : MonoBehaviour
{
    public UISurvivalItemPanel Panel;
    public UISurvivalItemStars Stars;
    public UISurvivalItemAttributes Attributes;
    public GameObject UpgradeButtonObject;
    public Button UpgradeButton;
    public GameObject UpgradeLockedObject;
    public Text UpgradeButtonCostText;
    public Text UpgradeButtonText;
    public Text UpgradeLockedLevelText;
    /// <summary>
    /// These objects are shown only while an upgrade is possible; a null entry is logged as an
    /// error.
    /// </summary>
    public GameObject[] UpgradeObjects = new GameObject[0];
    /// <summary>
    /// These objects are shown once the current stars plus the selected points reach the maximum.
    /// </summary>
    public GameObject[] MaxLevelObjects = new GameObject[0];
    /// <summary>
    /// When set, item selections and purchase results are sent here with SendMessage; without it,
    /// NextItem equips the item and refreshes locally.
    /// </summary>
    public GameObject MessageReciever;

	[System.NonSerialized]
	public Item Item;
    [System.NonSerialized]
    public bool Showing;
    [System.NonSerialized]
    public int UpgradeCost;
    [System.NonSerialized]
    public int UpgradePoints;
    [System.NonSerialized]
    public List<Item> Results;
    [System.NonSerialized]
    public EEquipmentSlot slot;
    [System.NonSerialized]
    public bool bOK;
    protected float m_nextTimer;
    /// <summary>
    /// NextItem sets m_nextTimer to this delay, and Update counts the timer down each frame.
    /// </summary>
    protected float m_nextDelay = 1.0f;

    public void Show()
    {
        Animator animator = GetComponent<Animator>();

        if (animator != null)
        {
            // Clearing the opposite pending trigger stops a quick Hide then Show from playing both
            // animations.
            animator.ResetTrigger("Hide");
            animator.SetTrigger("Show");
        }

        Showing = true;
    }

    public void Hide()
    {
        // Hide does nothing while the screen is not showing, so the Hide trigger is not set twice.
        if (Showing)
        {
            Animator animator = GetComponent<Animator>();

            if (animator != null)
            {
                animator.ResetTrigger("Show");
                animator.SetTrigger("Hide");
            }

            Showing = false;
        }
    }

    protected virtual void Start ()
    {
        Refresh(false);
	}

    void Update()
    {
        if (m_nextTimer > 0)
        {
            m_nextTimer -= Time.deltaTime;
        }
    }

	public virtual void Refresh(bool reset = false)
    {
		if (Item==null) 
		{
			return;
		}

        if (Panel != null)
        {
            Panel.Item = Item;
            Panel.Refresh();
        }

		//reset star points every item change
		if (reset && Stars != null)
		{
			Stars.UpgradePoints = (Item != null && Item.NotOwned == false ? 1 : 0);
		}
		
		if (Stars != null)
		{
	        if (Item != null)
	        {
                Stars.NotOwned = Item.NotOwned;
	            Stars.Stars = Item.Level;
	            // The number of stars equals the number of level cost entries.
	            Stars.MaxStars = Item.Desc.LevelCosts.Length;
	        }			
	        Stars.Refresh();
		}

        // The order matters: RefreshUpgrade reads the Stars values set just above.
        PopulateResults();
        RefreshUpgrade();
        RefreshPlaceholder();
	}
	
	public virtual void PopulateResults()
    {
		//Find inventory the player has
		Inventory inv = Game.Instance().Player.GetComponent<Inventory>();
		if (inv!=null)
		{
			//Slot for the item
			if (slot!=EEquipmentSlot.None && slot == Item.Desc.m_equipmentSlot && slot != EEquipmentSlot.Skin)
			{
				return;
			}
			
			//Get a list of all items equipped or the player has
			Results = new List<Item>();
            bOK = inv.InqItemsForSlot(Item.EquipmentSlot, ref Results);
			
			//Loop through all the purchasable items
            if (Game.Instance().PurchasableInventory != null)
			{
				List<ItemDesc> ds;
                Game.Instance().PurchasableInventory.AllItems(out ds);
				foreach(ItemDesc d in ds)
                {
                    // Purchasable items of the same slot that the player does not own are added as
                    // new instances marked NotOwned, so every rebuild creates new objects.
                    if (d.m_equipmentSlot == Item.Desc.m_equipmentSlot && inv.GetItem(d) == null)
					{
						Item newItem = d.Instantiate(Game.Instance().Player);
						newItem.NotOwned = true;
						Results.Add(newItem);						
					}
				}
			}
		}
	}

    void RefreshPlaceholder()
	{
        if (Item == null) return;

        // A placeholder hides the stars and upgrade controls; otherwise they are shown again and
        // RefreshUpgrade runs again with them active.
        if (Item.Placeholder)
        {
            Stars.gameObject.SetActive(false);
            UpgradeButton.gameObject.SetActive(false);
            UpgradeLockedObject.gameObject.SetActive(false);
        }
        else
        {
            Stars.gameObject.SetActive(true);
            UpgradeButton.gameObject.SetActive(true);
            UpgradeLockedObject.gameObject.SetActive(true);
            RefreshUpgrade();
        }
	}

    protected void RefreshUpgrade()
    {
        if (Item == null) return;

        // An upgrade needs at least one selected point and stars below the maximum.
        bool upgradePossible = Stars.UpgradePoints > 0 && Stars.Stars < Stars.MaxStars;
        foreach (var go in UpgradeObjects)
        {
            if (go != null)
            {
                go.SetActive(upgradePossible);
            }
            else
            {
                Debug.LogError(name + ": Upgrade Object array has nulls.  This means the screen is not set up right");
            }
        }

        if (UpgradeButtonObject != null && UpgradeButtonText != null && UpgradeButton != null && UpgradeLockedObject != null && UpgradeLockedLevelText != null)
        {
            // The button also stays visible for unowned items with no points, as a plain buy.
            UpgradeButtonObject.SetActive(Item.NotOwned || upgradePossible);
            int requiredLevel = 0;

            if (Item.NotOwned)
            {
                if (Stars.UpgradePoints > 0)
                {
                    UpgradeButtonText.text = "BUY + UPGRADE";
                    // The required level comes from the highest selected level, clamped, e.g.
                    // LevelIdx 1, 3 points and MaxLevel 4 give index min(4, 3) = 3.
                    requiredLevel = Item.Desc.LevelCosts[Mathf.Min(Item.LevelIdx + Stars.UpgradePoints, Item.MaxLevel - 1)].LevelRequirement;
                }
                else
                {
                    UpgradeButtonText.text = "BUY";
                    // A plain buy only needs the level requirement of the first cost entry.
                    requiredLevel = Item.Desc.LevelCosts[0].LevelRequirement;
                }
            }
            else
            {
                UpgradeButtonText.text = "BUY UPGRADE";
                requiredLevel = Item.Desc.LevelCosts[Mathf.Min(Item.LevelIdx + Stars.UpgradePoints, Item.MaxLevel - 1)].LevelRequirement;
            }

            // Below the required level, the button is dimmed to half alpha, made non-interactive,
            // and the level needed is shown.
            if (SingletonMonoBehaviour<GameData>.Instance.PlayerData.PlayerLevel < requiredLevel)
            {
                UpgradeLockedObject.SetActive(true);
                UpgradeButtonObject.GetComponent<CanvasGroup>().alpha = 0.5f;
                UpgradeButton.interactable = false;
                UpgradeLockedLevelText.text = requiredLevel.ToString();
            }
            else
            {
                UpgradeButtonObject.GetComponent<CanvasGroup>().alpha = 1.0f;
                UpgradeLockedObject.SetActive(false);
                UpgradeButton.interactable = true;
            }
        }

        foreach (var go in MaxLevelObjects)
        {
            if (go != null)
            {
                go.SetActive(Stars.Stars + Stars.UpgradePoints >= Stars.MaxStars);
            }
            else
            {
                Debug.LogError(name + ": MaxLevelObjects array has nulls.  This means the screen is not set up right");
            }
        }

        if (UpgradeButtonCostText != null)
        {
            int cost = 0;
            if (Item != null)
            {
                // The cost adds up levels LevelIdx+1 through LevelIdx+points and skips any beyond
                // the array, e.g. LevelIdx 0, 2 points and costs [0, 100, 250] give 100 + 250 =
                // 350.
                for (int i = 0; i < Stars.UpgradePoints; ++i)
                {
                    int lvl = (Item.LevelIdx + i + 1);
                    if (lvl < Item.Desc.LevelCosts.Length)
                    {
                        cost += Item.Desc.LevelCosts[lvl].Cost;
                    }
                }
            }
            UpgradeCost = cost;
            UpgradePoints = Stars.UpgradePoints;
            
            // Formatted as en-US currency with no decimals, so 350 becomes "$350".
            string costString = cost.ToString("C0", CultureInfo.CreateSpecificCulture("en-US"));

            // For an unowned item the text shows the purchase price, followed by the upgrade cost
            // when points are selected.
            if (Item.NotOwned)
            {
                if (Stars.UpgradePoints > 0)
                {
                    string upgradecostString = Item.Desc.m_priceSoftCurrency.ToString("C0", CultureInfo.CreateSpecificCulture("en-US"));
                    UpgradeButtonCostText.text = upgradecostString + " + " + costString;
                }
                else
                {
                    string upgradecostString = Item.Desc.m_priceSoftCurrency.ToString("C0", CultureInfo.CreateSpecificCulture("en-US"));
                    UpgradeButtonCostText.text = upgradecostString;
                }
            }
            else
            {
                UpgradeButtonCostText.text = costString;
            }
        }

        RefreshAttributes();
    }

    protected virtual void RefreshAttributes()
    {
        if (Attributes != null)
        {
            Attributes.Item = Item;
            // The attributes view previews exactly as many levels as the stars currently select.
            Attributes.UpgradePoints = Stars.UpgradePoints;
            Attributes.Refresh();
        }
    }

    protected virtual void NextItem(int count)
    {
		//Based on player pref selection from the inventory
		Inventory inv = Game.Instance().Player.GetComponent<Inventory>();
		if (inv!=null)
		{
			if (Item!=null && bOK && Results.Count>1)
			{
				// The current item is found in Results by DescID, because the instances in the
				// list may not be the same objects as Item.
				int idx = Results.FindIndex(i=>Item.Desc.DescID==i.Desc.DescID);
				if (idx!=-1)
				{
                    if (Results.Count > 0)
                    {
                        // The index wraps in both directions, e.g. with 4 entries, 3 + 1 becomes 0
                        // and 0 - 1 becomes 3; a count of 0 reselects the same item.
                        idx += count;
                        while (idx >= Results.Count)
                        {
                            idx -= Results.Count;
                        }
                        while (idx < 0)
                        {
                            idx += Results.Count;
                        }
                    }

                    Item = Results[idx];
                    // Unowned items are only shown; owned items are handed to MessageReciever or
                    // equipped here.
                    if (Item.NotOwned)
                    {
                        Refresh(true);
                    }
                    else
                    {
						if (MessageReciever!=null)
						{
                        	MessageReciever.SendMessage("OnInventoryItemClicked",Item);
						}
						else
						{
	                        inv.EquipItem(Item);
	                        Refresh(true);							
						}
                    }
                }
            }			
		}		
		
        if (Stars != null)
        {
            // After any navigation, the selected points go back to 1 for owned items and 0
            // otherwise.
            Stars.UpgradePoints = (Item!=null && Item.NotOwned==false? 1 : 0);
            Stars.Refresh();
        }
        
        m_nextTimer = m_nextDelay;
    }
    
    //.........................................................................

    public void OnArrowLeft()
    {
        NextItem(-1);
    }

    //.........................................................................

    public void OnArrowRight()
    {
        NextItem(1);
    }

    //.........................................................................

    public void OnStarClicked()
    {
        RefreshUpgrade();
    }

    //.........................................................................

    private void OnBuyUpgrade()
    {
        // An owned item needs only UpgradeCost; an unowned one needs UpgradeCost plus its purchase
        // price before the confirm dialog opens.
        if (!Item.NotOwned && SingletonMonoBehaviour<GameData>.Instance.SoftCurrency >= UpgradeCost)
        {
            UIPlayerBar.Instance.MessagePanel_OkCancel.ShowMessage("BUY?", "YES", OnBuyUpgrade_Yes, "NO", null);
        }
        else if (SingletonMonoBehaviour<GameData>.Instance.SoftCurrency >= UpgradeCost + Item.Desc.m_priceSoftCurrency)
        {
            UIPlayerBar.Instance.MessagePanel_OkCancel.ShowMessage("BUY?", "YES", OnBuyUpgrade_Yes, "NO", null);
        }
        else
        {
            UIPlayerBar.Instance.YouNeedCash();
        }
    }

    public void OnBuyUpgrade_Yes()
    {
        // Copied first so the values chosen on screen are used even if later steps refresh the
        // stars during the purchase.
        int points = UpgradePoints;
        int cost = UpgradeCost;

		Inventory inv = Game.Instance().Player.GetComponent<Inventory>();
		if (inv!=null)
		{
			if (Item != null)
			{
                if (Item.NotOwned)
                {
                    EPurchaseResult result = inv.BuyItem(Item.Desc);
                    if (result == EPurchaseResult.Completed)
                    {
                        // Item is replaced with the owned instance from the inventory, which is
                        // then initialised, equipped and saved.
                        Item = inv.GetItem(Item.Desc);
                        Item.PostInit();
                        inv.EquipItem(Item);
                        inv.SaveInventory();

                        if (MessageReciever != null)
                        {
                            MessageReciever.SendMessage("OnBuyItem", Item);
                            if (Results != null)
                            {
                                // The unowned entry in Results is swapped for the bought instance
                                // so that NextItem(0) finds and reselects it.
                                int boughtIdx = Results.FindIndex(i => Item.Desc.DescID == i.Desc.DescID);
                                if (boughtIdx != -1)
                                {
                                    Results[boughtIdx] = Item;
                                }
                            }
                            NextItem(0);
                        }

                        // Event for game controller
                        if (Item is Weapon)
                        {
                            SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.BoughtWeapon, Item as Weapon);
                        }
                        else if (Item is Skin)
                        {
                            SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.BoughtSkin, Item as Skin);
                        }

                        Game.Instance().SendResourceSpentEvent(Item.Desc.m_priceSoftCurrency, "coin", "item", Item.Desc.DescID);
                    }
                    else
                    {
                        if (result == EPurchaseResult.FailedInsufficientFunds)
                        {
                            UIPlayerBar.Instance.YouNeedCash();
                            return;
                        }
                        else if (result == EPurchaseResult.FailedPlayerLevelLocked)
                        {
                            UIPlayerBar.Instance.LockedBasedOnLevel(Item.Desc.LevelCosts[0].LevelRequirement);
                            return;
                        }

                        return;    //If something went wrong, return so that we don't refresh the screen
                    }
                }

                //Then upgrade
                if (points > 0 && !Item.NotOwned)
                {
                    EPurchaseResult result = inv.UpgradeItem(Item.Desc, cost, points);
                    if (result == EPurchaseResult.Completed)
                    {
                        if (MessageReciever != null)
                        {
                            // Event for game controller
                            Weapon weapon = Item as Weapon;
                            if (weapon != null)
                            {
                                SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.UpgradedWeapon, weapon);
                            }

                            Skin skin = Item as Skin;
                            if (skin != null)
                            {
                                SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.UpgradedSkin, skin);
                            }

                            MessageReciever.SendMessage("OnBuyUpgrade", Item, SendMessageOptions.DontRequireReceiver);
                            // NextItem(0) stays on the same item and resets the star points after
                            // the upgrade.
                            NextItem(0);
                            
                            //send game event to analytics: updrading item
                            AnalyticDesignEventData designEvt = new AnalyticDesignEventData();
                            designEvt.EventName = "upgrade:"+Item.Desc.DescID;
                            designEvt.EventValue = Item.Level;
                            SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.Analytics_ItemUpgrade, designEvt);
                        }
                    }
                    else
                    {
                        if (result == EPurchaseResult.FailedInsufficientFunds)
                        {
                            UIPlayerBar.Instance.YouNeedCash();
                            return;
                        }
                        else if (result == EPurchaseResult.FailedPlayerLevelLocked)
                        {
                            // The level shown is for the highest level the upgrade aimed at, Level
                            // + points - 1, clamped to the last cost entry.
                            UIPlayerBar.Instance.LockedBasedOnLevel(Item.Desc.LevelCosts[Mathf.Min(Item.Level + points - 1, Item.MaxLevel - 1)].LevelRequirement);
                            return;
                        }
                        return;    //If something went wrong, return so that we don't refresh the screen
                    }
                }
			}
	        // Only paths that did not return reach this refresh, which keeps the current star
	        // points rather than resetting them.
	        Refresh(false);
		}
    }
}
