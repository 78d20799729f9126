/*
 * Drives the player bar. It shows cash, level progress and the skin icon, sets the shop, back and
 * settings buttons from a flags word, and sends button presses to screen transitions through the
 * game's interface manager. It also runs the rewarded-ad grab bag: it checks eligibility, caches
 * or plays a video through AdManager, rolls three rewards, lets the player pick one of three boxes
 * and grants the first reward. A static Instance, set in Awake and cleared in OnDestroy, lets the
 * static helpers add cash or experience through the bar, or straight into GameData when no bar
 * exists. Start waits for the player inventory before its first Refresh, and Update opens the
 * reward screen whenever GameData holds queued rewards and no panel is open.
 */
using System.Globalization;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


public class UIPlayerBar : MonoBehaviour
{
	/// <summary>
	/// Bits are combined into the uint passed to Show and tested in Refresh. NoShop and NoBack hide
	/// their buttons when set, while ShowSettings shows its button only when set, so Default (0)
	/// gives shop and back but no settings.
	/// </summary>
	[System.Flags]
    public enum EFlags : int
    {
		Default			= 0,
		NoShop			= 1 << 0,
		ShowSettings	= 1 << 1,
		NoBack			= 1 << 2
    }

	// Show(uint) values as callers name them. The bar has no switch for the cash count itself; the
	// shop button is how cash is added.
	public static class HideFlag
	{
		public const uint CASH = (uint)EFlags.NoShop;
		public const uint ADDCASH = (uint)EFlags.NoShop;
	}

	public static class BarState
	{
		public const uint CurrencyOnly = (uint)EFlags.NoShop;
	}

	[Header("Grab Bag")]
	public int m_maxTriesForItem = 10; // how many times we check availability of item result
	[Range(1,9999)]
	public List<int> m_cashRewards;
	[Range(1,9999)]
	public List<int> m_xpRewards;
	/// <summary>
	/// Percent chances compared with Random.Range(0, 100). An item roll below 5 takes the item
	/// path; otherwise a second roll below 70 makes the first reward cash, else experience.
	/// </summary>
	public float m_itemChance = 5f;
	public float m_cashChance = 70f;
	public Button GrabBagButton;
	public GameObject GrabBagPanel;
    public GameObject GrabBagOKButton;
    public InventoryDesc m_grabBagItems;
    [ResourcePathString] 
    public string m_baseIconPath;
    [ResourcePathString]
    public string m_cashLowIconPath;
    [ResourcePathString]
    public string m_cashMedIconPath;
    [ResourcePathString]
    public string m_cashHighIconPath;
    [ResourcePathString]
    public string m_expIconPath;
    public List<Image> ButtonImages = new List<Image>();
    /// <summary>
    /// Index 0 to 2 of the box the player picked, or -1 before any pick. m_boxChosen blocks further
    /// picks until CloseGrabBagPanel clears it.
    /// </summary>
    private int m_boxIndex = -1;
    private bool m_boxChosen = false;
    /// <summary>
    /// Set when the player accepted the ad before a video was cached, so the cache callback starts
    /// playback. It is cleared after every cache callback.
    /// </summary>
    private bool m_waitingToStartAd = false;
    private bool m_prevGrabBagButtonState = false;
    /// <summary>
    /// Holds three entries after OpenGrabBagPanel. Index 0 is the prize for whichever box is
    /// picked, and 1 and 2 fill the other two boxes.
    /// </summary>
    private List<RewardData> m_rewards = new List<RewardData>();

    [Header("Player Bar")]
	public GameObject CashPanel;
	public GameObject Panel;
    public Text CashText;
    public Text LevelText;
    public Image LevelRadial;
    public Image Skin;

    public UIMessagePanel MessagePanel_OkCancel;
    public UIMessagePanel MessagePanel_Band;
	public UIMessagePanel MessagePanel_Ok;

    public Button ShopButton;
    public Button SettingsButton;
    public Button BackButton;
    public Button StatsButton;

    /// <summary>
    /// Button visibility saved by RewardScreenStarted and put back by RewardScreenEnded.
    /// </summary>
    private bool m_prevShopButtonState;
    private bool m_prevSettingsButtonState;
    private bool m_prevBackButtonState;

    public static UIPlayerBar Instance = null;
	
	/// <summary>
	/// Screen path that Back returns to; empty means no screen is remembered. The shop and settings
	/// handlers set it.
	/// </summary>
	public string m_backButtonPath = string.Empty;
    public string BackButtonPath
    {
        get { return m_backButtonPath; }
        set { m_backButtonPath = value; }
    }

    public EGameMode GameMode { get; set; }
    protected bool LaunchMode = false;
    /// <summary>
    /// EFlags bits from the last Show call; Refresh reads them to set button visibility.
    /// </summary>
    private uint Flags = 0;

    // for storing portal level name temporarily
    public string LevelName = string.Empty;

