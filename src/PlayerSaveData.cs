/*
 * Holds one player's persistent progress, currency, inventory, timers and stats, and converts it
 * to and from a keyed SerializationInfo through the SaveData overrides OnReadSave and OnWriteSave,
 * which must use the same keys. A per-player ID is built from two parts: one is kept in
 * PlayerPrefs and the other is written into the save. The ID is also stored as a signature and
 * appended to script-value keys. Reading stops early for saves below version 14, flagging
 * SaveReset, and compares a hash of SoftCurrency with the stored one. Survival counters skip the
 * serialized save and round-trip through PlayerPrefs in OnLoadFinished and OnSaveFinished.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

/// <summary>
/// Each field added here needs a matching Serialize call in OnWriteSave and Unserialize call in
/// OnReadSave, or it will not round-trip through these two methods.
/// </summary>
[Serializable]
public class PlayerSaveData : SaveData
{
	/// <summary>
	/// Equals the Version value OnWriteSave writes, which is the literal 20, so the two must change
	/// together.
	/// </summary>
	public const int kVersionNumber = 20;

	/// <summary>
	/// Matches the literal 14 in OnReadSave: saves whose stored Version is lower are not read and
	/// set SaveReset instead.
	/// </summary>
	public const int kResetVersionNumber = 14;

	/// <summary>
	/// Equals the literal 0 OnReadSave passes as the fallback when reading Version, and 0 is below
	/// 14, so it counts as a reset.
	/// </summary>
	public const int DefaultVersion = 0;

	public int Version;

	/// <summary>
	/// Concatenation of SecretSauce1 and SecretSauce2, rebuilt by GetSecretSauce in both
	/// constructors and again while reading. It is also appended to the keys used by
	/// GetScriptSaveValue and SetScriptSaveValue.
	/// </summary>
	public string SpecialUniqueID = string.Empty;

	public bool RestoredPurchases;

	public bool FirstPlayExperience = true;

	public int LastLevelLoaded = -1;

	public int PlayerExperience;

	public int HardCurrency = -1;

	public int SoftCurrency = -1;

	public string SelectedCharacter = string.Empty;

	public int PlayerLevel = 1;

	public List<ItemSaveData> InventoryItems = new List<ItemSaveData>();

	public Dictionary<EEquipmentSlot, string> EquippedItem = new Dictionary<EEquipmentSlot, string>();

	/// <summary>
	/// Keys are the caller's key with the SpecialUniqueID of the GameData singleton's PlayerData
	/// appended; see GetScriptSaveValue.
	/// </summary>
	public Dictionary<string, float> m_scriptSaveData = new Dictionary<string, float>();

	/// <summary>
	/// Timestamps are written with ToBinary and read back with FromBinary. The fallback passed when
	/// reading is 0L, which FromBinary turns into DateTime.MinValue rather than this initializer
	/// value.
	/// </summary>
	public DateTime RolledBoostTimeStamp = new DateTime(1990, 1, 1);

	public List<ItemSaveData> RolledBoosts = new List<ItemSaveData>();

	public DateTime WatchAdsEpisodeTimeStamp_S02_E01 = new DateTime(1990, 1, 1);

	public DateTime WatchAdsEpisodeTimeStamp_S02_E02 = new DateTime(1990, 1, 1);

	public DateTime WatchAdsEpisodeTimeStamp_S02_E03 = new DateTime(1990, 1, 1);

	public DateTime WatchAdsEpisodeTimeStamp_S02_E04 = new DateTime(1990, 1, 1);

	public DateTime WatchAdsEpisodeTimeStamp_S02_E05 = new DateTime(1990, 1, 1);

	public DateTime WatchAdsEpisodeTimeStamp_S01_E02 = new DateTime(1990, 1, 1);

	public DateTime WatchAdsEpisodeTimeStamp_S01_E03 = new DateTime(1990, 1, 1);

	public int LoginDays;

	public DateTime LastLogin = new DateTime(1990, 1, 1);

	public DateTime LastNag = new DateTime(1990, 1, 1);

	public int NumToContinues;

	public int NumPlaysSinceContinue;

	/// <summary>
	/// Starts at 4 for a new player; TouchGrabBag later rerolls it to a value from 6 to 10.
	/// </summary>
	public int NumPlaysSinceGrabBag = 4;

	public DateTime LastContinue = new DateTime(1990, 1, 1);

	public string CurrentMission = string.Empty;

	public List<MissionSave> MissionSave = new List<MissionSave>();

	public Dictionary<string, bool> MissionsCompleted = new Dictionary<string, bool>();

	public List<CharacterSave> CharacterSave = new List<CharacterSave>();

	/// <summary>
	/// Survival_ZombieKillCount and Survival_DistanceTraveled are not written by OnWriteSave; they
	/// are loaded from and saved to PlayerPrefs in OnLoadFinished and OnSaveFinished.
	/// </summary>
	public int Survival_ZombieKillCount;

	public float Survival_DistanceTraveled;

	/// <summary>
	/// Fields tagged with GameStat carry a label string, but they are still serialized only through
	/// the explicit keys in OnWriteSave.
	/// </summary>
	[GameStat("Plays")]
	public int Plays;

	[GameStat("Kills")]
	public int Kills;

	[GameStat("Headshots")]
	public int Headshots;

	[GameStat("Rescues")]
	public int Rescues;

	[GameStat("Primary Kills")]
	public int PrimaryKills;

	[GameStat("Special Kills")]
	public int SpecialKills;

	[GameStat("Melee Kills")]
	public int MeleeKills;

	[GameStat("NPC Kills")]
	public int NPCKills;

	[GameStat("Total Distance")]
	public float TotalDistance;

	[GameStat("Longest Distance")]
	public int LongestDistance;

	public DateTime LastAdPlay = new DateTime(1990, 1, 1);

	public int PlaysSinceAd;

	public int GrabBagsSinceWin;

	public DateTime LastGrabBag = new DateTime(1990, 1, 1);

	public int GrabBagCount;

	public DateTime GrabBagSessionStart = new DateTime(1990, 1, 1);

	public Dictionary<string, int> CharacterPlays = new Dictionary<string, int>();

	public Dictionary<string, int> WeaponKills = new Dictionary<string, int>();

	/// <summary>
	/// Runtime-only flags set during reading or loading; they are marked NonSerialized and are not
	/// written by OnWriteSave.
	/// </summary>
	[NonSerialized]
	public bool SaveReset;

	[NonSerialized]
	public bool HashCheckFailed;

	[NonSerialized]
	public bool Loaded;

	/// <summary>
	/// GetSecretSauce reads this from PlayerPrefs, or creates it from a new GUID, and writes it
	/// back there, so it stays the same across saves that share that PlayerPrefs storage.
	/// </summary>
	public string SecretSauce1 = string.Empty;

	/// <summary>
	/// Not kept in PlayerPrefs: it is created from a new GUID when empty and persists only through
	/// the "SecretSauce" key of the save.
	/// </summary>
	public string SecretSauce2 = string.Empty;

	/// <summary>
	/// Builds the ID right away, so a fresh player has one before any save exists.
	/// </summary>
	public PlayerSaveData()
	{
		SpecialUniqueID = GetSecretSauce();
	}

	/// <summary>
	/// In C#, field initializers run before base(info, ctxt), so the defaults are in place during
	/// the base constructor; SpecialUniqueID is then rebuilt from whatever SecretSauce1 and
	/// SecretSauce2 hold afterwards.
	/// </summary>
	public PlayerSaveData(SerializationInfo info, StreamingContext ctxt)
		: base(info, ctxt)
	{
		SpecialUniqueID = GetSecretSauce();
	}

	public event OnSurvival_ZombieKillCountChangedDelegate OnSurvival_ZombieKillCountChanged;

	public event OnSurvival_DistanceChangedDelegate OnSurvivalDistanceReported;

	/// <summary>
	/// Each part is generated only while it is empty, so repeated calls return the same string.
	/// SecretSauce1 comes from PlayerPrefs.GetString with a GUID-derived fallback and is written
	/// straight back, so the first call stores it and later calls reuse it.
	/// </summary>
	public string GetSecretSauce()
	{
		if (SecretSauce1 == string.Empty)
		{
			SecretSauce1 = PlayerPrefs.GetString(Cipher.Caesar("SecretSauce", 4), Cipher.Caesar(Guid.NewGuid().ToString(), 2));
			PlayerPrefs.SetString(Cipher.Caesar("SecretSauce", 4), SecretSauce1);
			PlayerPrefs.Save();
		}
		if (SecretSauce2 == string.Empty)
		{
			SecretSauce2 = Cipher.Caesar(Guid.NewGuid().ToString(), -2);
		}
		return SecretSauce1 + SecretSauce2;
	}

	public override void InitSave()
	{
	}

	/// <summary>
	/// Reads fields in the same order and with the same keys that OnWriteSave writes them.
	/// </summary>
	protected override void OnReadSave(SerializationInfo info, StreamingContext ctxt)
	{
		Version = Unserialize(info, "Version", 0);
		// A save below version 14 returns before anything else is read and keeps the initializer
		// values. For example, a save stored as version 13 loads as a fresh player with SaveReset
		// true, while versions 14 through 20 are read in full.
		if (Version < 14)
		{
			SaveReset = true;
			return;
		}
		SaveReset = false;
		// Ensures SecretSauce1 is loaded and SecretSauce2 holds a value, which becomes the
		// fallback if the save has no SecretSauce key.
		GetSecretSauce();
		SecretSauce2 = Unserialize(info, "SecretSauce", SecretSauce2);
		// Rebuilds the ID from the PlayerPrefs part and the loaded save part; if the loaded part
		// is an empty string, this call generates a new one.
		SpecialUniqueID = GetSecretSauce();
		string value = Unserialize(info, "Signature", SpecialUniqueID);
		// A mismatch only logs, and loading continues.
		if (SpecialUniqueID != value)
		{
			Debug.Log("Bad signature");
		}
		HardCurrency = Unserialize(info, "HardCurrency", HardCurrency);
		SoftCurrency = Unserialize(info, "SoftCurrency", SoftCurrency);
		SelectedCharacter = Unserialize(info, "SelectedCharacter", SelectedCharacter);
		PlayerLevel = Unserialize(info, "PlayerLevel", PlayerLevel);
		PlayerExperience = Unserialize(info, "PlayerExperience", PlayerExperience);
		InventoryItems = UnserializeList<ItemSaveData>("InventoryItems", info);
		EquippedItem = UnserializeDict<EEquipmentSlot, string>("EquippedItem", info);
		m_scriptSaveData = UnserializeDict<string, float>("m_scriptSaveData", info);
		RolledBoostTimeStamp = DateTime.FromBinary(Unserialize(info, "RolledBoostTimeStamp", 0L));
		RolledBoosts = UnserializeList<ItemSaveData>("RolledBoosts", info);
		WatchAdsEpisodeTimeStamp_S02_E01 = DateTime.FromBinary(Unserialize(info, "WatchAdsEpisodeTimeStamp_S02_E01", 0L));
		WatchAdsEpisodeTimeStamp_S02_E02 = DateTime.FromBinary(Unserialize(info, "WatchAdsEpisodeTimeStamp_S02_E02", 0L));
		WatchAdsEpisodeTimeStamp_S02_E03 = DateTime.FromBinary(Unserialize(info, "WatchAdsEpisodeTimeStamp_S02_E03", 0L));
		WatchAdsEpisodeTimeStamp_S02_E04 = DateTime.FromBinary(Unserialize(info, "WatchAdsEpisodeTimeStamp_S02_E04", 0L));
		WatchAdsEpisodeTimeStamp_S02_E05 = DateTime.FromBinary(Unserialize(info, "WatchAdsEpisodeTimeStamp_S02_E05", 0L));
		WatchAdsEpisodeTimeStamp_S01_E02 = DateTime.FromBinary(Unserialize(info, "WatchAdsEpisodeTimeStamp_S01_E02", 0L));
		WatchAdsEpisodeTimeStamp_S01_E03 = DateTime.FromBinary(Unserialize(info, "WatchAdsEpisodeTimeStamp_S01_E03", 0L));
		LoginDays = Unserialize(info, "LoginDays", LoginDays);
		LastLogin = DateTime.FromBinary(Unserialize(info, "LastLogin", 0L));
		LastNag = DateTime.FromBinary(Unserialize(info, "LastNag", 0L));
		NumToContinues = Unserialize(info, "NumToContinues", NumToContinues);
		NumPlaysSinceContinue = Unserialize(info, "NumPlaysSinceContinue", NumPlaysSinceContinue);
		LastContinue = DateTime.FromBinary(Unserialize(info, "LastContinue", 0L));
		CurrentMission = Unserialize(info, "CurrentMission", CurrentMission);
		MissionsCompleted = UnserializeDict<string, bool>("MissionsCompleted", info);
		MissionSave = UnserializeList<MissionSave>("MissionSave", info);
		CharacterSave = UnserializeList<CharacterSave>("CharacterSave", info);
		RestoredPurchases = Unserialize(info, "RestoredPurchases", RestoredPurchases);
		LastLevelLoaded = Unserialize(info, "LastLevelLoaded", LastLevelLoaded);
		FirstPlayExperience = Unserialize(info, "FirstPlayExperience", true);
		string b = string.Empty;
		// Must run after SoftCurrency is read above, because it recomputes the same expression
		// OnWriteSave stores. Changing either side alone makes existing saves fail the check, and
		// a save without the key passes because the fallback is this same value.
		string text = SoftCurrency.ToString().GetHashCode()
			.ToString();
		b = Unserialize(info, "StoredCheckHash", text);
		if (text != b && !SaveReset)
		{
			Debug.LogError("StoredCheckHash failed");
			HashCheckFailed = true;
			OnHashCheckFailed();
		}
		Plays = Unserialize(info, "Plays", Plays);
		Kills = Unserialize(info, "Kills", Kills);
		Headshots = Unserialize(info, "Headshots", Headshots);
		Rescues = Unserialize(info, "Rescues", Rescues);
		PrimaryKills = Unserialize(info, "PrimaryKills", PrimaryKills);
		SpecialKills = Unserialize(info, "SpecialKills", SpecialKills);
		MeleeKills = Unserialize(info, "MeleeKills", MeleeKills);
		NPCKills = Unserialize(info, "NPCKills", NPCKills);
		TotalDistance = Unserialize(info, "TotalDistance", TotalDistance);
		// Defaults to 0 rather than the current value, unlike the other stats.
		LongestDistance = Unserialize(info, "LongestDistance", 0);
		CharacterPlays = UnserializeDict<string, int>("CharacterPlays", info);
		WeaponKills = UnserializeDict<string, int>("WeaponKills", info);
		PlaysSinceAd = Unserialize(info, "PlaysSinceAd", PlaysSinceAd);
		LastAdPlay = DateTime.FromBinary(Unserialize(info, "LastAdPlay", 0L));
		GrabBagsSinceWin = Unserialize(info, "GrabBagsSinceWin", GrabBagsSinceWin);
		LastGrabBag = DateTime.FromBinary(Unserialize(info, "LastGrabBag", 0L));
		NumPlaysSinceGrabBag = Unserialize(info, "NumPlaysSinceGrabBag", NumPlaysSinceGrabBag);
		GrabBagCount = Unserialize(info, "GrabBagCount", GrabBagCount);
		GrabBagSessionStart = DateTime.FromBinary(Unserialize(info, "GrabBagSessionStart", 0L));
	}

	/// <summary>
	/// Writes keys in the order OnReadSave reads them; Version is written as 20 whatever the
	/// Version field holds.
	/// </summary>
	protected override void OnWriteSave(SerializationInfo info, StreamingContext ctxt)
	{
		Serialize(info, "Version", 20);
		// Only the save-side part of the ID is stored; SecretSauce1 stays in PlayerPrefs.
		Serialize(info, "SecretSauce", SecretSauce2);
		// Stored so OnReadSave can compare it with the ID it rebuilds on load.
		Serialize(info, "Signature", SpecialUniqueID);
		Serialize(info, "HardCurrency", HardCurrency);
		Serialize(info, "SoftCurrency", SoftCurrency);
		Serialize(info, "SelectedCharacter", SelectedCharacter);
		Serialize(info, "PlayerLevel", PlayerLevel);
		Serialize(info, "PlayerExperience", PlayerExperience);
		SerializeList("InventoryItems", InventoryItems, info);
		SerializeDict("EquippedItem", EquippedItem, info);
		SerializeDict("m_scriptSaveData", m_scriptSaveData, info);
		Serialize(info, "RolledBoostTimeStamp", RolledBoostTimeStamp.ToBinary());
		SerializeList("RolledBoosts", RolledBoosts, info);
		Serialize(info, "WatchAdsEpisodeTimeStamp_S02_E01", WatchAdsEpisodeTimeStamp_S02_E01.ToBinary());
		Serialize(info, "WatchAdsEpisodeTimeStamp_S02_E02", WatchAdsEpisodeTimeStamp_S02_E02.ToBinary());
		Serialize(info, "WatchAdsEpisodeTimeStamp_S02_E03", WatchAdsEpisodeTimeStamp_S02_E03.ToBinary());
		Serialize(info, "WatchAdsEpisodeTimeStamp_S02_E04", WatchAdsEpisodeTimeStamp_S02_E04.ToBinary());
		Serialize(info, "WatchAdsEpisodeTimeStamp_S02_E05", WatchAdsEpisodeTimeStamp_S02_E05.ToBinary());
		Serialize(info, "WatchAdsEpisodeTimeStamp_S01_E02", WatchAdsEpisodeTimeStamp_S01_E02.ToBinary());
		Serialize(info, "WatchAdsEpisodeTimeStamp_S01_E03", WatchAdsEpisodeTimeStamp_S01_E03.ToBinary());
		Serialize(info, "LoginDays", LoginDays);
		Serialize(info, "LastLogin", LastLogin.ToBinary());
		Serialize(info, "LastNag", LastNag.ToBinary());
		Serialize(info, "NumToContinues", NumToContinues);
		Serialize(info, "NumPlaysSinceContinue", NumPlaysSinceContinue);
		Serialize(info, "LastContinue", LastContinue.ToBinary());
		Serialize(info, "CurrentMission", CurrentMission);
		SerializeDict("MissionsCompleted", MissionsCompleted, info);
		SerializeList("MissionSave", MissionSave, info);
		SerializeList("CharacterSave", CharacterSave, info);
		Serialize(info, "RestoredPurchases", RestoredPurchases);
		Serialize(info, "LastLevelLoaded", LastLevelLoaded);
		Serialize(info, "FirstPlayExperience", FirstPlayExperience);
		// Hash of SoftCurrency's decimal text; OnReadSave recomputes it after reading SoftCurrency
		// and compares the two.
		Serialize(info, "StoredCheckHash", SoftCurrency.ToString().GetHashCode().ToString());
		Serialize(info, "Plays", Plays);
		Serialize(info, "Kills", Kills);
		Serialize(info, "Headshots", Headshots);
		Serialize(info, "Rescues", Rescues);
		Serialize(info, "PrimaryKills", PrimaryKills);
		Serialize(info, "SpecialKills", SpecialKills);
		Serialize(info, "MeleeKills", MeleeKills);
		Serialize(info, "NPCKills", NPCKills);
		Serialize(info, "TotalDistance", TotalDistance);
		Serialize(info, "LongestDistance", LongestDistance);
		SerializeDict("CharacterPlays", CharacterPlays, info);
		SerializeDict("WeaponKills", WeaponKills, info);
		Serialize(info, "PlaysSinceAd", PlaysSinceAd);
		Serialize(info, "LastAdPlay", LastAdPlay.ToBinary());
		Serialize(info, "GrabBagsSinceWin", GrabBagsSinceWin);
		Serialize(info, "LastGrabBag", LastGrabBag.ToBinary());
		Serialize(info, "NumPlaysSinceGrabBag", NumPlaysSinceGrabBag);
		Serialize(info, "GrabBagCount", GrabBagCount);
		Serialize(info, "GrabBagSessionStart", GrabBagSessionStart.ToBinary());
	}

	/// <summary>
	/// Pads MissionSave to at least three entries: a save with one entry gets two new MissionSave
	/// objects, and lists of three or more are left as they are.
	/// </summary>
	public override void OnReadFinished(SerializationInfo info)
	{
		while (MissionSave.Count < 3)
		{
			MissionSave.Add(new MissionSave());
		}
	}

	/// <summary>
	/// The survival counters default to 0 when PlayerPrefs has no value, and Loaded is set only
	/// after they are in place.
	/// </summary>
	public override void OnLoadFinished()
	{
		Survival_ZombieKillCount = PlayerPrefs.GetInt("Survival_ZombieKillCount", 0);
		Survival_DistanceTraveled = PlayerPrefs.GetFloat("Survival_DistanceTraveled", 0f);
		Loaded = true;
	}

	/// <summary>
	/// Writes the survival counters to PlayerPrefs and flushes them with PlayerPrefs.Save.
	/// </summary>
	public override void OnSaveFinished()
	{
		PlayerPrefs.SetInt("Survival_ZombieKillCount", Survival_ZombieKillCount);
		PlayerPrefs.SetFloat("Survival_DistanceTraveled", Survival_DistanceTraveled);
		PlayerPrefs.Save();
	}

	protected void OnHashCheckFailed()
	{
	}

	/// <summary>
	/// Appends the SpecialUniqueID of GameData's PlayerData to the key, so lookups find only values
	/// stored under that same ID. When the key is absent, TryGetValue returns false and sets value
	/// to 0.
	/// </summary>
	public bool GetScriptSaveValue(string key, out float value)
	{
		return m_scriptSaveData.TryGetValue(key + SingletonMonoBehaviour<GameData>.Instance.PlayerData.SpecialUniqueID, out value);
	}

	/// <summary>
	/// Uses the same suffixed key as GetScriptSaveValue and overwrites any existing value.
	/// </summary>
	public void SetScriptSaveValue(string key, float value)
	{
		m_scriptSaveData[key + SingletonMonoBehaviour<GameData>.Instance.PlayerData.SpecialUniqueID] = value;
	}

	/// <summary>
	/// Zero or negative counts are ignored, with no event and no save. For example, a stored 5 plus
	/// 3 raises the event with 8 and then asks GameData to save.
	/// </summary>
	public void AddSurvivalZombieKills(int kills)
	{
		if (kills > 0)
		{
			Survival_ZombieKillCount += kills;
			if (this.OnSurvival_ZombieKillCountChanged != null)
			{
				this.OnSurvival_ZombieKillCountChanged(Survival_ZombieKillCount);
			}
			SingletonMonoBehaviour<GameData>.Instance.Save();
		}
	}

	public void SetSurvivalBestDistance(float distance, float bestDistance)
	{
		// Keeps only the best distance, and only when it beats the stored one: a stored 100 with
		// best 120 stores 120 and saves, while a best of 90 changes nothing.
		if (bestDistance > Survival_DistanceTraveled)
		{
			Survival_DistanceTraveled = bestDistance;
			SingletonMonoBehaviour<GameData>.Instance.Save();
		}
		// Fires on every call with the run's distance, even when nothing was stored.
		if (this.OnSurvivalDistanceReported != null)
		{
			this.OnSurvivalDistanceReported(distance);
		}
	}

	/// <summary>
	/// Resets the plays-since-ad counter and stamps the local time.
	/// </summary>
	public void TouchAdPlay()
	{
		PlaysSinceAd = 0;
		LastAdPlay = DateTime.Now;
	}

	/// <summary>
	/// A win resets the streak to 0, and each non-win adds one.
	/// </summary>
	public void UseGrabBag(bool win)
	{
		if (win)
		{
			GrabBagsSinceWin = 0;
			return;
		}
		GrabBagsSinceWin++;
	}

	public void TouchGrabBag()
	{
		GrabBagCount++;
		// Random.Range with int arguments excludes the upper bound, so this yields 6 to 10; the
		// value is written to the PlayerData held by GameData.
		SingletonMonoBehaviour<GameData>.Instance.PlayerData.NumPlaysSinceGrabBag = UnityEngine.Random.Range(6, 11);
		LastGrabBag = DateTime.Now;
	}

	public delegate void OnSurvival_DistanceChangedDelegate(float distance);

	public delegate void OnSurvival_ZombieKillCountChangedDelegate(int zombieKillCount);
}
