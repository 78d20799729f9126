using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Globalization;
using System.IO;
using System.Net.Sockets;

/// <summary>
/// Saved character choice; a new entry starts at level 1.
/// </summary>
[Serializable]
public class CharacterSave
{
	public string DescID = string.Empty;
    public int Level = 1;
}

/// <summary>
/// Persistent singleton holding save data, options, the login date and mission progress.
/// </summary>
public class GameData : SingletonMonoBehaviour<GameData> 
{
    /// <summary>
    /// Devices reporting less memory than this (in megabytes) are treated as low-memory.
    /// </summary>
    public const int MIN_SYS_MEMORY = 768;

    /// <summary>
    /// The daytime server (host and port) that the login date is read from.
    /// </summary>
    public static string TimeServer = "time.nist.gov";
    public static int TimeServerPort = 13;

    public event Action OnCheckStats;

	public SurvivalDesc SurvivalDesc;
	public ActorDesc CharacterDesc;
	public EnvironmentDesc ChapterDesc;
    public string levelFinishUnlockTag;
    public string levelAfterRewards;

    public Dictionary<EEquipmentSlot, string> PersistedEquipment = new Dictionary<EEquipmentSlot, string>();

	public PlayerSaveData PlayerData = new PlayerSaveData();
	public GameOptions Options = new GameOptions();

    [NonSerialized]
	public bool Loaded = false;
	
	[NonSerialized]
	public EpisodeDesc CurrentEpisode;
    [NonSerialized]
    public OneSignalLorleTec OneSignalLorleTec;
    [NonSerialized]
    public FacebookLorleTec FacebookLorleTec;
    [NonSerialized]
    public RewardDesc RewardDesc;


    public bool HasLoginDate
    {
        get
        {
            // Login date state: 0 not requested, 1 being fetched, 2 found.
            return CurrentLoginDateState == 2;
        }
    }
    public bool IsFindingLoginDate
    {
        get
        {
            return CurrentLoginDateState == 1;
        }
    }
    [NonSerialized]
    public DateTime CurrentLoginDate;
    [NonSerialized]
    public int CurrentLoginDateState = 0;
    [NonSerialized]
    public List<RewardData> Rewards = new List<RewardData>();
    [NonSerialized]
    public string StoreParams = string.Empty;

    public void CheckStats()
    {
        if (OnCheckStats != null)
        {
            OnCheckStats.Invoke();
        }
    }
    public bool IsLowMemoryDevice()
    {
        // A graphics level of 0 also counts as low memory, whatever the device has.
        if (SystemInfo.systemMemorySize < MIN_SYS_MEMORY || Options.GraphicsLevel == 0)
        {
            return true;
        }

        return false;
    }

    // Convenience accessor for game stats
    public int CashPickedUp
    {
        get { return Game.Instance().CashPickedUp; }
        set { Game.Instance().CashPickedUp = value; }
    }

    public int ZombieKills
    {
        get { return Game.Instance().ZombieKills; }
        set { Game.Instance().ZombieKills = value; }
    }

    // Convenience accessors for player save data

    public int PlayerLevel
    {
        get { return PlayerData.PlayerLevel; }
        set { PlayerData.PlayerLevel = value; }
    }

    public int LastLevelLoaded
    {
        get { return PlayerData.LastLevelLoaded; }
        set { PlayerData.LastLevelLoaded = value; }
    }

    public int LongestDistance
    {
        get { return PlayerData.LongestDistance; }
        set { PlayerData.LongestDistance = value; }
    }

    /// <summary>
    /// Gets or sets the gems.  This is a hard currency (i.e. bought using real life money)
    /// </summary>
    /// <value>The gems.</value>
    public int HardCurrency
    {
        get { return PlayerData.HardCurrency; }
        // Unlike SoftCurrency, setting this sends no change event.
        set
        {
            PlayerData.HardCurrency = value;
        }
    }