    /// <summary>
    /// Checks whether the player may get another grab bag. If so, it uses an already ready video at
    /// once or asks AdManager to cache one, and both paths end in GrabBagAdCacheComplete.
    /// </summary>
    public void RequestGrabBagAd()
    {
        System.DateTime now = System.DateTime.Now;
        System.TimeSpan lastTimeDiff = now - SingletonMonoBehaviour<GameData>.Instance.PlayerData.GrabBagSessionStart;
        System.TimeSpan lastPlayedDiff = now - SingletonMonoBehaviour<GameData>.Instance.PlayerData.LastGrabBag;

        // Uses fractional TimeSpan totals, so 7.9 hours since the last bag still counts as played.
        bool played = lastPlayedDiff.TotalHours < 8;
        bool nonPlayed = SingletonMonoBehaviour<GameData>.Instance.PlayerData.NumPlaysSinceGrabBag <= 0;
        bool notMaxed = SingletonMonoBehaviour<GameData>.Instance.PlayerData.GrabBagCount < 3;
        bool expired = lastTimeDiff.TotalHours >= 8;

        // && binds before ||, so this is (all three checks) or expired or unlimited. For example,
        // a last bag 3 hours ago with 0 plays since and a count of 2 qualifies; a session that
        // started 9 hours ago qualifies on expiry alone.
        bool eligible = played && nonPlayed && notMaxed || expired || SingletonMonoBehaviour<GameData>.Instance.Options.UnlimitedGrabBags;

        if (eligible)
        {
            // if the time has expired then reset the count for this new session
            if (expired)
            {
                SingletonMonoBehaviour<GameData>.Instance.PlayerData.GrabBagSessionStart = System.DateTime.Now;
                SingletonMonoBehaviour<GameData>.Instance.PlayerData.GrabBagCount = 0; // first one will increment to 1, so we can show we have 1 grab bag left in UI
            }

            // Without an AdManager the request ends here and the grab bag button stays as it was.
            if (AdManager != null)
            {
                if (AdManager.IsReadyToShowVideo())
                {
                    GrabBagAdCacheComplete(true);
                }
                else
                {
                    // Caching reports back through GrabBagAdCacheComplete, which shows the button
                    // on success.
                    AdManager.Cache(GrabBagAdCacheComplete);
                }
            }
        }
    }

    /// <summary>
    /// Shows the grab bag button when a video is ready or the unlimited option is on. If the player
    /// already said yes in WatchGrabBagAd, it also starts the video now.
    /// </summary>
    private void GrabBagAdCacheComplete(bool success)
    {
        if (success || SingletonMonoBehaviour<GameData>.Instance.Options.UnlimitedGrabBags)
        {
            if (!GrabBagButton.gameObject.activeSelf)
            {
                ShowGrabBagButton();
            }

            if (m_waitingToStartAd)
            {
                ShowVideo();
            }
        }

        // we don't want to do this ad show everytime, wait until next check. Otherwise it is very confusing to user
        m_waitingToStartAd = false;
    }

    void ShowGrabBagButton()
    {
        GrabBagButton.gameObject.SetActive(true);
    }
    
    /// <summary>
    /// Entry point for the grab bag button, which asks for consent first. Cancel does nothing, so
    /// the button stays usable.
    /// </summary>
    public void RequestGrabBag()
    {
        MessagePanel_OkCancel.ShowMessage("WATCH AN AD AND RECEIVE REWARDS?", "OK", WatchGrabBagAd, "CANCEL", Cancel);
    }

    /// <summary>
    /// Plays at once if a video is cached. Otherwise it marks the wait, so GrabBagAdCacheComplete
    /// starts playback when caching succeeds.
    /// </summary>
    void WatchGrabBagAd()
    {
        if (AdManager.IsReadyToShowVideo())
        {
            ShowVideo();
        }
        else
        {
            m_waitingToStartAd = true;
            AdManager.Cache(GrabBagAdCacheComplete);
        }
    }

    void ShowVideo()
    {
        // need to reuse this ad manager after this video, which will cause the onAdAviailable be fired once it plays, so we need to hide this button
        AdManager.ShowVideo(OnVideoCompleted);
        GrabBagButton.gameObject.SetActive(false);

        // track our grab bags
        SingletonMonoBehaviour<GameData>.Instance.PlayerData.TouchGrabBag();
    }

    /// <summary>
    /// Only a successful result opens the panel. A false result opens nothing, even though
    /// ShowVideo has already called TouchGrabBag.
    /// </summary>
    void OnVideoCompleted(bool success)
    {
        if (success)
        {
            OpenGrabBagPanel();
        }
    }

