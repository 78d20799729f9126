/*
 * A Unity component drives a button that unlocks one episode in exchange for a rewarded video and
 * keeps it open only until a stored deadline. Start calls StartUp, which hooks into the ad manager
 * singleton and runs an internet check whose callback requests ad caching and sets button
 * interactivity. Start then reads PlayerPrefs and the save data to pick the label, the dimming and
 * the countdown visibility. Every frame, Update refreshes the countdown and relocks the episode
 * once its deadline has passed, unless a remove-ads or permanent purchase flag is set. A click
 * either grants the episode directly (remove-ads owners) or plays a video whose success callback
 * grants it and sets a new deadline.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class WatchAdButtonBuyMission : MonoBehaviour
{
    /// <summary>
    /// If left unassigned, Start takes the Button on the same GameObject. ControlActiveButton also
    /// needs a CanvasGroup on the button's object, because it calls
    /// GetComponent&lt;CanvasGroup&gt;() and sets alpha on the result.
    /// </summary>
    public Button Button;

    /// <summary>
    /// The episode this button grants. Its DescID forms the save key "EPISODE_&lt;DescID&gt;". Its
    /// levelName prefixes the PlayerPrefs key "&lt;levelName&gt;removeFromChunk", which every
    /// unlock path sets to 0.
    /// </summary>
    public EpisodeDesc GiveEpisode;

    /// <summary>
    /// When true, Start and OnVideoCompleted treat the episode as already unlocked even though no
    /// PlayerPrefs key exists for it.
    /// </summary>
    public bool DefaultPurchased;

    /// <summary>
    /// Must match one of the seven product strings compared throughout the class. Any other value
    /// skips every branch, so no label, countdown, relock, deadline or per-episode flag applies. It
    /// is also the suffix of the "&lt;player id&gt;-Purchased-&lt;key&gt;" PlayerPrefs key that
    /// records an ad unlock.
    /// </summary>
    public string AdEpisodeKey;

    /// <summary>
    /// Shows the free-play countdown. Update checks it for null, but Start, SetEpisodeInAccessable
    /// and OnVideoCompleted use it directly, so it needs to be assigned.
    /// </summary>
    public Text ReRollText;

    /// <summary>
    /// Set by Start when a permanent purchase key is found for this episode. While true, Start
    /// keeps the countdown text hidden.
    /// </summary>
    public bool restoredItem;

    /// <summary>
    /// Label switched between "Play", "Watch to Play" and "Click to Play" by Start, and reset to
    /// "Watch to Play" when the episode is relocked.
    /// </summary>
    public Text buttonText;

    /// <summary>
    /// The adManager script in hierarchy.
    /// </summary>
    protected AdManager AdManager;

    /// <summary>
    /// need if get back the check has finished
    /// </summary>
    [NonSerialized]
    public bool HasInternetCheckFinished;

    /// <summary>
    /// indicated if the check internet is already proccessed
    /// </summary>
    [NonSerialized]
    public bool Started;

    /// <summary>
    /// internet available
    /// </summary>
    [NonSerialized]
    public bool HasInternet = true;

    public bool removeAdsIAP;

    //UI for modal windows
    public CanvasGroup CanvasGroup;
    /// <summary>
    /// Optional marker shown when the episode is unlocked. When it is null, the
    /// countdown-visibility rules that sit under it in Start and SetEpisodeInAccessable are
    /// skipped.
    /// </summary>
    public GameObject Owned;

    public float StartUpDelay = 1.5f;

    /// <summary>
    /// True only when the latest internet check did not report offline, an ad manager was captured
    /// by StartUp, and that manager reports a video ready. HasInternet starts true, so until the
    /// check returns, only the ad manager decides the result.
    /// </summary>
    public bool ReadyToShowVideo
    {
        get
        {
            return this.HasInternet && this.AdManager != null && this.AdManager.IsReadyToShowVideo();
        }
    }

    /// <summary>
    /// Runs once, through Invoke, 1.5 seconds after Start for the seven known keys. A not-ready ad
    /// state disables the button and dims it to 0.25 alpha; a ready state restores it to full
    /// alpha.
    /// </summary>
    void ControlActiveButton()
    {
        if (ReadyToShowVideo == false)
        {
            Button.interactable = false;
            Button.GetComponent<CanvasGroup>().alpha = .25f;
        }
        else
        {
            Button.interactable = true;
            Button.GetComponent<CanvasGroup>().alpha = 1;
        }

        // Checked last so it overrides the ad state: remove-ads owners get an enabled button even
        // with no video available, because OnClicked then skips the video.
        if (PlayerPrefs.GetInt(GameData.Instance.PlayerData.SpecialUniqueID + "-Purchased-" + "com.welnetix.fearthewalkingdead.removeads") == 1)
        {
            Button.interactable = true;
            Button.GetComponent<CanvasGroup>().alpha = 1;
        }
    }

    void Awake()
    {

    }

    /// <summary>
    /// <para>start adManager</para>
    /// <para>try if has ads or not</para>
    /// <para>Load button active or no</para>
    /// <para>Offer rerolls</para>
    /// </summary>
	protected virtual void Start()
    {
        // Fallback so a button on the same object works without being wired in the inspector.
        if(Button == null)
        {
            Button = GetComponent<Button>();
        }

        // Runs first so the asynchronous internet check and ad caching start before the state
        // below is read.
        this.StartUp();

        Debug.Log("------");

        bool IsAlreadyPurchased = false;
        
        // Each of the seven branches repeats one pattern for its own episode. The episode counts
        // as unlocked when a "<player id>-Purchased-<AdEpisodeKey>" key exists with any value
        // (HasKey, not value 1), when DefaultPurchased is set, or when that episode's own
        // remove-ad flag equals 1.
        if(AdEpisodeKey == "com.welnetix.fearthewalkingdead.s02e01AD")
        {
            // Re-evaluates interactivity 1.5 seconds later, by which time StartUp's coroutine and
            // caching may have updated HasInternet and ad readiness.
            Invoke("ControlActiveButton", 1.5f);

            // The per-episode remove-ad flag key has no player id prefix, so once
            // ClickOnEpisodeWhemRemoveAds writes it, it holds for every player on the device.
            IsAlreadyPurchased = PlayerPrefs.HasKey(GameData.Instance.PlayerData.SpecialUniqueID + "-Purchased-" + AdEpisodeKey) || this.DefaultPurchased || PlayerPrefs.GetInt("com.welnetix.fearthewalkingdead.s02e01_removeAd_IAP") == 1;

            if (IsAlreadyPurchased)
            {
                buttonText.text = "Play";
            }
            else
            {
                buttonText.text = "Watch to Play";
            }

            // Evaluated after the unlocked check so the remove-ads label wins. For example, a
            // player holding both an ad unlock and remove-ads sees "Click to Play".
            if (PlayerPrefs.GetInt(GameData.Instance.PlayerData.SpecialUniqueID + "-Purchased-" + "com.welnetix.fearthewalkingdead.removeads") == 1)
            {
                buttonText.text = "Click to Play";
            }
        }
        else if (AdEpisodeKey == "com.welnetix.fearthewalkingdead.s02e02AD")
        {
            Invoke("ControlActiveButton", 1.5f);

            IsAlreadyPurchased = PlayerPrefs.HasKey(GameData.Instance.PlayerData.SpecialUniqueID + "-Purchased-" + AdEpisodeKey) || this.DefaultPurchased || PlayerPrefs.GetInt("com.welnetix.fearthewalkingdead.s02e02_removeAd_IAP") == 1;
            
            if(IsAlreadyPurchased)
            {
                buttonText.text = "Play";
            }
            else
            {
                buttonText.text = "Watch to Play";
            }

            if (PlayerPrefs.GetInt(GameData.Instance.PlayerData.SpecialUniqueID + "-Purchased-" + "com.welnetix.fearthewalkingdead.removeads") == 1)
            {
                buttonText.text = "Click to Play";
            }
        }
        else if (AdEpisodeKey == "com.welnetix.fearthewalkingdead.s02e03AD")
        {
            Invoke("ControlActiveButton", 1.5f);

            IsAlreadyPurchased = PlayerPrefs.HasKey(GameData.Instance.PlayerData.SpecialUniqueID + "-Purchased-" + AdEpisodeKey) || this.DefaultPurchased || PlayerPrefs.GetInt("com.welnetix.fearthewalkingdead.s02e03_removeAd_IAP") == 1;

            if (IsAlreadyPurchased)
            {
                buttonText.text = "Play";
            }
            else
            {
                buttonText.text = "Watch to Play";
            }

            if (PlayerPrefs.GetInt(GameData.Instance.PlayerData.SpecialUniqueID + "-Purchased-" + "com.welnetix.fearthewalkingdead.removeads") == 1)
            {
                buttonText.text = "Click to Play";
            }
        }
        else if (AdEpisodeKey == "com.welnetix.fearthewalkingdead.s02e04AD")
        {
            Invoke("ControlActiveButton", 1.5f);

            IsAlreadyPurchased = PlayerPrefs.HasKey(GameData.Instance.PlayerData.SpecialUniqueID + "-Purchased-" + AdEpisodeKey) || this.DefaultPurchased || PlayerPrefs.GetInt("com.welnetix.fearthewalkingdead.s02e04_removeAd_IAP") == 1;

            if (IsAlreadyPurchased)
            {
                buttonText.text = "Play";
            }
            else
            {
                buttonText.text = "Watch to Play";
            }

            if (PlayerPrefs.GetInt(GameData.Instance.PlayerData.SpecialUniqueID + "-Purchased-" + "com.welnetix.fearthewalkingdead.removeads") == 1)
            {
                buttonText.text = "Click to Play";
            }
        }
        else if (AdEpisodeKey == "com.welnetix.fearthewalkingdead.s02e05AD")
        {
            Invoke("ControlActiveButton", 1.5f);

            IsAlreadyPurchased = PlayerPrefs.HasKey(GameData.Instance.PlayerData.SpecialUniqueID + "-Purchased-" + AdEpisodeKey) || this.DefaultPurchased || PlayerPrefs.GetInt("com.welnetix.fearthewalkingdead.s02e05_removeAd_IAP") == 1;

            if (IsAlreadyPurchased)
            {
                buttonText.text = "Play";
            }
            else
            {
                buttonText.text = "Watch to Play";
            }

            if (PlayerPrefs.GetInt(GameData.Instance.PlayerData.SpecialUniqueID + "-Purchased-" + "com.welnetix.fearthewalkingdead.removeads") == 1)
            {
                buttonText.text = "Click to Play";
            }
        }
        else if (AdEpisodeKey == "com.welnetix.fearthewalkingdead.s01e02AD")
        {
            Invoke("ControlActiveButton", 1.5f);
           
            IsAlreadyPurchased = PlayerPrefs.HasKey(GameData.Instance.PlayerData.SpecialUniqueID + "-Purchased-" + AdEpisodeKey) || this.DefaultPurchased || PlayerPrefs.GetInt("com.welnetix.fearthewalkingdead.s01e02_removeAd_IAP") == 1;
            if (IsAlreadyPurchased)
            {
                buttonText.text = "Play";
            }
            else
            {
                buttonText.text = "Watch to Play";
            }

            if (PlayerPrefs.GetInt(GameData.Instance.PlayerData.SpecialUniqueID + "-Purchased-" + "com.welnetix.fearthewalkingdead.removeads") == 1)
            {
                buttonText.text = "Click to Play";
            }
        }
        else if (AdEpisodeKey == "com.welnetix.fearthewalkingdead.s01e03AD")
        {
            Invoke("ControlActiveButton", 1.5f);

            IsAlreadyPurchased = PlayerPrefs.HasKey(GameData.Instance.PlayerData.SpecialUniqueID + "-Purchased-" + AdEpisodeKey) || this.DefaultPurchased || PlayerPrefs.GetInt("com.welnetix.fearthewalkingdead.s01e03_removeAd_IAP") == 1;          

            if (IsAlreadyPurchased)
            {
                buttonText.text = "Play";
            }
            else
            {
                buttonText.text = "Watch to Play";
            }

            if (PlayerPrefs.GetInt(GameData.Instance.PlayerData.SpecialUniqueID + "-Purchased-" + "com.welnetix.fearthewalkingdead.removeads") == 1)
            {
                buttonText.text = "Click to Play";
            }
        }


        //control restored item
        if (AdEpisodeKey == "com.welnetix.fearthewalkingdead.s02e01AD")
        {
            // A permanent purchase key set to exactly 1 for the matching product turns the episode
            // on in the save data and persists it. It also marks the item restored, which later
            // hides the countdown in this method.
            if (PlayerPrefs.GetInt(GameData.Instance.PlayerData.SpecialUniqueID + "-Purchased-" + "com.welnetix.fearthewalkingdead.s02e01") == 1)
            {
                IsAlreadyPurchased = true;

                Debug.Log("restored -- petak");
                // string.Format with "{0}{1}" just concatenates: DescID 12 gives "EPISODE_12".
                // SetEpisodeInAccessable writes 0 to the same key when relocking.
                GameData.Instance.PlayerData.SetScriptSaveValue(string.Format("{0}{1}", "EPISODE_", this.GiveEpisode.DescID), 1);
                GameData.Instance.Save();
                this.restoredItem = true;

                PlayerPrefs.SetInt((this.GiveEpisode.levelName + "removeFromChunk"), 0);
            }
        }
        else if (AdEpisodeKey == "com.welnetix.fearthewalkingdead.s02e02AD")
        {
            if (PlayerPrefs.GetInt(GameData.Instance.PlayerData.SpecialUniqueID + "-Purchased-" + "com.welnetix.fearthewalkingdead.s02e02") == 1)
            {
                IsAlreadyPurchased = true;
                Debug.Log("restored -- petak");
                GameData.Instance.PlayerData.SetScriptSaveValue(string.Format("{0}{1}", "EPISODE_", this.GiveEpisode.DescID), 1);
                GameData.Instance.Save();
                this.restoredItem = true;

                PlayerPrefs.SetInt((this.GiveEpisode.levelName + "removeFromChunk"), 0);
            }
        }
        else if (AdEpisodeKey == "com.welnetix.fearthewalkingdead.s02e03AD")
        {
            if (PlayerPrefs.GetInt(GameData.Instance.PlayerData.SpecialUniqueID + "-Purchased-" + "com.welnetix.fearthewalkingdead.s02e03") == 1)
            {
                IsAlreadyPurchased = true;
                Debug.Log("restored -- petak");
                GameData.Instance.PlayerData.SetScriptSaveValue(string.Format("{0}{1}", "EPISODE_", this.GiveEpisode.DescID), 1);
                GameData.Instance.Save();
                this.restoredItem = true;

                PlayerPrefs.SetInt((this.GiveEpisode.levelName + "removeFromChunk"), 0);
            }
        }
        else if (AdEpisodeKey == "com.welnetix.fearthewalkingdead.s02e04AD")
        {
            if (PlayerPrefs.GetInt(GameData.Instance.PlayerData.SpecialUniqueID + "-Purchased-" + "com.welnetix.fearthewalkingdead.s02e04") == 1)
            {
                IsAlreadyPurchased = true;
                Debug.Log("restored -- petak");
                GameData.Instance.PlayerData.SetScriptSaveValue(string.Format("{0}{1}", "EPISODE_", this.GiveEpisode.DescID), 1);
                GameData.Instance.Save();
                this.restoredItem = true;

                PlayerPrefs.SetInt((this.GiveEpisode.levelName + "removeFromChunk"), 0);
            }
        }
        else if (AdEpisodeKey == "com.welnetix.fearthewalkingdead.s02e05AD")
        {
            if (PlayerPrefs.GetInt(GameData.Instance.PlayerData.SpecialUniqueID + "-Purchased-" + "com.welnetix.fearthewalkingdead.s02e05") == 1)
            {
                IsAlreadyPurchased = true;
                Debug.Log("restored -- petak");
                GameData.Instance.PlayerData.SetScriptSaveValue(string.Format("{0}{1}", "EPISODE_", this.GiveEpisode.DescID), 1);
                GameData.Instance.Save();
                this.restoredItem = true;

                PlayerPrefs.SetInt((this.GiveEpisode.levelName + "removeFromChunk"), 0);
            }
        }
        else if (AdEpisodeKey == "com.welnetix.fearthewalkingdead.s01e02AD")
        {
            // For season-one episodes the permanent purchase key is a different product string
            // from the ad key, so the two cannot be derived from each other by changing a suffix.
            if (PlayerPrefs.GetInt(GameData.Instance.PlayerData.SpecialUniqueID + "-Purchased-" + "com.welnetix.fearthewalkingdead.episode2") == 1)
            {
                IsAlreadyPurchased = true;
                Debug.Log("restored -- petak");
                GameData.Instance.PlayerData.SetScriptSaveValue(string.Format("{0}{1}", "EPISODE_", this.GiveEpisode.DescID), 1);
                GameData.Instance.Save();
                this.restoredItem = true;

                PlayerPrefs.SetInt((this.GiveEpisode.levelName + "removeFromChunk"), 0);
            }
        }
        else if (AdEpisodeKey == "com.welnetix.fearthewalkingdead.s01e03AD")
        { 
            if (PlayerPrefs.GetInt(GameData.Instance.PlayerData.SpecialUniqueID + "-Purchased-" + "com.welnetix.fearthewalkingdead.episode3") == 1)
            {
                IsAlreadyPurchased = true;
                Debug.Log("restored -- petak");
                GameData.Instance.PlayerData.SetScriptSaveValue(string.Format("{0}{1}", "EPISODE_", this.GiveEpisode.DescID), 1);
                GameData.Instance.Save();
                this.restoredItem = true;

                PlayerPrefs.SetInt((this.GiveEpisode.levelName + "removeFromChunk"), 0);
            }
        }
                        
        // With a CanvasGroup, an unlocked button stays visible but is dimmed to 0.25 and stops
        // receiving clicks. Without one, the whole GameObject is deactivated when unlocked, which
        // also stops its Update and so its countdown and relock checks.
        if (CanvasGroup != null)
        {
            CanvasGroup.alpha = IsAlreadyPurchased ? .25f : 1;
            CanvasGroup.blocksRaycasts = !IsAlreadyPurchased;
        }
        else
        {
            this.gameObject.SetActive(!IsAlreadyPurchased);
        }

        if (Owned != null)
        {
            // Shows the marker only while unlocked, then shows the countdown by default.
            Owned.SetActive(IsAlreadyPurchased);

            Text ReRoll = ReRollText;
            ReRoll.gameObject.SetActive(true);

            // This tests all seven per-episode remove-ad flags, not only this button's. A flag
            // written for any one episode therefore hides the countdown on every button that has
            // an Owned marker, as does a restored purchase.
            if (restoredItem == true || PlayerPrefs.GetInt("com.welnetix.fearthewalkingdead.s02e01_removeAd_IAP") == 1 || PlayerPrefs.GetInt("com.welnetix.fearthewalkingdead.s02e02_removeAd_IAP") == 1 || PlayerPrefs.GetInt("com.welnetix.fearthewalkingdead.s02e03_removeAd_IAP") == 1 || PlayerPrefs.GetInt("com.welnetix.fearthewalkingdead.s02e04_removeAd_IAP") == 1 || PlayerPrefs.GetInt("com.welnetix.fearthewalkingdead.s02e05_removeAd_IAP") == 1 || PlayerPrefs.GetInt("com.welnetix.fearthewalkingdead.s01e02_removeAd_IAP") == 1 || PlayerPrefs.GetInt("com.welnetix.fearthewalkingdead.s01e03_removeAd_IAP") == 1)
            {
                ReRoll.gameObject.SetActive(false);
            }
        }

        // Runs after the Owned block, so a locked episode always ends with the countdown hidden,
        // even though the block above turned it on.
        if (IsAlreadyPurchased == false)
        {
            Text ReRoll = ReRollText;
            ReRoll.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// <para>The player data from game data</para>
    /// <para>if the time is less then now, reRoll</para>
    /// </summary>
    void Update()
    {
        // Each branch shows time left until the episode's stored deadline. Only the Hours, Minutes
        // and Seconds components are formatted, so whole days are dropped: 1 day 2 h 3 min 4 s
        // left shows "02:03:04". Once the deadline has passed the components turn negative and D2
        // renders them with a minus sign, for example "-00:-05:-12".
        if(ReRollText != null)
        {
            if (AdEpisodeKey == "com.welnetix.fearthewalkingdead.s02e01AD")
            {
                TimeSpan LeftForFreePlayTime = (SingletonMonoBehaviour<GameData>.Instance.PlayerData.WatchAdsEpisodeTimeStamp_S02_E01) - DateTime.Now;
                string text = string.Format("{0:D2}:{1:D2}:{2:D2}", LeftForFreePlayTime.Hours, LeftForFreePlayTime.Minutes, LeftForFreePlayTime.Seconds);
                ReRollText.text = "Free to play: " + text;
            }
            else if (AdEpisodeKey == "com.welnetix.fearthewalkingdead.s02e02AD")
            {
                TimeSpan LeftForFreePlayTime = (SingletonMonoBehaviour<GameData>.Instance.PlayerData.WatchAdsEpisodeTimeStamp_S02_E02) - DateTime.Now;
                string text = string.Format("{0:D2}:{1:D2}:{2:D2}", LeftForFreePlayTime.Hours, LeftForFreePlayTime.Minutes, LeftForFreePlayTime.Seconds);
                ReRollText.text = "Free to play: " + text;
            }
            else if (AdEpisodeKey == "com.welnetix.fearthewalkingdead.s02e03AD")
            {
                TimeSpan LeftForFreePlayTime = (SingletonMonoBehaviour<GameData>.Instance.PlayerData.WatchAdsEpisodeTimeStamp_S02_E03) - DateTime.Now;
                string text = string.Format("{0:D2}:{1:D2}:{2:D2}", LeftForFreePlayTime.Hours, LeftForFreePlayTime.Minutes, LeftForFreePlayTime.Seconds);
                ReRollText.text = "Free to play: " + text;
            }
            else if (AdEpisodeKey == "com.welnetix.fearthewalkingdead.s02e04AD")
            {
                TimeSpan LeftForFreePlayTime = (SingletonMonoBehaviour<GameData>.Instance.PlayerData.WatchAdsEpisodeTimeStamp_S02_E04) - DateTime.Now;
                string text = string.Format("{0:D2}:{1:D2}:{2:D2}", LeftForFreePlayTime.Hours, LeftForFreePlayTime.Minutes, LeftForFreePlayTime.Seconds);
                ReRollText.text = "Free to play: " + text;
            }
            else if (AdEpisodeKey == "com.welnetix.fearthewalkingdead.s02e05AD")
            {
                TimeSpan LeftForFreePlayTime = (SingletonMonoBehaviour<GameData>.Instance.PlayerData.WatchAdsEpisodeTimeStamp_S02_E05) - DateTime.Now;
                string text = string.Format("{0:D2}:{1:D2}:{2:D2}", LeftForFreePlayTime.Hours, LeftForFreePlayTime.Minutes, LeftForFreePlayTime.Seconds);
                ReRollText.text = "Free to play: " + text;
            }
            else if (AdEpisodeKey == "com.welnetix.fearthewalkingdead.s01e02AD")
            {
                TimeSpan LeftForFreePlayTime = (SingletonMonoBehaviour<GameData>.Instance.PlayerData.WatchAdsEpisodeTimeStamp_S01_E02) - DateTime.Now;
                string text = string.Format("{0:D2}:{1:D2}:{2:D2}", LeftForFreePlayTime.Hours, LeftForFreePlayTime.Minutes, LeftForFreePlayTime.Seconds);
                ReRollText.text = "Free to play: " + text;
            }
            else if (AdEpisodeKey == "com.welnetix.fearthewalkingdead.s01e03AD")
            {
                TimeSpan LeftForFreePlayTime = (SingletonMonoBehaviour<GameData>.Instance.PlayerData.WatchAdsEpisodeTimeStamp_S01_E03) - DateTime.Now;
                string text = string.Format("{0:D2}:{1:D2}:{2:D2}", LeftForFreePlayTime.Hours, LeftForFreePlayTime.Minutes, LeftForFreePlayTime.Seconds);
                ReRollText.text = "Free to play: " + text;
            }
        }

        //clear reRoll episodes
        if (PlayerPrefs.GetInt(GameData.Instance.PlayerData.SpecialUniqueID + "-Purchased-" + "com.welnetix.fearthewalkingdead.removeads") == 1)
        { return; }

        // The relock check runs every frame, and only for episodes without a permanent purchase
        // key equal to 1. A permanent purchase therefore keeps an episode open past its ad
        // deadline.
        if (AdEpisodeKey == "com.welnetix.fearthewalkingdead.s02e01AD" && PlayerPrefs.GetInt(GameData.Instance.PlayerData.SpecialUniqueID + "-Purchased-" + "com.welnetix.fearthewalkingdead.s02e01") != 1)
        {
            CheckIsNeedReWatch();
        }
        if (AdEpisodeKey == "com.welnetix.fearthewalkingdead.s02e02AD" && PlayerPrefs.GetInt(GameData.Instance.PlayerData.SpecialUniqueID + "-Purchased-" + "com.welnetix.fearthewalkingdead.s02e02") != 1)
        {
            CheckIsNeedReWatch();
        }
        if (AdEpisodeKey == "com.welnetix.fearthewalkingdead.s02e03AD" && PlayerPrefs.GetInt(GameData.Instance.PlayerData.SpecialUniqueID + "-Purchased-" + "com.welnetix.fearthewalkingdead.s02e03") != 1)
        {
            CheckIsNeedReWatch();
        }
        if (AdEpisodeKey == "com.welnetix.fearthewalkingdead.s02e04AD" && PlayerPrefs.GetInt(GameData.Instance.PlayerData.SpecialUniqueID + "-Purchased-" + "com.welnetix.fearthewalkingdead.s02e04") != 1)
        {
            CheckIsNeedReWatch();
        }
        if (AdEpisodeKey == "com.welnetix.fearthewalkingdead.s02e05AD" && PlayerPrefs.GetInt(GameData.Instance.PlayerData.SpecialUniqueID + "-Purchased-" + "com.welnetix.fearthewalkingdead.s02e05") != 1)
        {
            CheckIsNeedReWatch();
        }
        if (AdEpisodeKey == "com.welnetix.fearthewalkingdead.s01e02AD" && PlayerPrefs.GetInt(GameData.Instance.PlayerData.SpecialUniqueID + "-Purchased-" + "com.welnetix.fearthewalkingdead.episode2") != 1)
        {
            CheckIsNeedReWatch();
        }
        if (AdEpisodeKey == "com.welnetix.fearthewalkingdead.s01e03AD" && PlayerPrefs.GetInt(GameData.Instance.PlayerData.SpecialUniqueID + "-Purchased-" + "com.welnetix.fearthewalkingdead.episode3") != 1)
        {
            CheckIsNeedReWatch();
        }
    }

    /// <summary>
    /// Compares the episode's stored deadline with local DateTime.Now. Once the deadline is
    /// earlier, the episode is relocked. Nothing here moves the deadline, so the relock repeats on
    /// every later frame (including a save each time) until DoReroll stores a new deadline after
    /// the next completed video.
    /// </summary>
    void CheckIsNeedReWatch()
    {
        PlayerSaveData player = GameData.Instance.PlayerData;

        if (AdEpisodeKey == "com.welnetix.fearthewalkingdead.s02e01AD")
        {
            if (player.WatchAdsEpisodeTimeStamp_S02_E01 < DateTime.Now)
            {
                SetEpisodeInAccessable(AdEpisodeKey, "EPISODE_" + GiveEpisode.DescID, 0);
            }
        }
        else if (AdEpisodeKey == "com.welnetix.fearthewalkingdead.s02e02AD")
        {
            if (player.WatchAdsEpisodeTimeStamp_S02_E02 < DateTime.Now)
            {
                SetEpisodeInAccessable(AdEpisodeKey, "EPISODE_" + GiveEpisode.DescID, 0);
            }
        }
        else if (AdEpisodeKey == "com.welnetix.fearthewalkingdead.s02e03AD")
        {
            if (player.WatchAdsEpisodeTimeStamp_S02_E03 < DateTime.Now)
            {
                SetEpisodeInAccessable(AdEpisodeKey, "EPISODE_" + GiveEpisode.DescID, 0);
            }
        }
        else if (AdEpisodeKey == "com.welnetix.fearthewalkingdead.s02e04AD")
        {
            if (player.WatchAdsEpisodeTimeStamp_S02_E04 < DateTime.Now)
            {
                SetEpisodeInAccessable(AdEpisodeKey, "EPISODE_" + GiveEpisode.DescID, 0);
            }
        }
        else if (AdEpisodeKey == "com.welnetix.fearthewalkingdead.s02e05AD")
        {
            if (player.WatchAdsEpisodeTimeStamp_S02_E05 < DateTime.Now)
            {
                SetEpisodeInAccessable(AdEpisodeKey, "EPISODE_" + GiveEpisode.DescID, 0);
            }
        }
        else if (AdEpisodeKey == "com.welnetix.fearthewalkingdead.s01e02AD")
        {
            if (player.WatchAdsEpisodeTimeStamp_S01_E02 < DateTime.Now)
            {
                SetEpisodeInAccessable(AdEpisodeKey, "EPISODE_" + GiveEpisode.DescID, 0);
            }
        }
        else if (AdEpisodeKey == "com.welnetix.fearthewalkingdead.s01e03AD")
        {
            if (player.WatchAdsEpisodeTimeStamp_S01_E03 < DateTime.Now)
            {
                SetEpisodeInAccessable(AdEpisodeKey, "EPISODE_" + GiveEpisode.DescID, 0);
            }
        }
    }

    /// <summary>
    /// Removes the ad unlock key and reads it back. Purchased is therefore false, so the button
    /// returns to fully visible and clickable, Owned and the countdown are hidden, and the label
    /// returns to "Watch to Play". The save value named EpisodeKeyForLock is then set to f (callers
    /// pass 0) and saved.
    /// </summary>
    private void SetEpisodeInAccessable(string epKey, string EpisodeKeyForLock, float f)
    {
        PlayerPrefs.DeleteKey(GameData.Instance.PlayerData.SpecialUniqueID + "-Purchased-" + epKey);
        bool Purchased = PlayerPrefs.HasKey(GameData.Instance.PlayerData.SpecialUniqueID + "-Purchased-" + epKey);

        if (CanvasGroup != null)
        {
            CanvasGroup.alpha = Purchased ? .25f : 1;
            CanvasGroup.blocksRaycasts = !Purchased;
        }
        else
        {
            this.gameObject.SetActive(!Purchased);
        }

        if (Owned != null)
        {
            Owned.SetActive(Purchased);

            Text ReRoll = ReRollText;
            // Shown here but hidden again by the check below, since Purchased is false after the
            // delete.
            ReRoll.gameObject.SetActive(true);
        }

        if (!Purchased)
        {
            Text ReRoll = ReRollText;
            ReRoll.gameObject.SetActive(false);
        }

        // Overwrites any "Play" or "Click to Play" label chosen in Start.
        buttonText.text = "Watch to Play";

        GameData.Instance.PlayerData.SetScriptSaveValue(EpisodeKeyForLock, f);
        GameData.Instance.Save();
    }

    /// <summary>
    /// Stores GameData's NextRerollFreeEpisode as this episode's deadline and saves. That deadline
    /// is what Update counts down to and what CheckIsNeedReWatch compares against to relock.
    /// </summary>
    private void DoReroll(bool bFree)
    {
        PlayerSaveData player = GameData.Instance.PlayerData;

        if (AdEpisodeKey == "com.welnetix.fearthewalkingdead.s02e01AD")
        {
            player.WatchAdsEpisodeTimeStamp_S02_E01 = GameData.Instance.NextRerollFreeEpisode;
        }
        else if (AdEpisodeKey == "com.welnetix.fearthewalkingdead.s02e02AD")
        {
            player.WatchAdsEpisodeTimeStamp_S02_E02 = GameData.Instance.NextRerollFreeEpisode;
        }
        else if (AdEpisodeKey == "com.welnetix.fearthewalkingdead.s02e03AD")
        {
            player.WatchAdsEpisodeTimeStamp_S02_E03 = GameData.Instance.NextRerollFreeEpisode;
        }
        else if (AdEpisodeKey == "com.welnetix.fearthewalkingdead.s02e04AD")
        {
            player.WatchAdsEpisodeTimeStamp_S02_E04 = GameData.Instance.NextRerollFreeEpisode;
        }
        else if (AdEpisodeKey == "com.welnetix.fearthewalkingdead.s02e05AD")
        {
            player.WatchAdsEpisodeTimeStamp_S02_E05 = GameData.Instance.NextRerollFreeEpisode;
        }
        else if(AdEpisodeKey == "com.welnetix.fearthewalkingdead.s01e02AD")
        {
            player.WatchAdsEpisodeTimeStamp_S01_E02 = GameData.Instance.NextRerollFreeEpisode;
        }
        else if(AdEpisodeKey == "com.welnetix.fearthewalkingdead.s01e03AD")
        {
            player.WatchAdsEpisodeTimeStamp_S01_E03 = GameData.Instance.NextRerollFreeEpisode;
        }

        GameData.Instance.Save();
    }

    /// <summary>
    /// Caches the ad manager singleton and subscribes to its video-started event. It then launches
    /// the internet check coroutine, whose callback is FoundInternet. Each call adds another event
    /// subscription, while OnDestroy removes one.
    /// </summary>
    public void StartUp()
    {
        this.Started = true;
        this.AdManager = AdManager.Instance;
        if(this.AdManager != null)
        {
            this.AdManager.OnVideoStartedEvent += AdManager_OnVideoStartedEvent;
        }
        // FoundInternet runs later, when the coroutine reports, so HasInternet may still hold its
        // default true for a while after this returns.
        StartCoroutine(NetworkHelp.CheckInternetConnection(new Action<bool>(FoundInternet)));
    }

    /// <summary>
    /// quitar el evento
    /// </summary>
    void OnDestroy()
    {
        if(IsInvoking("StartUp"))
        {
            CancelInvoke("StartUp");
        }

        // Removes the handler so the singleton does not keep calling into this destroyed
        // component.
        if(this.AdManager != null)
        {
            this.AdManager.OnVideoStartedEvent -= AdManager_OnVideoStartedEvent;
        }
    }

    /// <summary>
    /// Every video start reported by the ad manager while this button exists is forwarded to the
    /// save data, whichever button started it.
    /// </summary>
    protected virtual void AdManager_OnVideoStartedEvent()
    {
        GameData.Instance.PlayerData.TouchAdPlay();
    }

    /// <summary>
    /// Records the check result, marks the check finished, then asks the ad manager to cache a
    /// video. The test is on the singleton, but the call uses the instance captured in StartUp.
    /// </summary>
    public void FoundInternet(bool hasInternet)
    {
        this.HasInternet = hasInternet;
        this.HasInternetCheckFinished = true;
        if(AdManager.Instance)
        {
            this.AdManager.Cache(new Action<bool>(AdCacheComplete));
        }
    }

    /// <summary>
    /// A successful cache enables the button even if the internet check reported offline; a failed
    /// cache falls back to ReadyToShowVideo. Only interactivity changes here, so any 0.25 alpha
    /// applied by ControlActiveButton stays.
    /// </summary>
    protected virtual void AdCacheComplete(bool success)
    {
        if(success)
        {
            this.Button.interactable = true;
        }
        else
        {
            this.Button.interactable = this.ReadyToShowVideo;
        }
    }

    /// <summary>
    /// Does nothing when StartUp found no ad manager, even for remove-ads owners. Otherwise
    /// remove-ads owners get the episode directly, and everyone else gets a video with
    /// OnVideoCompleted as its result callback.
    /// </summary>
    public virtual void OnClicked()
    {
        if(this.AdManager != null)
        {
            if (PlayerPrefs.GetInt(GameData.Instance.PlayerData.SpecialUniqueID + "-Purchased-" + "com.welnetix.fearthewalkingdead.removeads") == 1)
            {
                Debug.Log("I owned remove ads");
                ClickOnEpisodeWhemRemoveAds();
            }
            else
            {
                this.AdManager.ShowVideo(new Action<bool>(this.OnVideoCompleted));
            }
        }
    }

    /// <summary>
    /// Grants the episode, queues a RewardData for it in GameData.Rewards and saves. It then sets
    /// this episode's remove-ad flag (without a player prefix), which Start reads as unlocked. No
    /// deadline is stored, which is consistent with Update never relocking for remove-ads owners.
    /// </summary>
    protected void ClickOnEpisodeWhemRemoveAds()
    {
        GameData.Instance.PlayerData.SetScriptSaveValue(string.Format("{0}{1}", "EPISODE_", this.GiveEpisode.DescID), 1);
        RewardData rewardData = new RewardData();
        rewardData.Episode = this.GiveEpisode;
        GameData.Instance.Rewards.Add(rewardData);
        GameData.Instance.Save();

        if (AdEpisodeKey == "com.welnetix.fearthewalkingdead.s02e01AD")
        {
            PlayerPrefs.SetInt(("com.welnetix.fearthewalkingdead.s02e01_removeAd_IAP"), 1);
            PlayerPrefs.SetInt((this.GiveEpisode.levelName + "removeFromChunk"), 0);
        }
        else if (AdEpisodeKey == "com.welnetix.fearthewalkingdead.s02e02AD")
        {
            PlayerPrefs.SetInt(("com.welnetix.fearthewalkingdead.s02e02_removeAd_IAP"), 1);
            PlayerPrefs.SetInt((this.GiveEpisode.levelName + "removeFromChunk"), 0);
        }
        else if (AdEpisodeKey == "com.welnetix.fearthewalkingdead.s02e03AD")
        {
            PlayerPrefs.SetInt(("com.welnetix.fearthewalkingdead.s02e03_removeAd_IAP"), 1);
            PlayerPrefs.SetInt((this.GiveEpisode.levelName + "removeFromChunk"), 0);
        }
        else if (AdEpisodeKey == "com.welnetix.fearthewalkingdead.s02e04AD")
        {
            PlayerPrefs.SetInt(("com.welnetix.fearthewalkingdead.s02e04_removeAd_IAP"), 1);
            PlayerPrefs.SetInt((this.GiveEpisode.levelName + "removeFromChunk"), 0);
        }
        else if (AdEpisodeKey == "com.welnetix.fearthewalkingdead.s02e05AD")
        {
            PlayerPrefs.SetInt(("com.welnetix.fearthewalkingdead.s02e05_removeAd_IAP"), 1);
            PlayerPrefs.SetInt((this.GiveEpisode.levelName + "removeFromChunk"), 0);
        }
        else if (AdEpisodeKey == "com.welnetix.fearthewalkingdead.s01e02AD")
        {
            PlayerPrefs.SetInt(("com.welnetix.fearthewalkingdead.s01e02_removeAd_IAP"), 1);
            PlayerPrefs.SetInt((this.GiveEpisode.levelName + "removeFromChunk"), 0);
        }
        else if (AdEpisodeKey == "com.welnetix.fearthewalkingdead.s01e03AD")
        {
            PlayerPrefs.SetInt(("com.welnetix.fearthewalkingdead.s01e03_removeAd_IAP"), 1);
            PlayerPrefs.SetInt((this.GiveEpisode.levelName + "removeFromChunk"), 0);
        }
    }

    /// <summary>
    /// A failed or skipped video changes nothing.
    /// </summary>
    protected virtual void OnVideoCompleted(bool success)
    {
        if (success)
        {
            // The episode and a reward are granted before the unlocked check below, so a completed
            // video always adds a RewardData, even when the episode was already open.
            GameData.Instance.PlayerData.SetScriptSaveValue(string.Format("{0}{1}", "EPISODE_", this.GiveEpisode.DescID), 1);
            RewardData rewardData = new RewardData();
            rewardData.Episode = this.GiveEpisode;
            GameData.Instance.Rewards.Add(rewardData);
            GameData.Instance.Save();

            // When already unlocked, through an existing key or DefaultPurchased, the method
            // returns early. This means watching again while the window is open does not extend
            // the deadline.
            bool Purchased = PlayerPrefs.HasKey(GameData.Instance.PlayerData.SpecialUniqueID + "-Purchased-" + this.AdEpisodeKey) || this.DefaultPurchased;

            if (Purchased)
            {
                return;
            }

            PlayerPrefs.SetInt((this.GiveEpisode.levelName + "removeFromChunk"), 0);
            // The value 1 here is what the HasKey checks in Start and OnVideoCompleted detect.
            // SetEpisodeInAccessable deletes it when the deadline passes.
            PlayerPrefs.SetInt(GameData.Instance.PlayerData.SpecialUniqueID + "-Purchased-" + this.AdEpisodeKey, 1);

            // Flushes the PlayerPrefs writes to disk now, rather than waiting for Unity to do it
            // on quit.
            PlayerPrefs.Save();
            
            Text ReRoll = ReRollText;
            ReRoll.gameObject.SetActive(true);

            // Starts the free-play window. The countdown shown above then counts toward the new
            // deadline.
            DoReroll(success);
        }
    }    
}