    /// <summary>
    /// Gets or sets the coins.  This is a soft currency (i.e. earned while playing the game)
    /// </summary>
    /// <value>The coins.</value>
    public int SoftCurrency
    {
        get { return PlayerData.SoftCurrency; }
        set
        {
            PlayerData.SoftCurrency = value;
            // Sends the stored value, so listeners get the amount after the change.
            SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.SoftCurrencyChange, PlayerData.SoftCurrency);
        }
    }

    public int RerollCost 
    {
        get { return SurvivalDesc.RerollCost; }
    }

    public int WatchAdValue
    {
        get { return SurvivalDesc.WatchAdValue; }
    }

	public int GetNextLevelExperience()
	{
		// PlayerLevel indexes the table directly; past the end there is no next level, and
		// int.MaxValue keeps progress bars from filling.
		if(PlayerLevel < SurvivalDesc.ExperiencePerLevel.Length)
		{
			return SurvivalDesc.ExperiencePerLevel[PlayerLevel];
		}
		
		return int.MaxValue;
	}

	public int GetPrevLevelExperience()
	{
		// Clamped so level 0 or 1 both read entry 0; past the table it returns 0.
		int level = Mathf.Max(0, PlayerLevel - 1);
		if(level < SurvivalDesc.ExperiencePerLevel.Length)
		{
			return SurvivalDesc.ExperiencePerLevel[level];
		}
		
		return 0;
	}

    public int MaxLevel
    {
        get
        {
            return SurvivalDesc.ExperiencePerLevel.Length;
        }
    }

	public DateTime NextReroll
	{
		get
		{
			// Uses local device time; for example 2 hours and 30 minutes set gives now plus 2:30.
			return DateTime.Now.Add(new TimeSpan(SurvivalDesc.RerollHours, SurvivalDesc.RerollMinutes, 0));
		}
	}

	public DateTime NextRerollFreeEpisode
	{
		get
		{
			return DateTime.Now.Add(new TimeSpan(SurvivalDesc.RerollHoursAd, SurvivalDesc.RerollMinutesAd, 0));
		}
	}

	public bool FirstPlayExperience
	{
		get
		{
			return PlayerData.FirstPlayExperience;
		}
		set
		{
			PlayerData.FirstPlayExperience = value;
		} 
	}

    // note that this call may take a second or two to complete...
    public bool GetDateTime(out DateTime result)
    {
        // Blocks the calling thread while it connects and reads the reply; a failed connection
        // throws instead of reaching the fallback.
        TcpClient client = new TcpClient(TimeServer, TimeServerPort);
        NetworkStream stream = client.GetStream();
        if (stream != null)
        {
            using (StreamReader reader = new StreamReader(stream))
            {
                string utcDateTimeString = reader.ReadToEnd();
                // The time text is taken from characters 7 to 23 of the reply, in the form
                // yy-MM-dd HH:mm:ss, and read as UTC.
                string utcDateTime = utcDateTimeString.Substring(7, 17);
                result = DateTime.ParseExact(utcDateTime, "yy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal);

                return true;
            }
        }

        // Fallback check of device time
        result = DateTime.Now;

        return false;
    }

    // note that this call may take a second or two to complete...
    public bool GetDate(out DateTime result)
    {
        bool retVal = GetDateTime(out result);
        // Drops the time of day; the success flag from the fetch is passed on unchanged.
        result = result.Date;

        return retVal;
    }

    protected override void Awake()
	{
        // Options are loaded before save data, then the notification and Facebook parts are added,
        // and only then is the login date requested.
        base.Awake();

        // Initialize game options
        Options.LoadOptions();
        
        // Load our runtime save data
		Load();

        // Initialize the notification code
        OneSignalLorleTec = gameObject.AddComponent<OneSignalLorleTec>();

        // Initialize the Facebook code
        FacebookLorleTec = gameObject.AddComponent<FacebookLorleTec>();

        RequestLoginDate();
    }

    public void OnApplicationPause(bool willPaused)
    {
        // Only on resume; pausing does not start a request.
        if (!willPaused)
        {
            // if entering foreground, check for new login date (if needed)
            RequestLoginDate();
        }
    }

    public void Reset()
	{
	}
	
	public void ResetSavedData()
    {
        // The file is deleted and prefs cleared before Load, so Load builds fresh save data.
        DeleteSave();
        PlayerPrefs.DeleteAll();
        Load();
        PlayerPrefs.Save();
    }

	/// <summary>
	/// Loads the save data if it exists, else creating new save data.
	/// </summary>
	public void Load()
	{
        bool shouldResave = false;
		// A save flagged SaveReset is thrown away along with all prefs and replaced by new data,
		// which is then saved.
		PlayerData = SaveData.LoadFromFile<PlayerSaveData>();
        if(PlayerData.SaveReset)
        {
            Debug.Log("SaveData Reset");
            PlayerPrefs.DeleteAll();
            PlayerData = new PlayerSaveData();
            PlayerPrefs.Save();
            shouldResave = true;
        }

		// Load our character from the save file
		if(PlayerData.SelectedCharacter != string.Empty)
		{
			CharacterDesc = DescLoader.LoadDesc<ActorDesc>(PlayerData.SelectedCharacter);
		}
		else
		{
			CharacterDesc = SurvivalDesc.StartingInventory.DefaultCharacter.ActorDesc;
		}
		
		if(shouldResave)
		{
			Save();
		}
		
		// Set last, so WaitForGameData only releases once the character is chosen.
		Loaded = true;
	}

    /// <summary>
    /// Save the save game data to disk.  This gets called a few times per frame
    /// so we set it up to only save once every Invoke
    /// </summary>
    public void Save()
    {
        // Many calls in the same two seconds are merged into one write.
        if (!IsInvoking("SaveInternal"))
            Invoke("SaveInternal", 2);
    }

    public void SaveInternal()
    {
        // Cancels any pending write so a direct call here does not write twice.
        if (IsInvoking("SaveInternal"))
            CancelInvoke("SaveInternal");

        SaveData.SaveToFile(PlayerData);
    }

	/// <summary>
	/// Resets save data.
	/// </summary>
	public void ResetSave()
	{
		PlayerData = new PlayerSaveData();
		Save ();

        Debug.Log("Reset Save Data");
	}

    /// <summary>
    /// Deletes all save data from disk
    /// </summary>
    public void DeleteSave()
    {
        SaveData.DeleteSave();
    }
	
	/// <summary>
	/// Gets the name of the singleton prefab file.
	/// </summary>
	/// <returns>The singleton prefab name.</returns>
	public static string GetSingletonPrefab() 
	{
		return "Framework/GameData";
	}
	
	//this specifies that the gameDataManager is going to be previstant - someone is handling the destruction of this object
	protected override bool IsPersistent() 
	{
		return true;
	}

	/// <summary>
	/// Gets the specified script save value.
	/// </summary>
	/// <returns><c>true</c>, if if the script description existed and we retrieved the data, <c>false</c> otherwise.</returns>
	/// <param name="key">The key the description and the save data is indexed by.</param>
	/// <param name="value">The save data value returned from the algorithm.</param>
	public bool GetScriptSaveValue(string key, out float value)
	{
		return PlayerData.GetScriptSaveValue(key, out value);
	}

	/// <summary>
	/// Sets the specified script save value.
	/// </summary>
	/// <param name="key">The desc key value.</param>
	/// <param name="value">The save data value.</param>
	public void SetScriptSaveValue(string key, float value)
	{
		PlayerData.SetScriptSaveValue(key, value);
	}

    public MissionDesc FindCurrentMission()
    {
        return FindMission(PlayerData.CurrentMission);
    }

    /// <summary>
    /// Returns the first mission with this id across sets, in order; null if none match.
    /// </summary>
    public MissionDesc FindMission(string id)
    {
        foreach (MissionSetDesc set in SurvivalDesc.MissionSets)
        {
            foreach (MissionDesc mission in set.Missions)
            {
                if (id == mission.DescID)
                {
                    return mission;
                }
            }
        }

        return null;
    }

    public void CompleteMission(MissionDesc mission)
    {
        // Completing the same mission twice is ignored.
        if(mission != null && !PlayerData.MissionsCompleted.ContainsKey(mission.DescID))
        {
            PlayerData.MissionsCompleted.Add(mission.DescID, true);
        }
    }

    /// <summary>
    /// Picks the first incomplete mission in set order and clears mission progress to three fresh
    /// quest slots; with all done it clears the current mission.
    /// </summary>
    public MissionDesc FindNextMission()
    {
        foreach (MissionSetDesc set in SurvivalDesc.MissionSets)
        {
            foreach (MissionDesc mission in set.Missions)
            {
                bool completed = false;
                if(!PlayerData.MissionsCompleted.TryGetValue(mission.DescID, out completed))
                {
                    completed = false;
                }

                if(!completed)
                {
                    PlayerData.CurrentMission = mission.DescID;
                    PlayerData.MissionSave.Clear();
                    PlayerData.MissionSave.Add(new MissionSave());
                    PlayerData.MissionSave.Add(new MissionSave());
                    PlayerData.MissionSave.Add(new MissionSave());
                    return mission;
                }
            }
        }

        PlayerData.CurrentMission = string.Empty;
        PlayerData.MissionSave.Clear();
        PlayerData.MissionSave.Add(new MissionSave());
        PlayerData.MissionSave.Add(new MissionSave());
        PlayerData.MissionSave.Add(new MissionSave());

        return null;
    }

    /// <summary>
    /// today is compared with LastLogin, including time of day, so pass a date with the time
    /// removed.
    /// </summary>
    public void CheckLoginReward(DateTime today)
    {
        if (PlayerData.LastLogin != today)
        {
            TimeSpan delta = today - PlayerData.LastLogin;
            if (delta.Days >= 1)
            {
                PlayerData.LastLogin = today;
                // A gap of exactly one day extends the streak; two or more start it again at 1.
                if (delta.Days < 2)
                {
                    PlayerData.LoginDays++;
                }
                else
                {
                    PlayerData.LoginDays = 1;
                }

                int todayIndex = PlayerData.LoginDays - 1;
                // Rewards cycle through the table; with 7 entries, login day 9 gets entry 1 and
                // shows entry 2 as next. An empty table throws a divide by zero.
                int rewardIndex = todayIndex % SurvivalDesc.DailyRewards.Length;
                int nextRewardIndex = (todayIndex + 1) % SurvivalDesc.DailyRewards.Length;
                int reward = SurvivalDesc.DailyRewards[rewardIndex];
                int nextReward = SurvivalDesc.DailyRewards[nextRewardIndex];

                // this is the main aspect that grants the player the reward
                Game.Instance().SendResourceEarnedEvent(reward, "coin", "reward", "daily");

                // update the velocity bar to show the coin gain
                UIPlayerBar.StaticGainCash(reward);

                Save();

                // store a RewardData for this, for the UI
                RewardData rd = new RewardData();
                rd.DailyCash = reward;
                rd.DailyNextCash = nextReward;
                SingletonMonoBehaviour<GameData>.Instance.Rewards.Add(rd);
            }
        }
    }

    // we need to request the login date from the internet if we don't already have it.
    // we could move this to the PB to check first, which might be better...
    public void RequestLoginDate()
    {
        // Only one fetch runs at a time; a finished fetch can be started again, and it resets the
        // state to 1.
        if (!IsFindingLoginDate)
            StartCoroutine(GetLoginDate());
    }

    // get it in a coroutine so we don't stall on the main loop, and retry a few times
    // as needed on a fixed timeout
    public IEnumerator GetLoginDate()
    {
        int tries = 3;
        DateTime today = DateTime.Today;
        CurrentLoginDateState = 1;

        yield return new WaitForSeconds(1.0f);

        bool bFoundInternet = false;
        // At most three tries, each followed by a one-second wait if the date is still missing;
        // after that the state stays 1.
        while (!HasLoginDate && (tries > 0))
        {
            tries--;
            yield return NetworkHelp.CheckInternetConnection(
                (found) =>
                {
                    bFoundInternet = found;
                }
            );
            if (bFoundInternet)
            {
                TcpClient client = new TcpClient();
                // The callback runs off the main thread and sets CurrentLoginDate and the state
                // from there.
                IAsyncResult connectCallback = client.BeginConnect(TimeServer, TimeServerPort, (ar) =>
                {
                    if (client.Connected)
                    {
                        NetworkStream stream = client.GetStream();
                        if (stream != null)
                        {
                            using (StreamReader reader = new StreamReader(stream))
                            {
                                string utcDateTimeString = reader.ReadToEnd();
                                string utcDateTime = utcDateTimeString.Substring(7, 17);
                                CurrentLoginDate = DateTime.ParseExact(utcDateTime, "yy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal);
                                CurrentLoginDateState = 2;
                                Debug.Log("Get Login Date: " + CurrentLoginDate.ToLongDateString());
                            }
                        }
                        client.EndConnect(ar);
                    }
                }, null);

                yield return connectCallback;
            }

            if (!HasLoginDate)
            {
                yield return new WaitForSeconds(1.0f);
            }
        }

        if (HasLoginDate)
        {
            CheckLoginReward(CurrentLoginDate.Date);
        }
    }


    public bool CheckForceAdPolicy()
    {
        // Ads are forced only after the free plays are used and enough plays have passed since the
        // last ad.
        if(PlayerData.Plays >= SurvivalDesc.ForcedAdFreePlays && PlayerData.PlaysSinceAd >= SurvivalDesc.ForcedAdPlayRate)
        {
            return true;
        }

        return false;
    }

    public bool CheckGrabBagAutoWin()
    {
        if (PlayerData.GrabBagsSinceWin >= Options.MaxGrabBagLosses)
        {
            // Once the auto-win is given, the loss limit is set to 10.
            Options.MaxGrabBagLosses = 10; // reset this on display card
            return true;
        }

        return false;
    }
}