    /// <summary>
    /// Rolls the three rewards for a fresh panel. The item path needs both a winning roll and an
    /// item from m_grabBagItems that the player does not own; otherwise the first reward becomes
    /// cash or experience and the other two are items.
    /// </summary>
    void OpenGrabBagPanel()
    {
        ResetGrabBag();

        GrabBagPanel.SetActive(true);
        // The cast truncates play time to whole seconds, so 12.7 s seeds Unity's shared generator
        // with 12.
        Random.seed = (int)Time.time;
        RewardData item1Reward = new RewardData();
        RewardData item2Reward = new RewardData();
        RewardData item3Reward = new RewardData();

        // first reward is always the item
        Inventory inventory = Game.Instance().Player.GetComponent<Inventory>();
        Item grabBagItem = null;
        int grabBagItemIndex = -1;

        if (inventory != null)
        {
            List<int> availableIndices = new List<int>();

            for (int i = 0; i < m_grabBagItems.m_items.Count; ++i)
            {
                availableIndices.Add(i);
            }

            // Draws candidates without replacement: an owned item's index is removed before the
            // next draw, so 4 entries take at most 4 lookups. If every entry is owned, grabBagItem
            // stays null.
            do
            {
                int index = availableIndices[Random.Range(0, availableIndices.Count)];
                ItemEntry itemEntry = m_grabBagItems.m_items[index];
                Item item = inventory.GetItem(itemEntry.m_desc);
                
                // for now since an item can only exist once, just grant it if user does not have it yet
                if (item == null)
                {
                    grabBagItemIndex = index;
                    grabBagItem = inventory.CreateItemFromDesc(itemEntry.m_desc, 1);
                    break;
                }
                
                availableIndices.Remove(index);
            }
            while (availableIndices.Count > 0);
        }

        float randomValue = Random.Range(0f, 100f);
        // For example, a roll of 3.2 against the default 5 wins. CheckGrabBagAutoWin can force a
        // win whatever the roll.
        bool grabBaggin = (randomValue < m_itemChance) || SingletonMonoBehaviour<GameData>.Instance.CheckGrabBagAutoWin();

        // A winning roll still falls to the cash or experience path when every listed item is
        // already owned.
        if (grabBaggin && grabBagItem != null)
        {
            item1Reward.Item = grabBagItem;

            item2Reward.Cash = m_cashRewards[Random.Range(0, m_cashRewards.Count)];

            // get another random reward that is not the item
            
            int itemIndex2 = 0;

            // Redraws until the index differs from the granted item's. Reward 3 may be an entry
            // the player already owns, in which case the owned item is reused.
            do
            {
                itemIndex2 = Random.Range(0, m_grabBagItems.m_items.Count);
            }
            while (itemIndex2 == grabBagItemIndex);

            Item gbi2 = inventory.GetItem(m_grabBagItems.m_items[itemIndex2].m_desc);

            if (gbi2 == null)
            {
                ItemDesc desc2 = m_grabBagItems.m_items[itemIndex2].m_desc;
                gbi2 = inventory.CreateItemFromDesc(desc2, 1);
            }

            item3Reward.Item = gbi2;
            // Passes true here and false in the other branch, which records which path this bag
            // took.
            SingletonMonoBehaviour<GameData>.Instance.PlayerData.UseGrabBag(true);
        }
        else
        {
            // if we did not roll an item, go ahead and give cash and xp options with one item
            // give cash or exp
            randomValue = Random.Range(0f, 100f);

            // For example, a roll of 45 under the default 70 gives cash from m_cashRewards, while
            // 85 gives experience from m_xpRewards.
            if (randomValue < m_cashChance)
            {
                item1Reward.Cash = m_cashRewards[Random.Range(0, m_cashRewards.Count)];
            }
            else
            {
                item1Reward.Experience = m_xpRewards[Random.Range(0, m_xpRewards.Count)];
            }

            // get 2 more items

            int itemIndex2 = Random.Range(0, m_grabBagItems.m_items.Count);
            int itemIndex3 = 0;

            // Same redraw as above, so item 3 always has a different index from item 2.
            do
            {
                itemIndex3 = Random.Range(0, m_grabBagItems.m_items.Count);
            }
            while (itemIndex3 == itemIndex2);

            // make sure we are not getting dupes
            Item gbi1 = inventory.GetItem(m_grabBagItems.m_items[itemIndex2].m_desc);

            if (gbi1 == null)
            {
                ItemDesc desc1 = m_grabBagItems.m_items[itemIndex2].m_desc;
                gbi1 = inventory.CreateItemFromDesc(desc1, 1);
            }

            Item gbi2 = inventory.GetItem(m_grabBagItems.m_items[itemIndex3].m_desc);

            if (gbi2 == null)
            {
                ItemDesc desc2 = m_grabBagItems.m_items[itemIndex3].m_desc;
                gbi2 = inventory.CreateItemFromDesc(desc2, 1);
            }

            item2Reward.Item = gbi1;
            item3Reward.Item = gbi2;
            SingletonMonoBehaviour<GameData>.Instance.PlayerData.UseGrabBag(false);
        }

        // Order matters: RevealItems and GrabBagOKPressed treat index 0 as the prize, whichever
        // box was pressed.
        m_rewards.Add(item1Reward);
        m_rewards.Add(item2Reward);
        m_rewards.Add(item3Reward);
        
    }

    /// <summary>
    /// Takes the picked box index. Only the first press per panel counts, and the reveal then runs
    /// as a coroutine.
    /// </summary>
    public void GrabBagButtonPressed(int index)
    {
        if (m_boxChosen)
        {
            return;
        }

        m_boxChosen = true;
        m_boxIndex = index;

        StartCoroutine(RevealItems());
    }

