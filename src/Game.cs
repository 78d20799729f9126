/*
 * Runs one play session and tallies its statistics. Gameplay code calls the On… methods, which
 * bump counters and per-weapon dictionaries and then raise the matching C# events for other
 * listeners. At the end of a run, GameOver turns the counters into analytics by reflecting over
 * GameStat-tagged fields, and PushStats folds them into the saved player data once. The lifecycle
 * runs in order: Awake gathers the sibling managers and spawns the player, Start picks a screen,
 * the StartGameInternal coroutine waits for the ad, HUD and loading screen before the runner
 * moves, and LoadLevel hands a static parameter to the next scene's Start. Pausing works through
 * Time.timeScale, driven by focus and application-pause callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Rust.UI;

/// <summary>
/// Marks a public field on Game so that GameOver's reflection loop reports its value as a survival
/// analytics event.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class GameStat : Attribute
{
	/// <summary>
	/// Label appended after "survival:stats:" in the event name, with ": " collapsed to ":";
	/// GameOver skips a field whose label is null or empty.
	/// </summary>
	public string name;

	public GameStat(string name) {this.name = name;}
}


/// <summary>
/// Per-scene hub that is both the stat recorder and the game-flow controller; other code reaches it
/// through the static Instance() lookup.
/// </summary>
public class Game : MonoBehaviour, IOnClickEventHandler
{
	/// <summary>
	/// LoadLevel invokes this with the scene name and no null test, so it must be assigned before
	/// any level load is requested.
	/// </summary>
	public System.Action<string> LoadLevelRequest; //Callback when a level has been requested.
    /// <summary>
    /// Damage travels by ref, so each subscriber can change it; in a multicast chain every handler
    /// sees the value left by the one before, and the caller reads the final amount.
    /// </summary>
    public delegate void DamageEventDelegate(ref int damage, DamageInfo damageType);
    public delegate void DeathEventDelegate(Controller_Enemy killed, DamageInfo damageType);
    public event System.Action OnGameStarted;
    public event System.Action OnGameEndeded;
    public event DamageEventDelegate OnPlayerDamageEvent;
    public event System.Action<WeaponBehaviour> OnPlayerWeaponStartEvent;
    public event System.Action<AccessoryBehavior> OnPlayerAccessoryStartEvent;
    public event System.Action<Controller_Enemy> OnPlayerKilledEvent;
    public event DeathEventDelegate OnPlayerKillEvent;
    public event System.Action<Destructible> OnDestructibleDestroyedEvent;
    public event System.Action<WeaponRanged> OnWeaponFireEvent;
    public event System.Action<WeaponRanged> OnWeaponHitEvent;
    public event System.Action<WeaponMelee> OnWeaponMeleeEvent;
    public event System.Action OnRescueEvent;

    /// <summary>
    /// Raises OnPlayerDamageEvent; after the call, the caller's damage variable holds whatever the
    /// handlers left in it.
    /// </summary>
    public void OnPlayerDamage(ref int damage, DamageInfo damageType)
    {
        if(OnPlayerDamageEvent != null)
        {
            OnPlayerDamageEvent(ref damage, damageType);        
        }
    }

    /// <summary>
    /// Raises the same OnPlayerDamageEvent as OnPlayerDamage, with the same ref semantics.
    /// </summary>
    public void OnPlayerTakeDamage(ref int damage, DamageInfo damageType)
    {
        if (OnPlayerDamageEvent != null)
        {
            OnPlayerDamageEvent(ref damage, damageType);
        }
    }

    public void OnPlayerAccessoryStart(AccessoryBehavior acc)
    {
        if (OnPlayerAccessoryStartEvent != null)
        {
            OnPlayerAccessoryStartEvent(acc);
        }
    }

    public void OnPlayerWeaponStart(WeaponBehaviour weap)
    {
        if (OnPlayerWeaponStartEvent != null)
        {
            OnPlayerWeaponStartEvent(weap);
        }
    }

    public void OnPlayerKilled(Controller_Enemy killer)
    {
        if (OnPlayerKilledEvent != null)
        {
            OnPlayerKilledEvent(killer);
        }
    }

    /// <summary>
    /// Records one infected kill. It counts the kill, a headshot when flagged, and one of three
    /// category totals; a category other than Primary, Secondary or Melee adds to none of them. It
    /// then raises OnPlayerKillEvent.
    /// </summary>
    public void OnPlayerKill(Controller_Enemy killed, DamageInfo damageInfo)
    {
        ZombieKills++;
        if (damageInfo.IsHeadshot)
        {
            Headshots++;
        }

        switch (damageInfo.WeaponCategory)
        {
            case EWeaponCategory.Primary:
                PrimaryKills++;
                break;

            case EWeaponCategory.Secondary:
                SpecialKills++;
                break;

            case EWeaponCategory.Melee:
                MeleeKills++;
                break;
        }

        // A weapon with no entry yet is read as 0 through the caught KeyNotFoundException, so its
        // first kill stores 1, and a later kill with an entry of 4 stores 5.
        int weapKills = 0;
        if ((damageInfo != null) && (damageInfo.WeaponDesc != null))
        {
            try
            {
                weapKills = WeaponKills[damageInfo.WeaponDesc.DescID];
            }
            catch (KeyNotFoundException) { }
            WeaponKills[damageInfo.WeaponDesc.DescID] = weapKills + 1;
        }

        if (OnPlayerKillEvent != null)
        {
            OnPlayerKillEvent(killed, damageInfo);
        }
    }

    /// <summary>
    /// Only counts civilian kills; it raises no event, and damageInfo is not read.
    /// </summary>
    public void OnPlayerKillNPC(Controller_NPC npc, DamageInfo damageInfo)
    {
        NPCKills++;
    }

    /// <summary>
    /// Only pierce counts 2 to 5 are recorded, each in its own counter: a call with 3 adds to
    /// Piercex3 alone, while 0, 1 or 6 change nothing.
    /// </summary>
    public void OnPierce(int pierceCount)
    {
        switch (pierceCount)
        {
            case 2:
                Piercex2++;
                break;

            case 3:
                Piercex3++;
                break;

            case 4:
                Piercex4++;
                break;

            case 5:
                Piercex5++;
                break;
        }
    }

    /// <summary>
    /// The running total becomes ChaosCash at the end of the run; the EarnedCash game event carries
    /// the amount picked up this time.
    /// </summary>
    public void OnPickUpCash(int amt)
    {
        CashPickedUp += amt;
        SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.EarnedCash, amt);
    }

    public void OnDestructableDestroyed(Destructible d)
    {
        DestructableDestroyed++;
        if (OnDestructibleDestroyedEvent != null)
        {
            OnDestructibleDestroyedEvent(d);
        }
    }

    public void OnRescue()
    {
        Rescues++;
        if (OnRescueEvent != null)
        {
            OnRescueEvent();
        }
    }

    /// <summary>
    /// Adds to the overall shot count and to the per-weapon count keyed by the weapon's DescID,
    /// where a missing key starts from 0; listeners are notified after the counts change.
    /// </summary>
    public void OnWeaponFire(WeaponRanged w)
    {
        ShotsFire++;
        int weaponShots = 0;
        try
        {
            weaponShots = WeaponShotsFire[w.Desc.DescID];
        }
        catch (KeyNotFoundException) { }
        WeaponShotsFire[w.Desc.DescID] = weaponShots + 1;

        if (OnWeaponFireEvent != null) 
        { 
            OnWeaponFireEvent(w);
        }
    }

    /// <summary>
    /// Same missing-key-as-zero pattern as OnWeaponFire, but on the hit tables.
    /// </summary>
    public void OnWeaponHit(WeaponRanged w)
    {
        int hits = 0;
        try
        {
            hits = WeaponShotsHit[w.Desc.DescID];
        }
        catch (KeyNotFoundException) { }
        WeaponShotsHit[w.Desc.DescID] =hits + 1;
        ShotHits++;

        if (OnWeaponHitEvent != null)
        {
            OnWeaponHitEvent(w);
        }
    }

    /// <summary>
    /// Melee hits only have an overall count; nothing is kept per weapon.
    /// </summary>
    public void OnWeaponMelee(WeaponMelee w)
    {
        MeleeHits++;

        if (OnWeaponMeleeEvent != null)
        {
            OnWeaponMeleeEvent(w);
        }
    }
    
    /// <summary>
    /// Added to 1 in DistanceCash, so 0 leaves distance cash unchanged and 0.5 makes it 1.5 times
    /// as large.
    /// </summary>
    [NonSerialized] public float DistanceCashMulitple = 0f;
    [NonSerialized] public float DistanceBonus = 0f;


    /// <summary>
    /// Every GameStat field is public, so GameOver's GetFields call finds it. Integer values are
    /// sent as they are, and float values are rounded to one decimal first.
    /// </summary>
    [GameStat("Distance Traveled")]
    public float DistanceTraveled = 0f;
    [GameStat("Cash Picked Up")]
    public int CashPickedUp = 0;
    [GameStat("Infected Kills")]
    public int ZombieKills =  0;
    [GameStat("Primary Weapon Kills")]
    public int PrimaryKills = 0;
    [GameStat("Special Weapon Kills")]
    public int SpecialKills = 0;
    [GameStat("Melee Weapon Kills")]
    public int MeleeKills = 0;
    [GameStat("Head shots")]
    public int Headshots = 0;
    /// <summary>
    /// No method here changes KillStreak, KillFrenzy, SharpShooter or BeatDown; their values are
    /// weighted into PlayerExperienceEarned and reported by GameOver.
    /// </summary>
    [GameStat("Kill Streaks")]
    public int KillStreak = 0;
    [GameStat("Kill Frenzies")]
    public int KillFrenzy = 0;
    [GameStat("Sharp Shooters")]
    public int SharpShooter = 0;
    [GameStat("Beat Downs")]
    public int BeatDown = 0;
    /// <summary>
    /// The four pierce counters are filled only by OnPierce.
    /// </summary>
    [GameStat("Double Downs")]
    public int Piercex2 = 0;
    [GameStat("3 Pieces")]
    public int Piercex3 = 0;
    [GameStat("Quad Kills")]
    public int Piercex4 = 0;
    [GameStat("Miracle Shots")]
    public int Piercex5 = 0;
	[GameStat("Destructables Destroyed")]
    public int DestructableDestroyed = 0;
	[GameStat("Shots Fired")]
    public int ShotsFire = 0;
    [GameStat("Reloads")]
    public int Reloads = 0;
    [GameStat("Shots Hit")]
    public int ShotHits = 0;
    [GameStat("Melee Hits")]
    public int MeleeHits = 0;
    [GameStat("Rescues")]
    public int Rescues = 0;
    [GameStat("Civilian Kills")]
    public int NPCKills = 0;
    /// <summary>
    /// Carries no GameStat tag, so it is not reported on its own; it is the base that
    /// PlayerExperienceEarned adds the weighted stats to.
    /// </summary>
    public int PlayerExperience = 0;
    
    /// <summary>
    /// The per-weapon tables are keyed by weapon desc ID. WeaponKills is merged into the save by
    /// PushStats, and the shot tables are copied into the arrays below by FinalizeStats.
    /// </summary>
    public Dictionary<string, int> WeaponShotsFire = new Dictionary<string, int>();
    public Dictionary<string, int> WeaponShotsHit = new Dictionary<string, int>();
    public Dictionary<string, int> WeaponKills = new Dictionary<string, int>();

    /// <summary>
    /// The reflection loop in GameOver only walks Array values of KeyValuePair&lt;string,int&gt;,
    /// not dictionaries, so these arrays stay empty until FinalizeStats fills them. Entries become
    /// events such as "survival:stats:Shots Fired:" followed by the item name.
    /// </summary>
    [GameStat("Shots Fired: ")]
    public KeyValuePair<string, int>[] WeaponShotsFireArray = new KeyValuePair<string, int>[] { };
    [GameStat("Hits: ")]
    public KeyValuePair<string, int>[] WeaponShotsHitArray = new KeyValuePair<string, int>[] { };




    /// <summary>
    /// Run cash from pickups, used as one of the three parts of the cash paid out in PushStats.
    /// </summary>
    public int ChaosCash
    {
        get
        {
            return CashPickedUp;
        }
    }

    /// <summary>
    /// Each product is cast to int separately, so fractions are dropped per term before the sum. If
    /// XP_ZombieKill were 1.5, then 3 kills would give (int)4.5 = 4 for that term.
    /// </summary>
    public int PlayerExperienceEarned
    {
        get
        {
            return PlayerExperience + (int)(ZombieKills * SingletonMonoBehaviour<GameData>.Instance.SurvivalDesc.XP_ZombieKill) +
                                       (int)(DestructableDestroyed * SingletonMonoBehaviour<GameData>.Instance.SurvivalDesc.XP_Destructibles) +
                                       (int)(Rescues * SingletonMonoBehaviour<GameData>.Instance.SurvivalDesc.XP_SaveCivilian) +
                                       (int)(DistanceTraveled * SingletonMonoBehaviour<GameData>.Instance.SurvivalDesc.XP_Distance) +
                                       (int)(KillFrenzy * SingletonMonoBehaviour<GameData>.Instance.SurvivalDesc.XP_KillFrenzy) +
                                       (int)(KillStreak * SingletonMonoBehaviour<GameData>.Instance.SurvivalDesc.XP_KillStreak) +
                                       (int)(SharpShooter * SingletonMonoBehaviour<GameData>.Instance.SurvivalDesc.XP_SharpShooter) +
                                       (int)(BeatDown * SingletonMonoBehaviour<GameData>.Instance.SurvivalDesc.XP_BeatDown);
        }
    }

    /// <summary>
    /// Cash for kills is the kill count times the survival description's per-kill rate.
    /// </summary>
    public int ZombieCash
    {
        get
        {
            return ZombieKills * SingletonMonoBehaviour<GameData>.Instance.SurvivalDesc.Cash_ZombieKill;
        }
    }
    /// <summary>
    /// The (int) cast truncates the result: a distance of 250 at Cash_Distance 0.2 with a multiple
    /// of 0.5 gives 250 × 0.2 × 1.5 = 75.
    /// </summary>
    public int DistanceCash
    {
        get
        {
            return (int)(DistanceTraveled * SingletonMonoBehaviour<GameData>.Instance.SurvivalDesc.Cash_Distance * (1f + DistanceCashMulitple));
        }
    }

    /// <summary>
    /// Guards PushStats so that a run's totals are added to the save at most once per Game
    /// instance.
    /// </summary>
    private bool StatsPushed = false;

    /// <summary>
    /// Copies the shot dictionaries into the reportable arrays in the dictionaries' enumeration
    /// order. GameOver calls it before its reflection pass so the reported arrays match this run.
    /// </summary>
    public void FinalizeStats()
    {
        WeaponShotsFireArray = WeaponShotsFire.ToArray();
        WeaponShotsHitArray = WeaponShotsHit.ToArray();
    }

    /// <summary>
    /// Adds this run's totals into PlayerSaveData, merges the per-weapon kills, and counts a play
    /// for the current character. It then grants XP and cash through UIPlayerBar, saves, and runs
    /// the stat checks. The cash paid out is ChaosCash + ZombieCash + DistanceCash; for example, 40
    /// + 10 kills × 5 + 75 = 165.
    /// </summary>
    public void PushStats()
    {
        PlayerSaveData psd = SingletonMonoBehaviour<GameData>.Instance.PlayerData;

        if (StatsPushed == true)
        {
            return;
        }
        // Set before any work is done, so a second call returns early even if an earlier call
        // stopped partway through.
        StatsPushed = true;

        psd.Plays++;
        psd.PlaysSinceAd++;
        psd.Kills += ZombieKills;
        psd.AddSurvivalZombieKills(ZombieKills);
        psd.Headshots += Headshots;
        psd.Rescues += Rescues;
        psd.MeleeKills += MeleeKills;
        psd.PrimaryKills += PrimaryKills;
        psd.SpecialKills += SpecialKills;
        psd.NPCKills += NPCKills;

        psd.TotalDistance += DistanceTraveled;

        MergeDictStats(psd.WeaponKills, WeaponKills);

        // Goes through Instance() instead of this, and needs a Player with a Desc; the play is
        // counted under that character's DescID.
        AddCharacterPlay(Instance().Player.Desc.DescID);

        UIPlayerBar.StaticGainExperience(PlayerExperienceEarned);
        int cashEarned = ChaosCash + ZombieCash + DistanceCash;
        SendResourceEarnedEvent(cashEarned, "coin", "reward", "survival_complete");
        UIPlayerBar.StaticGainCash(cashEarned);

        // Saves before CheckStats, so the checks run against data that already includes this run.
        SingletonMonoBehaviour<GameData>.Instance.Save();
        SingletonMonoBehaviour<GameData>.Instance.CheckStats();
    }

    /// <summary>
    /// Increments the play count for one character, treating a character not yet in the table as 0.
    /// </summary>
    private void AddCharacterPlay(string key)
    {
        PlayerSaveData psd = SingletonMonoBehaviour<GameData>.Instance.PlayerData;

        int cur = 0;
        try
        {
            cur = psd.CharacterPlays[key];
        }
        catch (KeyNotFoundException) { }
        psd.CharacterPlays[key] = cur + 1;
    }

    /// <summary>
    /// Adds every entry of B into A and leaves B unchanged; keys missing from A start at 0. With A
    /// {x:3} and B {x:2, y:1}, A becomes {x:5, y:1}.
    /// </summary>
    private void MergeDictStats(Dictionary<string, int> A, Dictionary<string, int> B)
    {
        B.ToList().ForEach(x => { int cur = 0; try { cur = A[x.Key]; } catch (KeyNotFoundException) { } A[x.Key] = cur + x.Value; });
    }



    /// <summary>
    /// When true, or in any non-survival mode, Start begins the run at once; otherwise Start only
    /// plays the pre-game music.
    /// </summary>
    public bool m_startGame = true;

    public EGameMode m_gameMode = EGameMode.Survival;
    /// <summary>
    /// Focus loss and application pause only pause the game when no load or purchase is in
    /// progress.
    /// </summary>
    public bool CanPause {get
    {
        return !IsLoading && !IsPurchasing;
    }}

    public Vector3 StartingPoint = Vector3.zero;
    public List<AudioClip> PreGameMusic = new List<AudioClip>();
    public List<AudioClip> GameMusic = new List<AudioClip>();
    public AudioClip GameAmbient = new AudioClip();
    /// <summary>
    /// Three boost slots; null slots are skipped, BeginBoost runs when a run starts, and EndBoost
    /// runs in EndGame.
    /// </summary>
    [NonSerialized] public Boost[] ActiveBoosts = new Boost[3];
    [NonSerialized] public bool ShowPauseMenu = true;

    private UIManager m_interfaceManager; //Handles user interface screens.
    /// <summary>
    /// Get the UI manager in the game.
    /// </summary>
    public UIManager InterfaceManager { get { return m_interfaceManager; } }

    private InputManager m_inputManager;

    /// <summary>
    /// Get the input manager which provides input abstraction from game code.
    /// </summary>
    public InputManager InputManager { get { return m_inputManager; } }

    private SpawnManager m_spawnManager;
    /// <summary>
    /// Get the spawn manager which is responsible for spawning various game object types. These include zombies, weapons, NPCs, etc
    /// </summary>
    public SpawnManager SpawnManager { get { return m_spawnManager; } }

    private LevelBehavior m_levelBehavior;
    /// <summary>
    /// Get the LevelBehavior object in the game.
    /// </summary>
    public LevelBehavior LevelBehavior { get { return m_levelBehavior; } }


   

    private EnvironmentManager m_environmentManager;
    /// <summary>
    /// Get the manager that can manipulate the day-night cycle.
    /// </summary>
    public EnvironmentManager EnvironmentManager { get { return m_environmentManager; } }


    /// <summary>
    /// SpawnPlayer reads this after calling the spawn point's SpawnPlayer, so a value assigned
    /// during that call is the one the camera and animation-event lookup use.
    /// </summary>
    [SerializeField] private Controller_Runner m_player;
    /// <summary>
    /// Get or set the runner character the human player controls.
    /// </summary>
    public Controller_Runner Player
    {
        get { return m_player; }
        set { m_player = value; }
    }

    public SideScrollingCamera m_camera;
    /// <summary>
    /// Get the camera watching the runner and moving along the x-axis.
    /// </summary>
    public SideScrollingCamera MainCamera { get { return m_camera; } }

    [HideInInspector]
    public RunnerAnimEventManger m_animEventManager;
    public RunnerAnimEventManger AnimEventManager { get { return m_animEventManager; } }

    /// <summary>
    /// Start only chooses a menu or loading screen when this is true and a UIManager was found.
    /// </summary>
    public bool m_mainMenu = true;
    public InventoryDesc StoryInventory = null;
    public InventoryDesc PurchasableInventory = null;
    public InventoryDesc DevInventory;
    public InventoryDesc CheatInventory;
    public EpisodeDesc EpisodeDesc = null; //Episode and game mode for this play through.

    public Destructible_Explosion m_deathExplosion;

    public static bool ShouldSyncLeaderboards { get; set; }

    /// <summary>
    /// Has the game started
    /// </summary>
    private bool m_gameStarted = false;

    /// <summary>
    /// Is the game currently running.
    /// </summary>
    private bool m_gameRunning = false;

    /// <summary>
    /// Has the HUD been initialized
    /// </summary>
    private bool m_hudStarted = false;

    /// <summary>
    /// Are we loading from the faux screen and play
    /// </summary>
    private bool m_fromReloadAndPlay = false;

    /// <summary>
    /// Static, so it survives a scene load. LoadLevel sets it, and the next scene's Start reads it
    /// and clears it; the value "StartGame" in survival mode means a reload-and-play.
    /// </summary>
    private static string m_loadLevelParam = string.Empty; //Parameter handed down from level select to UI.
    /// <summary>
    /// Get or set whether the game is running or not.
    /// </summary>
    public bool GameRunning { get { return m_gameRunning; } set { m_gameRunning = value; } }
    /// <summary>
    /// Get whether the game has started.
    /// </summary>
    public bool GameStarted { get { return m_gameStarted; } }

    /// <summary>
    /// A flag indicating that the game is destroyed and should not be accessed.
    /// </summary>
    private static bool GameShuttingDown = false;

    /// <summary>
    /// A flag set to indicate whether the device has been setup.
    /// </summary>
    private static bool m_deviceSetup = false;

    /// <summary>
    /// A flag set to indicate if the game object is disabled.
    /// </summary>
    private static bool m_isDisabled = false;

    /// <summary>
    /// The one instance of the Game object.
    /// </summary>
    private static Game m_instance;


    /// <summary>
    /// Update keeps Time.timeScale at 0 for as long as this is true and a run is active.
    /// </summary>
    private bool m_isPaused = false;
    /// <summary>
    /// Get and set whether the game is paused or not.
    /// </summary>
    public bool IsPaused { get { return m_isPaused; } set { m_isPaused = value; } }

    public bool HasFocus { get; private set; }

    public int m_frameCount = 0;

    public SettingsDesc Settings;

    /// <summary>
    /// Get the single instance of the Game object.
    /// </summary>
    /// <returns></returns>
    public static Game Instance()
    {
        // Search for instance if it's not set.
        if (m_instance == null && !GameShuttingDown && !m_isDisabled) //最初の最初。
        {
            // A lazy lookup by object name, skipped once the application is quitting or the Game
            // has been disabled. If no object named "Game" exists, or it has no Game component,
            // the cached reference stays null.
            GameObject gameObj = GameObject.Find("Game");

            if (gameObj != null)
            {
                m_instance = gameObj.GetComponent<Game>();
                if (m_instance == null)
                {
                    Debug.Log("Couldn't create Game!");
                }

            }
        }
        // May return null, so callers reached before Awake or after OnLevelWasLoaded must allow
        // for that.
        return m_instance;
    }

    /// <summary>
    /// Survival is the default mode and changes analytics, ad policy, start timing and how
    /// ReturnToMenus saves.
    /// </summary>
    public bool SurvivalMode
    {
        get
        {
            return m_gameMode == EGameMode.Survival;
        }
    }

    //メソッド//

    /// <summary>
    /// Any initialization and configuration of our game based on the 
    /// hardware device we're running on.
    /// </summary>
    private void SetupDevice()
    {
        // If we've already set the device up then don't do it
        // again.
        if (m_deviceSetup)
        {
            return;
        }

        m_deviceSetup = true;
    }

    /// <summary>
    /// Sizes are floored to whole pixels, and the resolution is always set as full screen.
    /// </summary>
    public void ChangeResolution(float newwidth, float newheight)
    {
        Screen.SetResolution(Mathf.FloorToInt(newwidth), Mathf.FloorToInt(newheight), true);
    }

    private PlayerSpawnPoint m_PlayerSpawnPoint = null;
    /// <summary>
    /// Cached after the first successful FindObjectOfType; while no spawn point exists, every
    /// access searches the scene again.
    /// </summary>
    public PlayerSpawnPoint PlayerSpawnPoint
    {
        get
        {
            if (m_PlayerSpawnPoint == null)
            {
                m_PlayerSpawnPoint = UnityEngine.Object.FindObjectOfType<PlayerSpawnPoint>();
            }
            return m_PlayerSpawnPoint;
        }
    }

    /// <summary>
    /// The runner's x position at the moment running begins, captured in StartGameInternal.
    /// </summary>
    [NonSerialized] public float PlayerStartX = 0f;

    [NonSerialized] public bool IsLoading = false;
    [NonSerialized] public bool IsPurchasing = false;

    /// <summary>
    /// A forced ad is only considered for a survival run started through the "StartGame" reload
    /// path, and then only if GameData's own policy also agrees.
    /// </summary>
    public bool CheckForceAdPolicy()
    {
        return SurvivalMode && m_fromReloadAndPlay && SingletonMonoBehaviour<GameData>.Instance.CheckForceAdPolicy();
    }

    /// <summary>
    /// Runs setup in order: device, audio and GameData singletons, this instance, the sibling
    /// managers, the CYRETIX prefab, then the player. Because m_instance is set here, Instance()
    /// returns this object from now on without searching.
    /// </summary>
    private void Awake()
    {
        // Setup the device for our game before anything occurs.
        SetupDevice();

        AudioManager.RequestInstance();

        if (SingletonMonoBehaviour<GameData>.Instance == null)
        {
            SingletonMonoBehaviour<GameData>.RequestInstance();
        }

        HasFocus = true;

        m_instance = this;
        Game.m_isDisabled = false;

        // Each manager is taken from the same GameObject; a missing component leaves its property
        // null, and later code checks only some of them.
        m_interfaceManager = this.GetComponent<UIManager>();
        m_inputManager = this.GetComponent<InputManager>();
        m_spawnManager = this.GetComponent<SpawnManager>();
        m_environmentManager = this.GetComponent<EnvironmentManager>();
        m_levelBehavior = this.GetComponent<LevelBehavior>();


        // The CYRETIX prefab is loaded from Resources and instantiated only while its achievements
        // service has no instance, which avoids a second copy when returning to this scene.
        if (CYRETIX.AchievementsServiceManager.Instance == null)
        {
            GameObject CYRETIX = Resources.Load("Framework/CYRETIX") as GameObject;
            if (CYRETIX != null)
            {
                GameObject btmp = GameObject.Instantiate(CYRETIX) as GameObject;
                if (btmp != null)
                {
                    btmp.transform.localPosition = Vector3.zero;
                }
            }
        }

        // Runs at the end of Awake so the camera follow target and the animation event manager are
        // ready before Start.
        SpawnPlayer();
    }

    /// <summary>
    /// Runs as a coroutine, so the non-start branch can wait half a second before the pre-game
    /// music begins.
    /// </summary>
    private IEnumerator Start()
    {
        // Transition to the main menu.
        if (m_interfaceManager != null && m_mainMenu)
        {
            // The menus' panels and the back button reach the player bar from the first screen on.
            UIPlayerBar.RequestInstance();
            // A parameter left by LoadLevel either starts a survival run right away or names the
            // screen to open; it is cleared so a later Start does not reuse it.
            if (m_loadLevelParam != string.Empty)
            {
                if (m_loadLevelParam == "StartGame" && SurvivalMode)
                {
                    m_fromReloadAndPlay = true;
                    m_startGame = true;
                    if (MainCamera != null)
                    {
                        // The camera's UI mode is switched for the reload-and-play path before the
                        // run begins.
                        MainCamera.UICameraMode = 1;
                    }
                }
                else
                {
                    //Check if the level has been loaded for a particular screen.
                    m_interfaceManager.TransitionScreen(m_loadLevelParam);
                }
                m_loadLevelParam = string.Empty;
            }
            else
            {
                m_interfaceManager.TransitionScreen(m_interfaceManager.m_screenList.m_mainMenuScreenPath);
            }
        }

        // Input stays locked until StartGameInternal unlocks it, so no player input acts during
        // the menu and transition phase.
        if (this.InputManager != null) {
            this.InputManager.Locked = true;
        }
        
        if (m_startGame || !SurvivalMode)
        {
            StartGame();
        }
        else
        {
            yield return new WaitForSeconds(0.5f);
            AudioManager.Instance.PlayMusic(PreGameMusic.ToArray());
        }
    }

    /// <summary>
    /// Can be called again after Awake; it only refreshes the animation event manager and camera
    /// target when a player exists.
    /// </summary>
    public void SpawnPlayer()
    {
        //Configure the start based on a start node or a starting point
        if (this.PlayerSpawnPoint != null)
        {
            this.PlayerSpawnPoint.SpawnPlayer();
        }         
        
        if (m_player != null)
        {
            m_animEventManager = m_player.GetComponent<RunnerAnimEventManger>();
        }

        //And make the camera follow him.
        if (m_camera != null && m_player != null)
        {
            m_camera.m_followNode = m_player.transform;
        }
    }
    
    /// <summary>
    /// Escape is forwarded as the back-button event. While focus is lost and a run is active, the
    /// game pauses; while paused, timeScale is forced back to 0 if anything changed it.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent( GameEventType.AndroidBackButtonPressed, null);
        }

        if (HasFocus == false && m_gameRunning == true && m_isPaused == false){
            PauseGame();
        }
        if (m_gameRunning == true && m_isPaused == true && Time.timeScale != 0f){
            Time.timeScale = 0f;
        }
    }

    /// <summary>
    /// The application pause is honoured only while a run is active, not yet paused, and CanPause
    /// allows it.
    /// </summary>
    public void OnApplicationPause(bool willPaused)
    {
        if (m_gameRunning == true && m_isPaused == false && willPaused == true && CanPause)
        {
            PauseGame();
        }
    }

    /// <summary>
    /// Mutes all audio while focus is lost and restores full volume when it returns; pausing on
    /// focus loss follows the same conditions as OnApplicationPause.
    /// </summary>
    public void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus){
            HasFocus = true;

            AudioListener.volume = 1f;
        }else{
            HasFocus = false;

            AudioListener.volume = 0f;

            if (m_gameRunning == true && m_isPaused == false && CanPause == true){
                PauseGame();
            }
        }
    }

    /// <summary>
    /// This function gets called in several cases, but critically right after Unity unloads a level. So
    /// this is where we need to cleanup all static variables!
    /// </summary>
    private void OnDisable()
    {
        // Records the scene index before the level unloads, clears the global messenger, and stops
        // Instance() from searching until OnLevelWasLoaded clears the flag.
        if (SingletonMonoBehaviour<GameData>.Instance != null)
        {
            SingletonMonoBehaviour<GameData>.Instance.LastLevelLoaded = Application.loadedLevel;
        }

        GlobalMessenger.CleanUp();

        m_isDisabled = true;
    }

    /// <summary>
    /// Drops the cached instance so that Instance() searches again, or the new scene's Awake sets
    /// it.
    /// </summary>
    private void OnLevelWasLoaded(int level)
    {
        Game.m_isDisabled = false;
        Game.m_instance = null;
    }

    /// <summary>
    /// Once set, Instance() never searches again for the rest of the process.
    /// </summary>
    private void OnApplicationQuit()
    {
        Game.GameShuttingDown = true;
    }

    /// <summary>
    /// A spend is reported with flow "Sink"; SendResourceEarnedEvent is the same except it uses
    /// "Source" and its own event type.
    /// </summary>
    public void SendResourceSpentEvent(float amount, string resource, string itemType, string itemId)
    {
        AnalyticResourceEventData eventData = new AnalyticResourceEventData();
        eventData.Amount = amount;
        eventData.Flow = "Sink";
        eventData.Currency = resource;
        eventData.ItemType = itemType;
        eventData.ItemId = itemId;
        SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.Analytics_ResourceSpent, eventData);
    }
    public void SendResourceEarnedEvent(float amount, string resource, string itemType, string itemId)
    {
        AnalyticResourceEventData eventData = new AnalyticResourceEventData();
        eventData.Amount = amount;
        eventData.Flow = "Source";
        eventData.Currency = resource;
        eventData.ItemType = itemType;
        eventData.ItemId = itemId;
        SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.Analytics_ResourceEarned, eventData);
    }

    /// <summary>
    /// Start the game - the player starts running then!
    /// </summary>
    public void StartGame()
    {
        // Only starts the coroutine; the run itself begins frames or seconds later inside
        // StartGameInternal.
        StartCoroutine(StartGameInternal());
    }

    /// <summary>
    /// Sequence: show the ad or the HUD, unlock input, enable the environment, wait for the loading
    /// screen, start the runner, then music, boosts, events and analytics.
    /// </summary>
    private IEnumerator StartGameInternal()
    {
        if (UIPlayerBar.Instance != null)
        {
            UIPlayerBar.Instance.Hide();
        }

        bool bPlayedAd = false;
        if (Game.Instance().CheckForceAdPolicy())
        {
            bPlayedAd = true;
            m_interfaceManager.TransitionScreen(m_interfaceManager.m_screenList.m_adScreenPath);
            // The ad screen must end on the HUD path; this loop checks once per frame and waits
            // for as long as that takes.
            while (m_interfaceManager.m_screenList.m_hudScreenPath != m_interfaceManager.CurrentPath)
            {
                yield return new WaitForEndOfFrame();
            }
        }
        else
        {
            m_interfaceManager.TransitionScreen(m_interfaceManager.m_screenList.m_hudScreenPath);
        }

        if (m_fromReloadAndPlay && !bPlayedAd)
        {
            // This camera value is set only on a reload-and-play without an ad.
            m_camera.m_UITransformAmount = 2e-3f;
        }

        m_hudStarted = true;
        // That same path waits a full second before play; every other path waits a single frame.
        if (SurvivalMode == true && m_fromReloadAndPlay && !bPlayedAd)
        {
            yield return new WaitForSeconds(1.0f);
        }
        else
        {
            yield return new WaitForEndOfFrame();
        }

        if (this.InputManager != null)
        {
            this.InputManager.Locked = false;
        }
        if (EpisodeDesc != null)
        {
            SingletonMonoBehaviour<GameData>.Instance.CurrentEpisode = EpisodeDesc;
            Debug.Log("Setting episode desc");
        }

        if (this.EnvironmentManager != null)
        {
            this.EnvironmentManager.enabled = true;
        }

        float loadtimer = 0.0f;
        // Waits for the loading screen for at most 5 seconds of unscaled time, so the wait still
        // ends while timeScale is 0.
        while (UILoadingScreen.Loading && loadtimer < 5.0f)
        {
            yield return new WaitForEndOfFrame();
            loadtimer += Time.unscaledDeltaTime;
        }

        // Without a player, the run never becomes active, so pausing and the running flags stay
        // off.
        if (m_player != null)
        {
            PlayerStartX = m_player.transform.position.x;
            
            //Starting the game
            m_gameRunning = true;
            AwarenessManager.AwarenessEnabled = true;

            // LevelStarted is called before StartRunning, so the checkpoint data handed to the
            // runner belongs to this level.
            CheckPointManager.Instance.LevelStarted();

            m_player.StartRunning(CheckPointManager.Instance.CheckPointData);
        }

        if (!m_hudStarted)
        {
            m_interfaceManager.TransitionScreen(m_interfaceManager.m_screenList.m_hudScreenPath);
            m_hudStarted = true;
        }

        AudioManager.Instance.PlayMusic(GameMusic.ToArray());
        AudioManager.Instance.PlayAmbient(GameAmbient, 0, Vector3.zero);

        foreach (Boost boost in ActiveBoosts)
        {
            if (boost != null)
            {
                boost.BeginBoost();
            }
        }

        // Runs after the run has started so that assets left over from the menus can be released.
        Resources.UnloadUnusedAssets();

        // GameStarted turns true only here, after the runner, music and boosts are going.
        m_gameStarted = true;

        if (OnGameStarted != null)
        {
            OnGameStarted();
        }

        if (this.Player != null)
        {
            // DontRequireReceiver lets child objects without an OnGameStarted method be skipped
            // without error.
            Player.BroadcastMessage("OnGameStarted", SendMessageOptions.DontRequireReceiver);
        }

        SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent( GameEventType.LevelStarted , null);

        // Survival runs send one start event plus one event per gear slot, valued by its level;
        // these lines dereference the player's skin, three weapons and accessory, so all must be
        // set.
        GameEventType eventType = GameEventType.Analtyics_EpisodeStart;
        if (SurvivalMode)
        {
            eventType = GameEventType.Analytics_SurvivalStart;

            string baseValue =  "survival:";
            string startValue = baseValue + "start";
            SendDesignEvent(eventType, startValue, 1f);


            baseValue += "gear:";
            string skin =  baseValue + "skin:" + Player.CurrentSkin.Desc.DescID;
            SendDesignEvent(eventType, skin, Player.CurrentSkin.Level);

            string primaryWeapon = baseValue + "primary_weapon:" + Player.PrimaryWeapon.Desc.DescID;
            SendDesignEvent(eventType, primaryWeapon, Player.PrimaryWeapon.Level);

            string secondaryWeapon = baseValue + "alt_weapon:" + Player.SecondaryWeapon.Desc.DescID;
            SendDesignEvent(eventType, secondaryWeapon, Player.SecondaryWeapon.Level);

            string meleeWeapon = baseValue + "melee_weapon:" + Player.MeleeWeapon.Desc.DescID;
            SendDesignEvent(eventType, meleeWeapon, Player.MeleeWeapon.Level);

            string accessory = baseValue + "accessory:" + Player.CurrentAccessory.Desc.DescID;
            SendDesignEvent(eventType, accessory, Player.CurrentAccessory.Level);
        }else{
            // Non-survival runs send a single episode start event named after the current
            // episode's level.
            AnalyticDesignEventData eventData = new AnalyticDesignEventData();
            eventData.EventName = "episode:start:" + SingletonMonoBehaviour<GameData>.Instance.CurrentEpisode.levelName;
            eventData.EventValue = 0f;
            SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(eventType, eventData);
        }

    }
    /// <summary>
    /// Wraps a name and value into a design event on the given event type.
    /// </summary>
    private void SendDesignEvent(GameEventType eventType, string eventName, float eventValue)
    {
        AnalyticDesignEventData eventData = new AnalyticDesignEventData();
        eventData.EventName = eventName;
        eventData.EventValue = eventValue;
        SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(eventType, eventData);
    }

    /// <summary>
    /// End the game.
    /// </summary>
    void EndGame()
    {
        // Used here only by LevelComplete. It locks input, notifies listeners, ends the boosts,
        // stops the run, and sends the episode-complete analytics.
        SingletonMonoBehaviour<GameData>.Instance.FirstPlayExperience = false;

        if (this.InputManager != null)
        {
            this.InputManager.Locked = true;
        }

        if (this.Player != null)
        {
            Player.BroadcastMessage("OnGameEnded", SendMessageOptions.DontRequireReceiver);
        }

        if (OnGameEndeded != null)
        {
            OnGameEndeded();
        }

        foreach (Boost boost in ActiveBoosts)
        {
            if (boost != null)
            {
                boost.EndBoost();
            }
        }

        m_gameRunning = false;

        AnalyticDesignEventData eventData = new AnalyticDesignEventData();
        eventData.EventName = "episode:complete:" + SingletonMonoBehaviour<GameData>.Instance.CurrentEpisode.levelName;
        eventData.EventValue = 0f;
        SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent( GameEventType.Analytics_EpisodeEnd , eventData);
    }

    /// <summary>
    /// Reset all references involving the current level.
    /// </summary>
    public void Reset()
    {
        // Resets GameData and then reloads the active scene by name through LoadLevel, so the
        // loading screen and the LoadLevelRequest callback run as usual.
        SingletonMonoBehaviour<GameData>.Instance.Reset();
        Scene activeScene = SceneManager.GetActiveScene();
        LoadLevel(activeScene.name);
    }

    /// <summary>
    /// Level is completed, clean up and prepare the results screen.
    /// </summary>
    public void LevelComplete()
    {
        // EndGame runs first so the run is stopped before the success event and results screen.
        EndGame();
        
        SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.LevelSucceeded, null);

        m_interfaceManager.UpdateOnLevelComplete();
        CheckPointManager.Instance.LevelCompleted();
    }

    /// <summary>
    /// Level is lost, clean up and prepare the result screen.
    /// </summary>
    public void GameOver()
    {
        // Stops the run by clearing m_gameRunning directly rather than through EndGame, then
        // updates the UI, releases checkpoints and sends the analytics.
        m_gameRunning = false;
        
        SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.LevelFailed, null);

        m_interfaceManager.UpdateOnGameOver();

        CheckPointManager.Instance.ReleaseLevelCheckPoints();

        // Must run before the reflection pass below, which reads the arrays it fills.
        FinalizeStats();
        
        GameEventType endEventType = GameEventType.Analytics_EpisodeEnd;
        if (SurvivalMode)
        {
            endEventType = GameEventType.Analytics_SurvivalEnd;


            string baseValue = "survival:";
            string startValue = baseValue + "end";
            SendDesignEvent(endEventType, startValue, 1f);

            baseValue += "stats:";
            string experienceEarned = baseValue + "experience";
            SendDesignEvent(endEventType, experienceEarned, PlayerExperienceEarned);


            // GetFields returns the public fields, and each one tagged GameStat is sent. A
            // WeaponShotsHitArray entry ("X", 12) becomes "survival:stats:Hits:" plus X's item
            // name, valued 12.
            FieldInfo[] fields = typeof(Game).GetFields();
            foreach (FieldInfo field in fields)
            {
                object[] attributes = field.GetCustomAttributes(false);

                foreach (object attr in attributes)
                {
                    if (attr is GameStat)
                    {
                        string fieldName = (attr as GameStat).name;
                        // Drops the space after a colon, so the label "Hits: " becomes "Hits:" in
                        // the event name.
                        fieldName = fieldName.Replace(": ", ":");
                        object value = field.GetValue(this);
                        if (!string.IsNullOrEmpty(fieldName))
                        {

                            if (value is Int32)
                            {
                                string integerName = baseValue + fieldName;
                                SendDesignEvent(endEventType, integerName, (Int32) value);
                            }

                            if (value is float)
                            {
                                string floatName = baseValue + fieldName;
                                // Rounded to one decimal, so a distance of 123.456 is sent as
                                // 123.5.
                                SendDesignEvent(endEventType, floatName, (float) Math.Round((float) value,1));
                            }

                            if (value is Array)
                            {
                                Array valueList = (Array) value;
                                for (int i = 0; i < valueList.Length; ++i)
                                {
                                    object item = valueList.GetValue(i);
                                    if (item is KeyValuePair<String, Int32>)
                                    {
                                        KeyValuePair<String, Int32> itemKeyValue = (KeyValuePair<String, Int32>) item;
                                        string dictName = baseValue + fieldName;
                                        int dictValue = itemKeyValue.Value;
                                        // The item's display name is used when its desc loads;
                                        // otherwise the raw key is appended.
                                        ItemDesc itemDesc = DescLoader.LoadDesc<ItemDesc>(itemKeyValue.Key);
                                        if (itemDesc != null)
                                        {
                                            dictName += itemDesc.m_name;
                                        }else{
                                            dictName += itemKeyValue.Key;
                                        }
                                        SendDesignEvent(endEventType, dictName, dictValue);
                                    }
                                }
                            }
                        }
                        // Only the first GameStat attribute on a field is used.
                        break; // Break out of attributes loop  
                    }
                }
            }

        }else{
            AnalyticDesignEventData eventData = new AnalyticDesignEventData();
            eventData.EventName = "episode:failed:" + SingletonMonoBehaviour<GameData>.Instance.CurrentEpisode.levelName;
            eventData.EventValue = 0f;
            SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(endEventType, eventData);
        }
    }

    /// <summary>
    /// Pause or resume the game.
    /// </summary>
    /// <param name="paused"></param>
    public void PauseGame(bool paused)
    {
        // A pause request is ignored when no run is active, while resume always goes through.
        if (paused)
        {
            if (GameRunning)
            {
                PauseGame();
            }
        }
        else
        {
            ResumeGame();
        }
    }

    /// <summary>
    /// Pause the game.
    /// </summary>
    public void PauseGame()
    {
        // Freezes time only during a run; the GamePaused event is sent only in that case.
        if (GameRunning)
        {
            Time.timeScale = 0f;
            m_isPaused = true;
            SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.GamePaused, null);
        }
    }

    /// <summary>
    /// Resume the game.
    /// </summary>
    public void ResumeGame()
    {
        // Always restores normal time and sends GameResumed, even if the game was not paused.
        Time.timeScale = 1f;
        m_isPaused = false;
        SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.GameResumed, null);
    }

    /// <summary>
    /// Quit the game.
    /// </summary>
    public void QuitGame()
    {
        // Restores time and volume first, since focus loss may have zeroed the volume and a pause
        // may have stopped time, then returns to the game-mode menu.
        Time.timeScale = 1f;
        m_isPaused = false;
        AudioListener.volume = 1f;
        
        SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.GameQuit, null);

        ReturnToMainMenu();
    }

    /// <summary>
    /// Return to Level Select menus.
    /// </summary>
    public void ReturnToMenus(string loadParam = "")
    {
        //Arrive back to a proper checkpoint
        CheckPointManager.Instance.LevelCompleted();

        // Both modes load the same scene; an empty loadParam falls back to character select in
        // survival and to level select otherwise. Survival saves the runner's inventory, while
        // other modes save GameData.
        SingletonMonoBehaviour<GameData>.Instance.FirstPlayExperience = false;

        if (SurvivalMode)
        {
            m_player.SaveInventory();
            LoadLevel("SurvivalLevel_GD_All", (loadParam != string.Empty) ? loadParam : InterfaceManager.m_screenList.m_characterSelectScreenPath);
        }else{
            SingletonMonoBehaviour<GameData>.Instance.Save();
            LoadLevel("SurvivalLevel_GD_All", (loadParam != string.Empty) ? loadParam : InterfaceManager.m_screenList.m_levelSelectScreenPath);
        }
    }

    /// <summary>
    /// Returns to the main menu.
    /// </summary>
    public void ReturnToMainMenu()
    {
        // Opens the game-mode screen after the menu scene reloads.
        ReturnToMenus( InterfaceManager.m_screenList.m_gameModeScreenPath);
    }

    /// <summary>
    /// Loads the specified level.
    /// </summary>
    /// <param name="LevelToLoad"></param>
    public void LoadLevel(string LevelToLoad, string param = "")
    {
        // transition to the loading screen.
        m_interfaceManager.TransitionScreen(m_interfaceManager.m_screenList.m_loadingScreenPath);
        // The parameter is stored before the request is made, so it is already set when the next
        // scene's Start reads it.
        m_loadLevelParam = param;
        LoadLevelRequest(LevelToLoad);
        SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent( GameEventType.LevelLoadingBegin , null);
    }

    /// <summary>
    /// Game Debug Manipulation
    /// </summary>
    /// <returns></returns>
    public void ActiveInfectedBlood()
    {
        // The debug switches below only write an option when it differs from the requested state.
        if( SingletonMonoBehaviour<GameData>.Instance.Options.InfectedBlood_Struggle == false )
            SingletonMonoBehaviour<GameData>.Instance.Options.InfectedBlood_Struggle = true;
    }

    public void DisableInfectedBlood()
    {
        if( SingletonMonoBehaviour<GameData>.Instance.Options.InfectedBlood_Struggle == true )
            SingletonMonoBehaviour<GameData>.Instance.Options.InfectedBlood_Struggle = false;
    }

    public void ActiveRageSurvivor()
    {
        if( SingletonMonoBehaviour<GameData>.Instance.Options.Rage_GodMode == false )
            SingletonMonoBehaviour<GameData>.Instance.Options.Rage_GodMode = true;
    }

    public void DisableRageSurvivor()
    {
        if( SingletonMonoBehaviour<GameData>.Instance.Options.Rage_GodMode == true )
            SingletonMonoBehaviour<GameData>.Instance.Options.Rage_GodMode = false;
    }

    public void ToggleGodMode()
    {
        // Each toggle flips an option and then announces the change, so listeners can read the new
        // value.
        SingletonMonoBehaviour<GameData>.Instance.Options.GodMode = !SingletonMonoBehaviour<GameData>.Instance.Options.GodMode;
        SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent( GameEventType.GodModeChanged , null );
    }

    public void ToggleStruggle()
    {
        SingletonMonoBehaviour<GameData>.Instance.Options.Struggle = !SingletonMonoBehaviour<GameData>.Instance.Options.Struggle;
        SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent( GameEventType.StruggleModeChanged , null );
    }

    public void ToggleUnlimitedAmmo()
    {
        SingletonMonoBehaviour<GameData>.Instance.Options.UnlimitedAmmo = !SingletonMonoBehaviour<GameData>.Instance.Options.UnlimitedAmmo;
        SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent( GameEventType.UnlimitedAmmoChanged , null );
    }

    public void ToggleOverrideIntensity()
    {
        // Turning the display on copies the current intensity into the override, so it starts from
        // the live value.
        SingletonMonoBehaviour<GameData>.Instance.Options.IntensityDisplay = !SingletonMonoBehaviour<GameData>.Instance.Options.IntensityDisplay;
        if (SingletonMonoBehaviour<GameData>.Instance.Options.IntensityDisplay)
        {
            EncounterManager.OverrideIntensity = EncounterManager.Intensity;
        }
    }

    public void IncreaseIntensity()
    {
    }

    public void DecreaseIntensity()
    {
    }

    public void PlayButtonPressSFX()
    {
        // Plays the shared UI selection sound by its resource path.
        AudioManager.Instance.PlaySound("Audio/UI/Sfx_UI_Gen_Select_Opt_02");
    }
}
