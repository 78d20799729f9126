/*
 * Names the events the game raises, grouped roughly as pause and level flow, mode toggles,
 * purchases and upgrades, player shots, kills and damage, streak and multi-kill awards, status
 * effects, item use, struggle, ammo and HUD updates, missions, the Android back button, analytics,
 * accessory pickups, landmarks and continuing a run.
 */
using UnityEngine;

public enum GameEventType
{
	GamePaused,

	GameResumed,

	GameQuit,
  
  LevelLoadingBegin,

  LevelLoadingEnd,
  
  LevelStarted,

  LevelSucceeded,
  
  LevelFailed,
  
  GodModeChanged,
  
  StruggleModeChanged,
  
  UnlimitedAmmoChanged,

	BoughtWeapon,

	BoughtSkin,

	UpgradedWeapon,

	UpgradedSkin,

	ShowMessage,

	/// <summary>
	/// By declaration order, PlayerShot_Start and PlayerShot_End enclose DamageEvent.
	/// </summary>
	PlayerShot_Start,

	DamageEvent,

	PlayerShot_End,

	PlayerRanged_Damage,

	PlayerRanged_ZombieKill,

	PlayerRanged_CivilianKill,

	PlayerRanged_NPCKill,

	PlayerMelee_ZombieKill,

	PlayerMelee_Critical,

	PlayerMelee_Damage,

	PlayerAccessory_ZombieKill,

	PlayerSavedCivilian,

	PlayerShotWindow,

	PLayerTakeDamage,

	KillStreak,

	KillFrenzy,

	SharpShooter,

	BeatDown,

	DoubleKill,

	TripleKill,

	QuadKill,

	PentaKill,

	PlayerUpgratedWeapon,

	PlayerPurchasedSkin,

	SoftCurrencyChange,

	IncreaseAmmo,

  /// <summary>
  /// Timed effects come as start, warning and END events; SniperSupport has no warning, and
  /// Shockwave has neither warning nor END.
  /// </summary>
  InfectedBlood,

  InfectedBloodWarning,

  InfectedBloodEND,

  SurvivorRage,

  SurvivorRageEND,

  SurvivorRageWarning,

  Shockwave,

  SniperSupport,

  SniperSupportEND,

	UsedHealthPack,

	UsedAdrenaline,

	UsedAdrenalineEND,

	UsedAmmoSupplyDrop,

	UsedLargeHealthPack,

	UsedAmmoPack,

	UsedAirSupport,

	UsedGroundSupport,

	UsedChainsaw,

  EnteredStruggle,

  ExitedStruggle,
  
  EarnedAmmo,
  
  EarnedCash,
  
  AmmoLoadingComplete,
  
  AmmoUpdateHUD,
  
  AmmoUpdateHUD_Both,
  
  MissionsScreenEntered,
  
  MissionsScreenRefresh,
  
  AndroidBackButtonPressed,
  
  /// <summary>
  /// Analytics events come in start and end pairs for survival and episodes, followed by one-off
  /// entries.
  /// </summary>
  Analytics_SurvivalStart,
  
  Analytics_SurvivalEnd,
  
  Analtyics_EpisodeStart,
  
  Analytics_EpisodeEnd,
  
  Analytics_MissionComplete,
  
  Analytics_StoreEntry,
  
  Analytics_OptionsEntry,
  
  Analytics_IAP,
 
  Analytics_ItemUpgrade,
  
  Analytics_ResourceEarned,
 
  Analytics_ResourceSpent,
  
  Analytics_LevelReached,
  
  NewRandomAccessoryPickup,
  
  ShowAccessoryPickup,
  
  HideAccessoryPickup,
  
  ReachedLandmark,
  
  SurvivedLandmark,
  
  ContinueToRun,
  
  EnableContinueToRun,
  
  StorePackDetailsClicked
}