    /// <summary>
    /// Shows the prize in the chosen box at once and queues it in GameData.Rewards. After one
    /// second it fills the other two boxes with rewards 1 and 2 in left-to-right order, and after
    /// another second it shows OK. For example, picking box 1 puts reward 1 in box 0 and reward 2
    /// in box 2.
    /// </summary>
    IEnumerator RevealItems()
    {
        // immediately show the right button's item
        if (m_boxIndex >= 0 && m_boxIndex < 3)
        {
            ButtonImages[m_boxIndex].sprite = GetItemSprite(m_rewards[0]);
            SingletonMonoBehaviour<GameData>.Instance.Rewards.Add(m_rewards[0]);
        }

        // show the 2 other boxes choices after 1 second
        yield return new WaitForSeconds(1f);

        if (m_boxIndex == 0)
        {
            ButtonImages[1].sprite = GetItemSprite(m_rewards[1]);
            ButtonImages[2].sprite = GetItemSprite(m_rewards[2]);
        }
        else if (m_boxIndex == 1)
        {
            ButtonImages[0].sprite = GetItemSprite(m_rewards[1]);
            ButtonImages[2].sprite = GetItemSprite(m_rewards[2]);
        }
        else if (m_boxIndex == 2)
        {
            ButtonImages[0].sprite = GetItemSprite(m_rewards[1]);
            ButtonImages[1].sprite = GetItemSprite(m_rewards[2]);
        }

        // show the ok button
        yield return new WaitForSeconds(1f);

        GrabBagOKButton.SetActive(true);
    }

    /// <summary>
    /// Records the current screen so the reward screen can return to it, then transitions, grants
    /// the prize and closes the panel. Closing also re-enables box picks.
    /// </summary>
    public void GrabBagOKPressed()
    {
        UIManager interfaceManager = Game.Instance().InterfaceManager;
        UIRewardScreen.NextScreen = interfaceManager.CurrentPath;
        interfaceManager.TransitionScreen(interfaceManager.m_screenList.m_rewardScreenPath);
        GiveReward(m_rewards[0]);
        CloseGrabBagPanel();
    }

    public void CloseGrabBagPanel()
    {
        GrabBagPanel.SetActive(false);
        m_boxChosen = false;
    }

    /// <summary>
    /// Items use their own icon and experience uses m_expIconPath. Cash, level or any other type
    /// picks by Cash: 999 gives the low icon, 1500 the medium one, and 2000 or more the high one.
    /// </summary>
    Sprite GetItemSprite(RewardData reward)
    {
        Sprite icon = null;

        switch (reward.RewardType)
        {
            case RewardData.ERewardType.Item:
                icon = Resources.Load<Sprite>(reward.Item.Desc.m_iconPath);
                break;

            case RewardData.ERewardType.Experience:
                icon = Resources.Load<Sprite>(m_expIconPath);
                break;

            case RewardData.ERewardType.Cash:
            case RewardData.ERewardType.Level:
            default:
                if (reward.Cash < 1000)
                {
                    icon = Resources.Load<Sprite>(m_cashLowIconPath);
                }
                else if (reward.Cash < 2000)
                {
                    icon = Resources.Load<Sprite>(m_cashMedIconPath);
                }
                else
                {
                    icon = Resources.Load<Sprite>(m_cashHighIconPath);
                }

                break;
        }

        return icon;
    }

    /// <summary>
    /// Level rewards fall into the cash branch and pay out reward.Cash. An item reward adds one
    /// copy and saves the inventory; with no Inventory on the player, nothing is granted.
    /// </summary>
    void GiveReward(RewardData reward)
    {
        switch (reward.RewardType)
        {
            case RewardData.ERewardType.Item:
                Inventory inventory = Game.Instance().Player.GetComponent<Inventory>();

                if (inventory != null)
                {
                    inventory.AddItem(reward.Item.Desc, 1);
                    inventory.SaveInventory();
                }

                break;

            case RewardData.ERewardType.Experience:
                Game.Instance().SendResourceEarnedEvent(reward.Experience, "experience", "reward", "grab_bag");
                StaticGainExperience(reward.Experience);
                break;

            case RewardData.ERewardType.Cash:
            case RewardData.ERewardType.Level:
            default:
                Game.Instance().SendResourceEarnedEvent(reward.Cash, "coin", "reward", "grab_bag");
                StaticGainCash(reward.Cash);
                break;
        }
    }

    /// <summary>
    /// Puts the base icon back on every box, hides OK and empties m_rewards before a new roll.
    /// </summary>
    void ResetGrabBag()
    {
        GrabBagOKButton.SetActive(false);

        foreach (var image in ButtonImages)
        {
            image.sprite = Resources.Load<Sprite>(m_baseIconPath);
        }

        m_rewards.Clear();
    }
	
    #region ----- PLAYER STATE INFO -----

	/// <summary>
	/// Counts the grab bag panel as a message panel, so Update waits until it closes before opening
	/// the reward screen.
	/// </summary>
	public bool IsShowingMessagePanel { get { return MessagePanel_OkCancel.gameObject.activeSelf || 
		                                                 MessagePanel_Band.gameObject.activeSelf ||MessagePanel_Ok.gameObject.activeSelf || GrabBagPanel.gameObject.activeSelf; } }
	
    public bool IsDownloading { get { return false; } }

    public float GetDownloadingProgress 
    { 
        get  
        {
            return 0f;
        } 
    }

    /// <summary>
    /// Reads soft currency from the player's Inventory component and returns 0 when there is no
    /// player or no inventory.
    /// </summary>
    public int Cash
    {
        get
        {
            if (Game.Instance().Player != null)
            {
                Inventory inventory = Game.Instance().Player.GetComponent<Inventory>();

                if (inventory != null)
                {
                    return inventory.SoftCurrency; 
                }
            }

            return 0;
        }
    }

    public int PlayerLevel { get { return SingletonMonoBehaviour<GameData>.Instance.PlayerData.PlayerLevel; } }

    #endregion

    #region ----- AD STUFF -----

    public AdManager AdManager { get; set; }

    #endregion

    #region ----- INITIALIZATION -----
	
    /// <summary>
    /// Creates the bar from the UI/Screens/UIPlayerBar prefab, but only when none exists. Awake on
    /// the new object also sets Instance.
    /// </summary>
    public static void RequestInstance()
    {
        if (Instance == null)
        {
            GameObject go = Resources.Load<GameObject>("UI/Screens/UIPlayerBar");
			
            if (go != null)
            {
                go = GameObject.Instantiate(go) as GameObject;

                if (go != null)
                {
                    Instance = go.GetComponent<UIPlayerBar>();
                }
            }
        }
    }

    /// <summary>
    /// Registers as the shared instance and starts hidden; callers reveal the bar with Show.
    /// </summary>
    void Awake()
    {
        Instance = this;
        Hide();
    }

    /// <summary>
    /// Runs as a coroutine. Refresh waits until the player inventory loads because Cash reads it,
    /// and removing the handler before adding it keeps it from being attached twice.
    /// </summary>
    IEnumerator Start()
    {
        AdManager = global::AdManager.Instance;
        yield return new WaitForPlayerInventoryLoaded();
        Refresh();

        Game.Instance().OnGameStarted += OnGameStarted;

        if (SingletonMonoBehaviour<GameEventManager>.Instance != null)
        {
            SingletonMonoBehaviour<GameEventManager>.Instance.BroadcastGameEvent -= OnGameEvent;
            SingletonMonoBehaviour<GameEventManager>.Instance.BroadcastGameEvent += OnGameEvent;
        }

        if (AdManager == null)
        {
            Debug.Log("AdManager not created!");
        }
    }
	
    /// <summary>
    /// Detaches the handlers and clears Instance, so afterwards the static gain helpers write to
    /// GameData directly.
    /// </summary>
    void OnDestroy()
    {
        if (Game.Instance() != null)
        {
            Game.Instance().OnGameStarted -= OnGameStarted;
        }
		
        if (SingletonMonoBehaviour<GameEventManager>.Instance != null)
        {
            SingletonMonoBehaviour<GameEventManager>.Instance.BroadcastGameEvent -= OnGameEvent;
        }

        Instance = null;
    }
	
    void Update()
    {
        // if there is a reward queued up, and player bar is showing, then go to the reward screen.
        // this works great for bankbox, but when loading into game (since it is a slow operation), it shows up a few seconds after game has started
        if (IsShowing && SingletonMonoBehaviour<GameData>.Instance.Rewards.Count > 0 && !IsShowingMessagePanel)
        {
            UIManager interfaceManager = Game.Instance().InterfaceManager;

            // Skips the transition when already on the reward screen, so NextScreen is not
            // overwritten with the reward screen's own path.
            if (interfaceManager.CurrentPath != interfaceManager.m_screenList.m_rewardScreenPath)
            {
                UIRewardScreen.NextScreen = interfaceManager.CurrentPath;
                interfaceManager.TransitionScreen(interfaceManager.m_screenList.m_rewardScreenPath);
            }
        }
    }
	
    #endregion

    #region ----- BUTTON CALLBACKS -----

    /// <summary>
    /// Hides the bar whenever a game starts.
    /// </summary>
    void OnGameStarted()
    {
        Hide();
    }


    /// <summary>
    /// With a live bar, the gain also refreshes the display. Without one, the value is written to
    /// GameData and saved with no UI update.
    /// </summary>
    public static void StaticGainCash(int cash)
    {
        if (Instance != null)
        {
            Instance.GainCash(cash);
        }
        else
        {
            SingletonMonoBehaviour<GameData>.Instance.SoftCurrency = SingletonMonoBehaviour<GameData>.Instance.SoftCurrency + cash;
            SingletonMonoBehaviour<GameData>.Instance.Save();
        }
    }

    public void GainCash(int cash)
    {
        SingletonMonoBehaviour<GameData>.Instance.SoftCurrency = SingletonMonoBehaviour<GameData>.Instance.SoftCurrency + cash;
        SingletonMonoBehaviour<GameData>.Instance.Save();

        Refresh();
    }

    /// <summary>
    /// Same fallback as StaticGainCash, except that without a bar the xp is added with no level-up
    /// check.
    /// </summary>
    public static void StaticGainExperience(int xp)
    {
        if (Instance != null)
        {
            Instance.GainExperience(xp);
        }
        else
        {
            SingletonMonoBehaviour<GameData>.Instance.PlayerData.PlayerExperience = SingletonMonoBehaviour<GameData>.Instance.PlayerData.PlayerExperience + xp;
            SingletonMonoBehaviour<GameData>.Instance.Save();
        }
    }

    /// <summary>
    /// Adds xp, then raises the level as many times as the total allows, re-reading the next-level
    /// threshold on each pass and stopping at MaxLevel. For example, at 90 xp, if the thresholds
    /// read are 100 and then 250, gaining 200 makes 290 and raises two levels, sending two
    /// analytics events.
    /// </summary>
    public void GainExperience(int xp)
    {
        SingletonMonoBehaviour<GameData>.Instance.PlayerData.PlayerExperience = SingletonMonoBehaviour<GameData>.Instance.PlayerData.PlayerExperience + xp;

        while (SingletonMonoBehaviour<GameData>.Instance.PlayerData.PlayerExperience >= SingletonMonoBehaviour<GameData>.Instance.GetNextLevelExperience() &&
               SingletonMonoBehaviour<GameData>.Instance.PlayerData.PlayerLevel < SingletonMonoBehaviour<GameData>.Instance.MaxLevel)
        {
            SingletonMonoBehaviour<GameData>.Instance.PlayerData.PlayerLevel = SingletonMonoBehaviour<GameData>.Instance.PlayerData.PlayerLevel + 1;
            OnLevelGained();
        }

        SingletonMonoBehaviour<GameData>.Instance.Save();
        Refresh();
    }
    
    public void OnLevelGained()
    {
        AnalyticProgressionEventData data = new AnalyticProgressionEventData();
        data.EventName = "level";
        data.EventValue = SingletonMonoBehaviour<GameData>.Instance.PlayerData.PlayerLevel;
        SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.Analytics_LevelReached, data);
    }

    /// <summary>
    /// StoreParams is set before the transition. The store is entered only when not already on it,
    /// and each call sends an analytics event.
    /// </summary>
    public void OnShopButtonClicked(string StoreParams = "PACKS")
    {
        SingletonMonoBehaviour<GameData>.Instance.StoreParams = StoreParams;
        UIManager interfaceManager = Game.Instance().InterfaceManager;

        // if we are not coming from the options screen, we can safely come back to wherever we came from
        if ((interfaceManager.CurrentPath != interfaceManager.m_screenList.m_optionsScreenPath) &&
            (interfaceManager.CurrentPath != interfaceManager.m_screenList.m_optionsDevScreenPath) &&
            (interfaceManager.CurrentPath != interfaceManager.m_screenList.m_storeScreenPath))
        {
            BackButtonPath = interfaceManager.CurrentPath;
        }

        if (interfaceManager.CurrentPath != interfaceManager.m_screenList.m_storeScreenPath)
        {
            interfaceManager.TransitionScreen(interfaceManager.m_screenList.m_storeScreenPath);
        }

        // send analytic event
        AnalyticDesignEventData data = new AnalyticDesignEventData();
        data.EventName = "store_entry";
        data.EventValue = 0;
        SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.Analytics_StoreEntry, data);
    }

    /// <summary>
    /// Works like the shop handler, but stays put when already on options or developer options.
    /// </summary>
    public void OnSettingsButtonClicked()
    {
        UIManager interfaceManager = Game.Instance().InterfaceManager;

        // if we are not coming from the options screen, we can safely come back to wherever we came from
        if ((interfaceManager.CurrentPath != interfaceManager.m_screenList.m_optionsScreenPath) &&
            (interfaceManager.CurrentPath != interfaceManager.m_screenList.m_optionsDevScreenPath) &&
            (interfaceManager.CurrentPath != interfaceManager.m_screenList.m_storeScreenPath))
        {
            BackButtonPath = interfaceManager.CurrentPath;
        }

        if (interfaceManager.CurrentPath != interfaceManager.m_screenList.m_optionsScreenPath && interfaceManager.CurrentPath != interfaceManager.m_screenList.m_optionsDevScreenPath)
        {
            interfaceManager.TransitionScreen(interfaceManager.m_screenList.m_optionsScreenPath);
        }

        // send analytic event
        AnalyticDesignEventData data = new AnalyticDesignEventData();
        data.EventName = "options_entry";
        data.EventValue = 0;
        SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.Analytics_OptionsEntry, data);
    }

    /// <summary>
    /// Survival goes to the ammo screen in launch mode and to character select otherwise; story
    /// mode loads LevelName directly.
    /// </summary>
    public void OnPlayButtonClicked()
    {
        if (GameMode == EGameMode.Survival)
        {
            if (LaunchMode == true)
            {
                UIManager interfaceManager = Game.Instance().InterfaceManager;
                interfaceManager.TransitionScreen(interfaceManager.m_screenList.m_ammoScreenPath);
            }
            else
            {
                UIManager interfaceManager = Game.Instance().InterfaceManager;
                interfaceManager.TransitionScreen(interfaceManager.m_screenList.m_characterSelectScreenPath);
            }
        }
        else
        {
            Game.Instance().LoadLevel(LevelName, string.Empty);
        }
    }

    /// <summary>
    /// Always closes the cash panel and resumes a paused game first. It then takes the first
    /// matching case: cancel an open OK/Cancel panel, ignore the press while an OK or band panel is
    /// open, or go to BackButtonPath, where the main menu path asks to quit instead.
    /// </summary>
    public void OnBackButtonClicked()
    {
        CloseCashPanel();

        UIManager interfaceManager = Game.Instance().InterfaceManager;

        if (Game.Instance().IsPaused == true)
        {
            Game.Instance().ResumeGame();
        }

        // Handle the ok/cancel message panel first if currently showing
        if (MessagePanel_OkCancel.IsActive == true)
        {
            MessagePanel_OkCancel.OnButtonCancelClicked();
        }
        // Handle the ok message panel next if currently showing
        else if (MessagePanel_Ok.IsActive == true || MessagePanel_Band.IsActive == true)
        {
        }
        // Need to return to the previous screen
        else if (BackButtonPath != string.Empty)
        {
            if (BackButtonPath.Equals(interfaceManager.m_screenList.m_mainMenuScreenPath))
            {
                //only go back exit game
                ExitApp();
            }
            else
            {
                interfaceManager.TransitionScreen(BackButtonPath);
            }
        }
        // If we are going to the store or options then go back to game mode
        else if (BackButtonPath == string.Empty ||
            BackButtonPath == interfaceManager.m_screenList.m_storeScreenPath ||
            BackButtonPath == interfaceManager.m_screenList.m_optionsScreenPath ||
            BackButtonPath == interfaceManager.m_screenList.m_optionsDevScreenPath)
        {
            interfaceManager.TransitionScreen(interfaceManager.m_screenList.m_gameModeScreenPath);
        }
        else if (Game.Instance().GameStarted)
        {
            Game.Instance().ReturnToMainMenu();
        }
        else
        {
            interfaceManager.TransitionScreen(interfaceManager.m_screenList.m_gameModeScreenPath);
        }
    }

	public void OpenCashPanel()
	{
		CashPanel.SetActive(true);
	}

	public void CloseCashPanel()
	{
		CashPanel.SetActive(false);
	}

    /// <summary>
    /// Saves the button states, then hides the buttons and disables Stats while the reward screen
    /// runs. RewardScreenEnded restores the saved states, so the two calls must come in pairs, in
    /// this order.
    /// </summary>
    public void RewardScreenStarted()
    {
        m_prevShopButtonState = ShopButton.gameObject.activeSelf;
        m_prevSettingsButtonState = SettingsButton.gameObject.activeSelf;
        m_prevBackButtonState = BackButton.gameObject.activeSelf;
        m_prevGrabBagButtonState = GrabBagButton.gameObject.activeSelf; // in case we want to show grab bag button after going into game, this prevents that
        ShopButton.gameObject.SetActive(false);
        SettingsButton.gameObject.SetActive(false);
        BackButton.gameObject.SetActive(false);
        GrabBagButton.gameObject.SetActive(false);
        StatsButton.interactable = false;
    }

    public void RewardScreenEnded()
    {
        ShopButton.gameObject.SetActive(m_prevShopButtonState);
        SettingsButton.gameObject.SetActive(m_prevSettingsButtonState);
        BackButton.gameObject.SetActive(m_prevBackButtonState);
        GrabBagButton.gameObject.SetActive(m_prevGrabBagButtonState);
        StatsButton.interactable = true;
    }
    #endregion

    // Mimic NGUI UIPanel functions below

	public bool IsShowing
	{
		get { return Panel.gameObject.activeSelf; }
	}

	public void Hide()
	{
		if (Panel != null)
		{
			Panel.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Flags are stored before Refresh so it applies them. For example, Show((uint)(EFlags.NoShop |
	/// EFlags.ShowSettings)), which is 3, hides shop and shows back and settings.
	/// </summary>
	public void Show(uint flags = 0)
	{
		Flags = flags;
		Refresh();

		if (Panel != null)
		{
			Panel.gameObject.SetActive(true);
		}
    }

	/// <summary>
	/// LaunchMode decides whether Play goes to the ammo screen or to character select in survival;
	/// StoryMode clears it.
	/// </summary>
	public void SurvivalMode(bool bLaunchMode=false)
	{
        GameMode = EGameMode.Survival;
        LaunchMode = bLaunchMode;
    }

    public void StoryMode()
    {
        GameMode = EGameMode.Story;
        LaunchMode = false;
    }

    public void Refresh()
    {
		// Uses en-US currency format with no decimals, so 1500 becomes "$1,500".
		var cash = Cash.ToString("C0", CultureInfo.CreateSpecificCulture("en-US"));

		if (CashText != null)
		{
			CashText.text = cash;
		}

		if (LevelText != null)
		{
			LevelText.text = PlayerLevel.ToString();
		}

		// Shows progress within the current level. With a previous threshold of 100, a next
		// threshold of 300 and 250 xp, the fill is 150 / 200 = 0.75.
		if (LevelRadial != null)
        {
			int prevLevelXP = SingletonMonoBehaviour<GameData>.Instance.GetPrevLevelExperience();
			int totalLevelXP = SingletonMonoBehaviour<GameData>.Instance.GetNextLevelExperience() - prevLevelXP;
            int curLevelXP = SingletonMonoBehaviour<GameData>.Instance.PlayerData.PlayerExperience - prevLevelXP;
			LevelRadial.fillAmount = (float)curLevelXP / (float)totalLevelXP;
        }

        if (Game.Instance().Player != null && Game.Instance().Player.CurrentSkin != null && Skin != null)
        {
            Skin.sprite = Resources.Load<Sprite>(Game.Instance().Player.CurrentSkin.SkinDesc.m_hudIconPath);
        }
        
        // Button visibility follows the Flags from the last Show.
        if (ShopButton != null)
		{
			ShopButton.gameObject.SetActive((Flags & (uint)EFlags.NoShop) == 0);
		}

		if (BackButton != null)
		{
			BackButton.gameObject.SetActive((Flags & (uint)EFlags.NoBack) == 0);
		}

		if (SettingsButton != null)
		{
			SettingsButton.gameObject.SetActive((Flags & (uint)EFlags.ShowSettings) != 0);
		}
    }

    /// <summary>
    /// A soft currency change redraws the bar. The Android back button acts only while the bar
    /// panel is active in the hierarchy.
    /// </summary>
    private void OnGameEvent(GameEvent gameEvent)
    {
        switch (gameEvent.EventType)
        {
            case GameEventType.SoftCurrencyChange:
                Refresh();
                break;

            case GameEventType.AndroidBackButtonPressed:
                if (Panel != null && Panel.gameObject.activeInHierarchy)
                {
                    OnBackButtonClicked();
                }
                break;
        }
    }

    #region Messages Panel

    /// <summary>
    /// Quits only after YES; NO calls the empty Cancel.
    /// </summary>
    public void ExitApp()
    {
        MessagePanel_OkCancel.ShowMessage("EXIT GAME?", "YES", ExitApp_Yes, "NO", Cancel);
    }

    public void ExitApp_Yes()
    {
        Application.Quit();
    }

    public void Cancel()
    {

    }

    /// <summary>
    /// YES opens the store with "CASH" as its parameter.
    /// </summary>
    public void YouNeedCash()
    {
        MessagePanel_OkCancel.ShowMessage("CANNOT AFFORD THAT.  GET SOME COINS?", "YES", YouNeedCash_Yes, "NO", Cancel);
    }

    public void YouNeedCash_Yes()
    {
        OnShopButtonClicked("CASH");
    }

    public void LockedBasedOnLevel(int levelRequired)
    {
        MessagePanel_Ok.ShowMessage("PLAYER LEVEL " + levelRequired.ToString() + " REQUIRED", "OK", LockedBasedOnLevel_Ok);
    }

	public void LockedBasedOnLevel_Ok()
	{
        MessagePanel_Ok.Hide();
	}

    public void YouNeedToBuyThisEpisodeInSeason1()
    {
        MessagePanel_OkCancel.ShowMessage("BY WATCHING AN AD, WE WILL UNLOCK THIS EPISODE FOR 24 HOURS", "CONTINUE", PurchaseEpisodeInSeason1Now, "NO", Cancel);
    }

    public void YouNeedToBuyThisEpisodeInSeason2()
    {
        MessagePanel_OkCancel.ShowMessage("BY WATCHING AN AD, WE WILL UNLOCK THIS EPISODE FOR 24 HOURS", "CONTINUE", PurchaseEpisodeInSeason2Now, "NO", Cancel);
    }
    
    /// <summary>
    /// Opens the store on Episodes, then finds the store screen by type after the transition call
    /// and sets its Season1 filter.
    /// </summary>
    public void PurchaseEpisodeInSeason1Now()
    {
        OnShopButtonClicked("Episodes");

        UIScreen_Store storeScreen = (UIScreen_Store) GameObject.FindObjectOfType(typeof(UIScreen_Store));
        storeScreen.OnSetFilter("Season1");
    }

    /// <summary>
    /// Same as the Season1 version, but applies the Season2 filter.
    /// </summary>
    public void PurchaseEpisodeInSeason2Now()
    {
        OnShopButtonClicked("Episodes");

        UIScreen_Store storeScreen = (UIScreen_Store)GameObject.FindObjectOfType(typeof(UIScreen_Store));
        storeScreen.OnSetFilter("Season2");
    }

    public void OpenGlobalStats()
    {
        UIManager interfaceManager = Game.Instance().InterfaceManager;
        interfaceManager.TransitionScreen(interfaceManager.m_screenList.m_statsGlobalScreenPath);
    }

    #endregion
}
