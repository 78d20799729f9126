/*
 * Controls the player actor on top of a state-machine base class keyed on PlayerState. Awake
 * caches sibling components, and Start loads the equipped skin, accessory and weapons from the
 * Inventory, doing so again whenever the inventory changes. Per-frame behaviour is left to the
 * current state. Input methods such as ShootRangedWeapon, ReloadRangedWeapon, SwitchRangedWeapon
 * and UseAccessory check the state's permissions, then start named or item-owned sequences on the
 * CommandManager. Animator parameters pass through the AnimOverrideManager, root motion is applied
 * by hand in OnAnimatorMove, and health, ammo and perk rewards arrive as game events through
 * HandleEvents. FindTarget picks an aim point and sets the spine yaw and pitch that LateUpdate
 * layers over the animated pose.
 */
using System;
using UnityEngine;
using FSM;
using Rust;
using Rust.ObjectPooling;

/// <summary>
/// Many IActor and ICharacter members here return constants: zero durations, a null
/// AwarenessManager, and setters that discard their value.
/// </summary>
public class Controller_Runner : MachineMonoBehaviour<Controller_Runner, PlayerState>, IRecyclable, IActor, ICharacter
{
	/// <summary>
	/// These match the literal values FindTarget writes to the AimState animator parameter: 1 when
	/// the target is ahead, 2 when it is behind, and 3 while a dual-wield burst that began on one
	/// side is still aimed at the other.
	/// </summary>
	public const int AIM_FORWARD = 1;
	public const int AIM_BACKWARD = 2;
	public const int AIM_FOWARD_BACKWARD = 3;
	/// <summary>
	/// Axis locks apply in OnAnimatorMove only while IsRunning is true. A locked axis takes its
	/// value from m_lockedPosition instead of the animator root position, so by default only X
	/// follows root motion.
	/// </summary>
	public bool m_lockPositionX = false;
	public bool m_lockPositionY = true;
	public bool m_lockPositionZ = true;
	public bool m_lockRotation = true;
	/// <summary>
	/// When m_lockRotation is set, running replaces the whole root rotation with these Euler angles
	/// rather than blending with it.
	/// </summary>
	public Vector3 m_lockedPosition = Vector3.zero;
	public Vector3 m_lockedRotation = Vector3.zero;

	/// <summary>
	/// Written to the RUNTYPE animator float in OnGameStarted.
	/// </summary>
	public float m_defaultRun = 0.5f;
	
	public ActorDesc m_desc = null;

	/// <summary>
	/// Distance mark of the last HealthOnDistance perk reward. OnAnimatorMove rewards again once
	/// Game.DistanceTraveled exceeds this mark plus 50, then advances the mark by 50. From 0, a
	/// reward fires past 50 and the next one needs more than 100.
	/// </summary>
	private float m_lastDistanceBonus = 0f;

	/// <summary>
	/// Reset to zero in Awake and Start, and not otherwise changed in this class.
	/// </summary>
	public float m_accessoryDropIncrease = 0f;

	/// <summary>
	/// Set true only at the end of OnInitInventory, after every slot has been read; nothing here
	/// clears it.
	/// </summary>
	[NonSerialized]
	public bool IsInventoryLoaded = false;

	/// <summary>
	/// Reset in Start and raised by the skin's ArmorBonus in OnGameStarted, clamped to the range 0
	/// to 10.
	/// </summary>
	[NonSerialized]
	public float ArmorBonus = 0f;

	/// <summary>
	/// Raised by AddHP, TakeDamage and OnGameStarted with the current and maximum hit points.
	/// TakeDamageNoReaction changes health without raising it.
	/// </summary>
	public event EventHandler<HealthChangedEventArgs> HealthChanged;

	#region Spine Rotation Properties

	/// <summary>
	/// Rotated about its local X by minus SpineRotationAmount in each LateUpdate. While this is
	/// null, neither spine bone is touched.
	/// </summary>
	public Transform m_spine = null;

	/// <summary>
	/// Pitched about its local Y by SpinePitchAmount in LateUpdate, and only when m_spine is also
	/// assigned.
	/// </summary>
	public Transform m_spine2 = null;

	private float m_rotationAmount = 0f;
	
	/// <summary>
	/// Yaw offset in degrees, set by FindTarget within -45 to 45. Because LateUpdate runs after
	/// animation, the offset is added on top of the animated pose every frame rather than
	/// accumulating.
	/// </summary>
	[HideInInspector]
	public float SpineRotationAmount
	{
		get
		{
			return m_rotationAmount;
		}
		set
		{
			m_rotationAmount = value;
		}
	}

	private float m_pitchAmount = 0f;

	/// <summary>
	/// Pitch offset in degrees from FindTarget, within -45 to 45. LateUpdate skips it for
	/// flamethrowers and miniguns unless it is positive.
	/// </summary>
	[HideInInspector]
	public float SpinePitchAmount
	{
		get
		{
			return m_pitchAmount;
		}
		set
		{
			m_pitchAmount = value;
		}
	}

	#endregion

	/// <summary>
	/// How long to wait after a shot before returning to running.
	/// </summary>
	[HideInInspector]
	public float InactiveSprintDelay
	{
		get
		{
			// A positive override on the current weapon's ranged description wins. Zero or a
			// negative value falls back to the 0.75 second default below. The getter requires a
			// current weapon.
			return (CurrentWeapon.Desc as WeaponRangedDesc).m_inactiveSprintDelayOverride > 0f ? (CurrentWeapon.Desc as WeaponRangedDesc).m_inactiveSprintDelayOverride : m_inactiveSprintDelay;
		}
	}

	private float m_inactiveSprintDelay = 0.75f;

	public float TakedownDistance
	{
		get
		{
			return m_desc.m_takedownDistance;
		}
	}

	#region IActor Interface

	public bool IsPlayer
	{
		get
		{
			return true;
		}
	}

	/// <summary>
	/// Assigned by EnterCover. LeaveCover clears IsInCover but leaves this reference set.
	/// </summary>
	public Trigger_Cover CoverTrigger{get;set;}

	private Camera m_mainCamera = null;

	/// <summary>
	/// Finds the object tagged MainCamera on first use and caches its Camera. While none is found
	/// it returns null and searches again on the next call.
	/// </summary>
	public Camera MainCamera
	{
		get
		{
			if (m_mainCamera == null)
			{
				GameObject cameraObject = GameObject.FindGameObjectWithTag("MainCamera");

				if (cameraObject != null)
				{
					Camera camera = cameraObject.GetComponent<Camera>();

					if (camera != null)
					{
						m_mainCamera = camera;
					}
				}
			}

			return m_mainCamera;
		}
	}

	private Skin m_skin = null;

	public Skin CurrentSkin
	{
		get
		{
			return m_skin;
		}
	}

	private Accessory m_accessory = null;

	public Accessory CurrentAccessory
	{
		get
		{
			return m_accessory;
		}
	}

	private WeaponMelee m_meleeWeapon = null;

	private WeaponRanged m_secondaryWeapon = null;

	private WeaponRanged m_primaryWeapon = null;

	private WeaponRanged m_currentWeapon = null;

	/// <summary>
	/// Assigning through this setter draws the weapon and swaps the animator controller.
	/// OnInitInventory writes the field directly and then calls OnCurrentWeaponChanged once itself.
	/// </summary>
	public WeaponRanged CurrentWeapon
	{
		get
		{
			return m_currentWeapon;
		}
		set
		{
			m_currentWeapon = value;
			OnCurrentWeaponChanged();
		}
	}

	/// <summary>
	/// Gives the secondary when the current weapon is the primary, and the primary in every other
	/// case, including when there is no current weapon.
	/// </summary>
	public WeaponRanged NextWeapon
	{
		get 
		{
			return m_currentWeapon == m_primaryWeapon ? m_secondaryWeapon : m_primaryWeapon;
		}
	}

	public WeaponRanged PrimaryWeapon
	{
		get
		{
			return m_primaryWeapon;
		}
	}

	public WeaponRanged SecondaryWeapon
	{
		get
		{
			return m_secondaryWeapon;
		}
	}

	public WeaponMelee MeleeWeapon
	{
		get
		{
			return m_meleeWeapon;
		}
		set
		{
			m_meleeWeapon = value;
		}
	}

	private Accessory m_accessoryPickup = null;

	public Accessory CurrentAccessoryPickup
	{
		get
		{
			return m_accessoryPickup;
		}
	}

	/// <summary>
	/// Recomputed on every read; it is read many times per hit in the perk handlers below.
	/// </summary>
	public CharacterPerkDesc CurrentPerk
	{
		get
		{
			if (CurrentSkin == null)
			{
				return null;
			}

			// A perk exists only once the skin level reaches the number of LevelCosts entries.
			// With three costs, levels 3 and up return the skin's BoostDesc if it is a
			// CharacterPerkDesc; lower levels return null.
			if (CurrentSkin.Level >= CurrentSkin.Desc.LevelCosts.Length)
			{
				CharacterPerkDesc perk = CurrentSkin.BoostDesc as CharacterPerkDesc;

				if(perk != null)
				{
					return perk;
				}
			}

			return null;
		}
	}

	protected Animator m_animator = null;

	protected AnimOverrideManager m_animOverride = null;

	protected StruggleManager m_struggleManager = null;

	protected SlomoManager m_slomoManager = null;

	public Animator Animator
	{
		get
		{
			return m_animator;
		}
	}

	/// <summary>
	/// Always null for the player.
	/// </summary>
	public AwarenessManager AwarenessManager
	{
		get
		{
			return null;
		}
	}

	public StruggleManager StruggleManager
	{
		get
		{
			return m_struggleManager;
		}
	}

	public SlomoManager SlomoManager
	{
		get
		{
			return m_slomoManager;
		}
	}

	/// <summary>
	/// Assigned in Awake from a sibling component. Several methods null-check it, but LateUpdate
	/// and ShootRangedWeapon read CurrentSequence through it directly.
	/// </summary>
	public CommandManager CommandManager { get; private set; }

	public CommandSequence CurrentSequence
	{
		get
		{
			return CommandManager != null ? CommandManager.CurrentSequence : null;
		}
	}

	public AnimatorTagManager AnimatorTagManager { get; private set; }

	private Vector3 m_startPosition = Vector3.zero;
	
	/// <summary>
	/// Counter behind NextShotID, reset to 0 in Awake.
	/// </summary>
	private int m_shotID = 0;

	/// <summary>
	/// Pre-increments, so the first read after Awake returns 1 and every read returns a new value.
	/// Reading it is a side effect.
	/// </summary>
	public int NextShotID
	{
		get
		{
			return ++m_shotID;
		}
	}

	/// <summary>
	/// An exact type match, so a subclass of PlayerState_Dead would not count as dead. Null-safe
	/// before the first state is set.
	/// </summary>
	public bool IsDead
	{
		get
		{
			return State != null && State.GetType() == typeof(PlayerState_Dead);
		}
	}

	public ActorDesc Desc
	{
		get
		{
			return m_desc;
		}
	}

	public bool CustomInterrupt
	{
		get
		{
			return GetAnimatorParameter<bool>(PlayerAnimParameters.CUSTOM_INTERRUPT);
		}
		set
		{
			SetAnimatorParameter<bool>(PlayerAnimParameters.CUSTOM_INTERRUPT, value);
		}
	}

	/// <summary>
	/// Straight-line distance from m_startPosition, not path length. It is separate from
	/// Game.DistanceTraveled, which OnAnimatorMove accumulates frame by frame.
	/// </summary>
	public float DistanceTravelled
	{
		get
		{
			return (transform.position - m_startPosition).magnitude;
		}
	}

	public float GrabDistance
	{
		get
		{
			return m_desc.m_grabDistance;
		}
	}

	private int m_hitPoints = 0;

	public int HitPoints
	{
		get
		{
			return m_hitPoints;
		}
		set
		{
			m_hitPoints = value;
		}
	}

	/// <summary>
	/// Base hit points from the description plus the skin's HealthBonus when a skin is equipped.
	/// For example, 100 base with a bonus of 20 gives 120.
	/// </summary>
	public int MaxHitPoints
	{
		get
		{
			return m_skin != null ? m_desc.m_hitpoints + m_skin.Attributes.HealthBonus : m_desc.m_hitpoints;
		}
	}

	public int DrainDamage
	{
		get
		{
			return 0;
		}
	}

	public int DrainEndurance
	{
		get
		{
			return m_desc.m_drainEndurance;
		}
	}

	public int BiteDamage
	{
		get
		{
			return 0;
		}
	}

	public int BiteEndurance
	{
		get
		{
			return m_desc.m_biteEndurance;
		}
	}

	public float DrainDuration
	{
		get
		{
			return 0f;
		}
	}

	public float BiteDuration
	{
		get
		{
			return 0f;
		}
	}

	/// <summary>
	/// Exact type match on PlayerState_Idle. Unlike IsDead, it needs a current State.
	/// </summary>
	public bool Idle
	{
		get
		{
			return State.GetType() == typeof(PlayerState_Idle);
		}
	}

	/// <summary>
	/// The setter is ignored while a movement override is active. MovementOverride and
	/// ClearMovementOverride drop m_moveOverride before they write.
	/// </summary>
	public int Movement
	{
		get
		{
			return GetAnimatorParameter<int>(PlayerAnimParameters.MOVEMENT);
		}
		set
		{
			if (!m_moveOverride)
			{
				SetAnimatorParameter<int>(PlayerAnimParameters.MOVEMENT, value);
			}
		}
	}

	public int AimState
	{
		get
		{
			return GetAnimatorParameter<int>(PlayerAnimParameters.AIM_STATE);
		}
		set
		{
			SetAnimatorParameter<int>(PlayerAnimParameters.AIM_STATE, value);
		}
	}

	public int MeleeType
	{
		get
		{
			return GetAnimatorParameter<int>(PlayerAnimParameters.MELEE_TYPE);
		}
		set
		{
			SetAnimatorParameter<int>(PlayerAnimParameters.MELEE_TYPE, value);
		}
	}

	public bool Reloading
	{
		get
		{
			return GetAnimatorParameter<bool>(PlayerAnimParameters.RELOADING);
		}
		set
		{
			SetAnimatorParameter<bool>(PlayerAnimParameters.RELOADING, value);
		}
	}

	/// <summary>
	/// While true, writes through the Movement setter are dropped. Set by MovementOverride and
	/// cleared by ClearMovementOverride.
	/// </summary>
	private bool m_moveOverride = false;

	public bool MoveOverride
	{
		get
		{
			return m_moveOverride;
		}
	}

	/// <summary>
	/// Only stored here; this class never reads it.
	/// </summary>
	private bool m_movementLocked = false;

	public bool MovementLocked
	{
		get
		{
			return m_movementLocked;
		}
		set
		{
			m_movementLocked = value;
		}
	}

	private EPlayerMovement m_moveOverrideType = EPlayerMovement.Walk;

	public EPlayerMovement MoveOverrideType
	{
		get
		{
			return m_moveOverrideType;
		}
	}

	public bool Struggling
	{
		get
		{
			return State != null && State.GetType() == typeof(PlayerState_Struggle);
		}
	}

	/// <summary>
	/// Reserve ammo of the current weapon, or 0 when there is none.
	/// </summary>
	public int TotalAmmo
	{
		get
		{
			return m_currentWeapon == null ? 0 : m_currentWeapon.ReserveAmmo;
		}
	}

	private ENPCDeathType m_playerDeathType = ENPCDeathType.Running;

	public ENPCDeathType DeathType
	{
		get
		{
			return m_playerDeathType;
		}
		set
		{
			m_playerDeathType = value;
		}
	}

	private string m_playerCustomType = "";

	public string CustomType
	{
		get
		{
			return m_playerCustomType;
		}
		set
		{
			m_playerCustomType = value;
		}
	}

	private string m_playerObstacleType = "";

	public string ObstacleType
	{
		get
		{
			return m_playerObstacleType;
		}
		set
		{
			m_playerObstacleType = value;

		}
	}

	/// <summary>
	/// Cached in Awake and used by OnAnimatorMove for the per-frame position reads and writes.
	/// </summary>
	private Transform m_transform = null;

	public Transform GetTransform()
	{
		return transform;
	}

	public Vector3 Position
	{
		get
		{
			return transform.position;
		}
	}

	public Quaternion Rotation
	{
		get
		{
			return gameObject.transform.rotation;
		}
	}

	/// <summary>
	/// Requires a current State.
	/// </summary>
	public string GetStateName()
	{
		return State.GetStateName();
	}

	public bool ReloadInterrupted{get;set;}

	public float LockedYPosition{get;set;}

	#endregion

	#region IPooled Interface

	/// <summary>
	/// The pool hooks and the ICharacter lifecycle methods below have empty bodies for the player.
	/// </summary>
	public void OnSpawnFromPool()
	{
		
	}

	public void OnRecycle()
	{
		
	}

	#endregion

	#region ICharacter Interface

	public void Initialize(ActorDesc desc)
	{
		
	}

	public void ResetActor()
	{
		
	}

	public void SuspendActor()
	{
		
	}

	public bool IsInCover { get; set; }

	public bool IsDraggingCover {get;set;}

	/// <summary>
	/// The global:: qualifier picks the CharacterType enum rather than this property, which has the
	/// same name.
	/// </summary>
	public CharacterType CharacterType
	{
		get
		{
			return global::CharacterType.Player;
		}
	}

	/*
	 * The runner is always awake.
	 */

	public float WakeDelay 
	{
		get
		{
			return 0f;
		}
	}

	/// <summary>
	/// The setter discards the value, so WakeDelay stays 0.
	/// </summary>
	public float WakeDelayOverride
	{
		set { }
	}

	/*
	 * The runner is always awake.
	 */
	
	public float WakeDistance
	{
		get
		{
			return m_desc.m_wakeDistance;
		}
	}

	public float WakeDistanceOverride
	{
		set { }
	}

	public GameObject GameObject
	{
		get
		{
			return this.gameObject;
		}
	}

	private Transform m_targetTransform = null;

	/// <summary>
	/// Created on first access as a bare object named Player Target. FindTarget moves it and
	/// parents it to the chosen hit, so the aim point follows that object as it moves.
	/// </summary>
	public Transform TargetTransform
	{
		get
		{
			// If the parent it was attached to is destroyed, this object goes with it. Unity's
			// null comparison then reports null and a new target is created.
			if (m_targetTransform == null)
			{
				m_targetTransform = new GameObject("Player Target").transform;
			}

			return m_targetTransform;
		}
	}

	public void StruggleAttack(ref DamageInfo damageInfo)
	{
	}

	/// <summary>
	/// Caps the heal at the missing amount. With 80 of 100 HP, AddHP(30) gives heal = 20 and HP
	/// ends at 100. If HP already exceeds the maximum, heal is negative and HP is pulled down to
	/// the maximum.
	/// </summary>
	public void AddHP(int health)
	{
		int heal = HitPoints + health <= MaxHitPoints ? health : MaxHitPoints - HitPoints;

		HitPoints += heal;

		if (HealthChanged != null)
		{
			HealthChanged(this, new HealthChangedEventArgs(HitPoints, MaxHitPoints));
		}
	}

	/// <summary>
	/// Damage on a dead player is ignored. The game singleton receives the amount by reference
	/// before the subtraction and may change it, so the applied damage can differ from
	/// DamageAmount.
	/// </summary>
	public void TakeDamage(ref DamageInfo damageInfo)
	{
		if (IsDead)
		{
			return;
		}

		int amount = damageInfo.DamageAmount;

		Game.Instance().OnPlayerTakeDamage(ref amount, damageInfo);

		HitPoints -= amount;

		if (HealthChanged != null)
		{
			HealthChanged(this, new HealthChangedEventArgs(HitPoints, MaxHitPoints));
		}
		
		// The kill is flagged on the caller's DamageInfo, which is passed by reference. Then the
		// dead state is queued through Kill.
		if (HitPoints <= 0)
		{
			damageInfo.VictimKilled = true;

			// A killing bite marks the death as a struggle death and calls the main camera's
			// offset, zoom and rotate methods. The offset uses the negated X of its follow offset.
			if (damageInfo.DamageType == EEnemyDamageType.Bite)
			{
				DeathType = ENPCDeathType.Struggle;

				Vector3 cameraOffset = Game.Instance().MainCamera.m_followOffset;
				
				Game.Instance().MainCamera.OffsetCamera(new Vector3(-cameraOffset.x, 0f, 0f), 2f, null);
				Game.Instance().MainCamera.ZoomCamera(new Vector3(0f, -0.25f, 1.25f), 2f, null);
				Game.Instance().MainCamera.RotateCamera(new Vector3(-10, 0f, 0f), 2f, null);
			}

			// When the struggle attacker's X is greater than the player's, the player turns to
			// face world -X; otherwise the rotation is left as it is.
			if (StruggleManager.Attacker != null)
			{
				if (StruggleManager.Attacker.Position.x > Position.x)
				{
					transform.rotation = Quaternion.LookRotation(Vector3.left);
				}
			}
			Kill();			
		}
	}

	/// <summary>
	/// Subtracts directly, with no dead check, no HealthChanged event and no kill at zero or below.
	/// </summary>
	public void TakeDamageNoReaction(int dmg)
	{
		HitPoints -= dmg;
	}

	/// <summary>
	/// Adds the matching component only when none is present, so repeated triggers do not stack.
	/// Effects not listed are ignored.
	/// </summary>
	public void TakeStatusEffect(EStatusEffect Effect)
	{
		switch (Effect)
		{
		case EStatusEffect.Adrenaline:
			if (!gameObject.GetComponent<StatusEffect_Adrenaline>())
			{
				gameObject.AddComponent<StatusEffect_Adrenaline>();
			}
			break;
		case EStatusEffect.InfectedBlood:
			if (!gameObject.GetComponent<StatusEffect_InfectedBlood>())
			{
				gameObject.AddComponent<StatusEffect_InfectedBlood>();
			}
			break;
		case EStatusEffect.SuriviorRage:
			if (!gameObject.GetComponent<StatusEffect_SurvivorRage>())
			{
				gameObject.AddComponent<StatusEffect_SurvivorRage>();
			}
			break;
		case EStatusEffect.Shockwave:
			if (!gameObject.GetComponent<StatusEffect_Shockwave>())
			{
				gameObject.AddComponent<StatusEffect_Shockwave>();
			}
			break;
		case EStatusEffect.SniperSupport:
			if (!gameObject.GetComponent<StatusEffect_SniperSupport>())
			{
				gameObject.AddComponent<StatusEffect_SniperSupport>();
			}
			break;
		}
	}
	#endregion

	#region Status Effects

	/// <summary>
	/// Paired with OnEvent_EndAdrenaline, which subtracts exactly these amounts. Each catch must be
	/// matched by one end, or the bonuses build up. Primary, secondary and melee weapons must all
	/// be set.
	/// </summary>
	public void OnEvent_CatchAdrenaline()
	{
		SlomoManager.TimeScaleOverride = 0.5f;

		Animator.speed = 1.75f;

		PrimaryWeapon.AccuracyBonus += 10;
		SecondaryWeapon.AccuracyBonus += 10;
		MeleeWeapon.CriticalBonus += 10;
	}

	public void OnEvent_EndAdrenaline()
	{
		SlomoManager.TimeScaleOverride = 1f;

		Animator.speed = 1;

		PrimaryWeapon.AccuracyBonus -= 10;
		SecondaryWeapon.AccuracyBonus -= 10;
		MeleeWeapon.CriticalBonus -= 10;
	}

	public void OnEvent_CatchInfectedBlood()
	{
		Game.Instance().ActiveInfectedBlood();
	}

	public void OnEvent_EndInfectedBlood()
	{
		Game.Instance().DisableInfectedBlood();
	}

	/// <summary>
	/// Paired with OnEvent_EndSurvivorRage, which removes the same +20 accuracy and +200 critical
	/// bonuses and turns the game-wide rage off.
	/// </summary>
	public void OnEvent_CatchSurvivorRage()
	{
		PrimaryWeapon.AccuracyBonus += 20;
		SecondaryWeapon.AccuracyBonus += 20;
		MeleeWeapon.CriticalBonus += 200;
		Game.Instance().ActiveRageSurvivor();
	}

	public void OnEvent_EndSurvivorRage()
	{
		PrimaryWeapon.AccuracyBonus -= 20;
		SecondaryWeapon.AccuracyBonus -= 20;
		MeleeWeapon.CriticalBonus -= 200;
		Game.Instance().DisableRageSurvivor();
	}

	#endregion

	#region NPC States

	/// <summary>
	/// how close before the player is struggled.
	/// </summary>
	/// <value>The struggle distance.</value>
	public float StruggleDistance
	{
		get
		{
			return -1;
		}
	}

	/// <summary>
	/// The setter discards the value, so the getter always returns 0.
	/// </summary>
	public float TimeOfDeath
	{
		get
		{
			return 0f;
		}
		set
		{
			
		}
	}

	public EIdleType IdleType
	{
		get
		{
			return EIdleType.None;
		}
		set
		{
			
		}
	}

	#endregion



	/// <summary>
	/// Called when the component awakes. Typically before the scene is loaded.
	/// </summary>
	protected override void Awake()
	{
		// Every animator-parameter property goes through m_animOverride, so an AnimOverrideManager
		// must sit on the same GameObject. A missing Inventory is only logged here, but Start and
		// OnInitInventory go on to use it.
		m_transform = transform;

		m_animator = GetComponent<Animator>();

		m_animOverride = GetComponent<AnimOverrideManager>();

		m_struggleManager = GetComponent<StruggleManager>();

		m_slomoManager = GetComponent<SlomoManager>();

		Inventory inventory = GetComponent<Inventory>();

		if (inventory == null)
		{
			Debug.LogError("ERROR Controller_Runner::Awake Unable to access Inventory component."); 
		}

		CommandManager = GetComponent<CommandManager>();

		AnimatorTagManager = GetComponent<AnimatorTagManager>();

		// reset the shots for this level
		m_shotID = 0;

		m_lastDistanceBonus = 0f;

		m_accessoryDropIncrease = 0f;
	}


	/// <summary>
	/// Called when the component starts. Typically after the scene is loaded.
	/// </summary>
	protected override void Start ()
	{	
		// Awake has already cached components. base.Start runs first so the state machine is ready
		// before NextState is assigned at the end.
		base.Start();

		// OnInitInventory has not run yet at this point, so m_skin is still null on the first
		// Start and only base hit points apply. OnGameStarted resets health to the full
		// MaxHitPoints, skin bonus included.
		HitPoints = MaxHitPoints;

		ArmorBonus = 0f;

		m_accessoryDropIncrease = 0f;

		m_lastDistanceBonus = 0f;

		Inventory inventory = GetComponent<Inventory>();

		if (inventory == null)
		{
			Debug.LogError("ERROR Controller_Runner::Start Unable to access Inventory component."); 
		}

		// Subscribing before the direct call means every later inventory change re-runs
		// OnInitInventory. The direct call loads the current equipment now.
		inventory.OnInventoryChanged += OnInitInventory;

		OnInitInventory();
		
		if (Game.Instance() != null)
		{
			// Removed again in OnDisable. StartingPoint records where the player began.
			Game.Instance().InterfaceManager.LevelCompleteEvent += OnLevelComplete;

			Game.Instance().StartingPoint = transform.position;
		}

		NextState = new PlayerState_Idle();
	}

	/// <summary>
	/// Re-reads every equipment slot, so it can run any number of times. The SpecialWeapon slot
	/// fills m_secondaryWeapon.
	/// </summary>
	protected void OnInitInventory ()
	{
		Inventory inventory = GetComponent<Inventory>();

		if (inventory == null)
		{
			Debug.LogError("ERROR Controller_Runner::Start Unable to access Inventory component.");
		}
		
		m_skin = inventory.GetEquippedItem(EEquipmentSlot.Skin) as Skin;
		m_accessory = inventory.GetEquippedItem(EEquipmentSlot.Accessory) as Accessory;
		m_meleeWeapon = inventory.GetEquippedItem(EEquipmentSlot.MeleeWeapon) as WeaponMelee;
		m_primaryWeapon = inventory.GetEquippedItem(EEquipmentSlot.PrimaryWeapon) as WeaponRanged;
		m_secondaryWeapon = inventory.GetEquippedItem(EEquipmentSlot.SpecialWeapon) as WeaponRanged;

		if (CheckPointManager.Instance.CheckPointData != null)
		{
			// placeholder
		}
	
		// StartWithSecondary decides which ranged weapon becomes current and sheathes the other.
		// If the preferred weapon is missing, m_currentWeapon keeps its earlier value.
		if (inventory.StartWithSecondary)
		{
			if (m_primaryWeapon != null)
			{
				m_primaryWeapon.SheathWeapon();
			}

			if (m_secondaryWeapon != null)
			{
				m_currentWeapon = m_secondaryWeapon;
			}
		}
		else
		{
			if (m_primaryWeapon != null)
			{
				m_currentWeapon = m_primaryWeapon;
			}
			
			if (m_secondaryWeapon != null)
			{
				m_secondaryWeapon.SheathWeapon();
			}
		}

		// Needed because m_currentWeapon was assigned without the CurrentWeapon setter.
		OnCurrentWeaponChanged();

		IsInventoryLoaded = true;
	}

	/// <summary>
	/// Draws the weapon, then switches the animator controller to the weapon's named override.
	/// SetAnimOverride ignores an empty name, and the method does nothing when there is no current
	/// weapon.
	/// </summary>
	protected void OnCurrentWeaponChanged()
	{
		if (m_currentWeapon != null)
		{
			m_currentWeapon.DrawWeapon(true);
			SetAnimOverride(m_currentWeapon.AnimOverride);
		}
	}

	/// <summary>
	/// The order matters. The inventory is re-initialised before weapons and accessories get their
	/// game-start calls, and the skin bonuses are applied after them. This requires the skin, the
	/// melee weapon and the primary weapon to be set.
	/// </summary>
	protected virtual void OnGameStarted()
	{
		// health will reset now											
		HitPoints = MaxHitPoints;

		if (HealthChanged != null)
		{
			HealthChanged(this, new HealthChangedEventArgs(HitPoints, MaxHitPoints));
		}
		
		Inventory inventory = GetComponent<Inventory>();

		if (inventory == null)
		{
			Debug.LogError("ERROR Controller_Runner::Start Unable to access Inventory component.");
			return;
		}

		inventory.ReInit();

		FindNewAccessoryPickup();

		// The true argument includes inactive children, so sheathed or hidden weapons are reset
		// too.
		WeaponBehaviour[] weapons = GetComponentsInChildren<WeaponBehaviour>(true);

		foreach (WeaponBehaviour weapon in weapons)
		{
			weapon.OnWeaponGameStart();
		}

		AccessoryBehavior[] accessories = GetComponentsInChildren<AccessoryBehavior>(true);
		
		foreach (AccessoryBehavior accessory in accessories)
		{
			accessory.OnAccessoryGameStart();
		}

		MeleeWeapon.CriticalBonus += m_skin.Attributes.MeleeBonus;
		// The skin armor is added to the current ArmorBonus and clamped: 8 plus 5 gives 10.
		ArmorBonus = Mathf.Clamp(ArmorBonus + m_skin.Attributes.ArmorBonus, 0f, 10f);

		// starting ammo bonus

		ItemAmountEvent data = new ItemAmountEvent();

		// Sent as an IncreaseAmmo event, the type HandleEvents passes to AddAmmo. There it matches
		// the primary weapon and, since Reserve is true, goes to the reserve.
		data.Item = PrimaryWeapon;
		data.Amount = m_skin.Attributes.StartingAmmoBonus;
		data.Reserve = true;

		SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.IncreaseAmmo, data);

		m_animator.SetFloat(PlayerAnimParameters.RUNTYPE, m_defaultRun);

		// 0 is none of the aim values 1 to 3 that FindTarget writes.
		AimState = 0;
	}

	/// <summary>
	/// Mirrors the start-of-game loop in OnGameStarted, inactive children included; health and skin
	/// bonuses are not touched here.
	/// </summary>
	protected virtual void OnGameEnded()
	{
		// Reset character variables
		
		WeaponBehaviour[] weapons = GetComponentsInChildren<WeaponBehaviour>(true);

		foreach (WeaponBehaviour weapon in weapons)
		{
			weapon.OnWeaponGameEnded();
		}
		
		AccessoryBehavior[] accessories = GetComponentsInChildren<AccessoryBehavior>(true);
		
		foreach (AccessoryBehavior accessory in accessories)
		{
			accessory.OnAccessoryGameEnded();
		}
	}

	/// <summary>
	/// Called every frame.
	/// 
	/// This will re-direct to the states update routine, so we don't have
	/// to handle it in the Runner itself.
	/// </summary>
	protected override void Update ()
	{
		base.Update();
	}

	/// <summary>
	/// Runs after the animator each frame, so the spine rotations below land on top of the freshly
	/// animated pose.
	/// </summary>
	protected void LateUpdate()
	{
		// MP performs additional rotation in it's command manager/animation.
		if (CommandManager.CurrentSequence != null &&
		    CommandManager.CurrentSequence.Current is UseChainsawCommand)
		{
			return;
		}

		// Both rotations are relative to the current local pose of the bone.
		if (m_spine != null)
		{
			m_spine.Rotate(new Vector3(-m_rotationAmount, 0f, 0f));

			if (CurrentWeapon != null)
			{
				// && binds tighter than ||, so spine2 pitches for any weapon other than a
				// flamethrower or minigun, and for those two only when the pitch is positive.
				if (CurrentWeapon.WeaponType != EWeaponType.FlameThrower &&
				    CurrentWeapon.WeaponType != EWeaponType.Minigun ||
				    m_pitchAmount > 0f)
				{
					m_spine2.Rotate(new Vector3(0f, m_pitchAmount, 0f));
				}
			}
		}
	}
	
	/// <summary>
	/// Called when the animator component is moved as a result of root motion.
	/// 
	/// This will only when properly enabled in the animator component and used
	/// typically for 3rd person characters, but can also be used for control 
	/// over cinmatics.
	/// </summary>
	private void OnAnimatorMove()
	{
		// Defining OnAnimatorMove stops Unity from applying root motion itself. Every root-motion
		// movement of the player is written by this method.
		Vector3 position = m_animator.rootPosition;
		Vector3 rotation = m_animator.rootRotation.eulerAngles;

		// Until a state is active the transform is left untouched.
		if (State == null)
		{
			return;
		}

		if (IsRunning())
		{
			if (m_lockPositionX)
			{
				position.x = m_lockedPosition.x;
			}

			if (m_lockPositionY)
			{
				position.y = m_lockedPosition.y;
			}

			if (m_lockPositionZ)
			{
				position.z = m_lockedPosition.z;
			}

			if (m_lockRotation)
			{
				rotation = m_lockedRotation;
			}
		}

		// In cover, Y and Z stay at the current transform values, so only X root motion applies.
		if (IsInCover)
		{
			position.y = m_transform.position.y;
			position.z = m_transform.position.z;
		}

		// Distance accumulates only while the game runs and the player is not struggling. It
		// measures this frame's movement after the locks, so locked axes add nothing.
		if (Game.Instance().GameRunning && State.GetType() != typeof(PlayerState_Struggle))
		{
			Game.Instance().DistanceTraveled += (position - m_transform.position).magnitude;

			// At most one reward per frame. If distance jumps past several marks at once, the mark
			// catches up by 50 per frame.
			if (CurrentPerk != null && CurrentPerk.HealthOnDistance && Game.Instance().DistanceTraveled > (m_lastDistanceBonus+50f))
			{
				RewardPerk(transform);
				m_lastDistanceBonus += 50f;
			}
		}
		
		// Written last, after the distance measurement, which needs the old position.
		m_transform.position = position;
		m_transform.eulerAngles = rotation;
	}

	/// <summary>
	/// Called when the component is enabled to perform setup operations
	/// leftover that need to happen after all objects initialized.
	/// </summary>
	protected void OnEnable()
	{
		// Removing before adding keeps a single subscription even when OnEnable runs more than
		// once.
		if (SingletonMonoBehaviour<GameEventManager>.Instance != null)
		{
			SingletonMonoBehaviour<GameEventManager>.Instance.BroadcastGameEvent -= HandleEvents;
			SingletonMonoBehaviour<GameEventManager>.Instance.BroadcastGameEvent += HandleEvents;
		}
	}

	/// <summary>
	/// Called when the component is disabled to perform cleanup operations leftover
	/// that need to happen before all objects can be destroyed.
	/// </summary>
	protected void OnDisable()
	{
		if (SingletonMonoBehaviour<GameEventManager>.Instance != null)
		{
			SingletonMonoBehaviour<GameEventManager>.Instance.BroadcastGameEvent -= HandleEvents;
		}

		if (Game.Instance() != null)
		{
			Game.Instance().InterfaceManager.LevelCompleteEvent -= OnLevelComplete;
		}
	}
	
	
	/// <summary>
	/// Clears the flag first so the Movement setter accepts the write of 2.
	/// </summary>
	public void ClearMovementOverride()
	{
		m_moveOverride = false;
		
		Movement = 2;
	}
	
	/// <summary>
	/// Drops the override so the Movement setter takes the new value, then sets it again. Later
	/// Movement writes are ignored until ClearMovementOverride.
	/// </summary>
	public void MovementOverride(EPlayerMovement MovementType)
	{
		m_moveOverride = false;
		m_moveOverrideType = MovementType;
		Movement = (int)m_moveOverrideType;
		m_moveOverride = true;
	}
	
	/// <summary>
	/// Sets an animator parameter directly.
	/// </summary>
	/// <param name="Hash">
	/// Animation Parameter int hash. Use PlayerAnimParam 
	/// for player specific parameters.
	/// </param>
	/// <param name="Value">
	/// Value.
	/// </param>
	public void SetAnimatorParameter<T>(int Hash, T Value)
	{
		// Parameter reads and writes go through AnimOverrideManager. TriggerAnimation, EnterCover,
		// LeaveCover and OnGameStarted use m_animator directly instead.
		m_animOverride.SetAnimParameter<T>(Hash, Value);
	}
	
	/// <summary>
	/// Gets the animator parameter.
	/// </summary>
	/// <returns>
	/// The animator parameter.
	/// </returns>
	/// <param name='Hash'>
	/// Hash.
	/// </param>
	public T GetAnimatorParameter<T>(int Hash)
	{
		return m_animOverride.GetAnimParameter<T>(Hash);
	}
	
	public void SetLayerWeight(int Layer, float Weight)
	{
		m_animOverride.SetLayerWeight(Layer, Weight);
	}
	
	public float GetLayerWeight(int Layer)
	{
		return m_animOverride.GetLayerWeight(Layer);
	}

	/// <summary>
	/// Null or empty names, or a missing AnimOverrideManager, leave the current controller in
	/// place.
	/// </summary>
	public void SetAnimOverride(string overrideName)
	{
		if (!string.IsNullOrEmpty(overrideName) && m_animOverride != null)
		{
			m_animOverride.SetControllerFromName(overrideName);
		}
	}
	
	#region Commands
	/*
	 * Award Ammo
	 * 
	 * Pass the ammo amount to the gun to add to reserve.
	 * 
	   Used to add ammo from pickups.
	*/
	
	public void AwardAmmo(int amount, AmmoLocation location)
	{
		// Maps the location to an item. Only CurrentClip targets the clip; every other location
		// goes to reserve, and AccessoryPickup also raises ShowAccessoryPickup. A location not
		// listed leaves the item null.
		bool reserve = true;
		Item item = null;

		switch (location)
		{
			case AmmoLocation.CurrentReserve:
			item = m_currentWeapon;
			break;
			case AmmoLocation.PrimaryWeapon:
			item = m_primaryWeapon;
			break;
			case AmmoLocation.SecondaryWeapon:
			item = m_secondaryWeapon;
			break;
			case AmmoLocation.Accessory:
			item = m_accessory;
			break;
			case AmmoLocation.AccessoryPickup:
			item = m_accessoryPickup;
			SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.ShowAccessoryPickup, null);
			break;
			case AmmoLocation.CurrentClip:
			item = m_currentWeapon;
			reserve = false;
			break;
		}
		
		// Goes out as an EarnedAmmo event. This class's HandleEvents has no EarnedAmmo case, so it
		// does not add the ammo itself.
		SendEarnedAmmoEvent(item, amount, reserve);
	}

	/// <summary>
	/// Does nothing when no GameEventManager exists.
	/// </summary>
	private void SendEarnedAmmoEvent(Item item, int amount, bool reserve)
	{
		if (SingletonMonoBehaviour<GameEventManager>.Instance != null)
		{
			ItemAmountEvent data = new ItemAmountEvent();
			data.Item = item;
			data.Amount = amount;
			data.Reserve = reserve;
			SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.EarnedAmmo, data);
		}
	}

	/// <summary>
	/// Only acts in survival mode, and is reached from HandleEvents on GameQuit. Weapons and the
	/// accessory are trimmed through their own methods.
	/// </summary>
	public void ShaveOffExtraAmmo()
	{
		if (Game.Instance().SurvivalMode)
		{
			if (PrimaryWeapon != null)
			{
				PrimaryWeapon.ShaveOffExtraAmmo();
			}
			
			if (SecondaryWeapon != null)
			{
				SecondaryWeapon.ShaveOffExtraAmmo();
			}
			
			if (CurrentAccessory != null)
			{
				CurrentAccessory.ShaveOffExtraItems();
			}

			// The random pickup is emptied and also taken out of its equipment slot.
			if (CurrentAccessoryPickup != null)
			{
				CurrentAccessoryPickup.Empty();

				Inventory inventory = GetComponent<Inventory>();

				if (inventory != null)
				{
					inventory.RemoveEquippedItem(EEquipmentSlot.AccessoryPickup, -1, false);
				}
			}
		}
	}

	/// <summary>
	/// Finds the target by reference against the cached slots, so an item that is not currently
	/// equipped is only logged. Null data or a null item is logged and skipped.
	/// </summary>
	private void AddAmmo(ItemAmountEvent data)
	{
		if (data == null || data.Item == null)
		{
			Debug.LogWarning("Adding ammo to an null item!");
			return;
		}

		// For weapons, Reserve chooses GiveAmmo over FillClip.
		if (data.Item == m_primaryWeapon)
		{
			if (data.Reserve)
			{
				m_primaryWeapon.GiveAmmo(data.Amount);
			}
			else
			{
				m_primaryWeapon.FillClip(data.Amount);
			}

		}
		else if (data.Item == m_secondaryWeapon)
		{
			if (data.Reserve)
			{
				m_secondaryWeapon.GiveAmmo(data.Amount);
			}
			else
			{
				m_secondaryWeapon.FillClip(data.Amount);
			}
		}
		else if (data.Item == m_accessory)
		{
			// Accessories add to Quantity whatever Reserve says.
			m_accessory.Quantity += data.Amount;
		}
		else if (data.Item == m_accessoryPickup)
		{
			m_accessoryPickup.Quantity += data.Amount;
		}
		else
		{
			Debug.LogWarning("Adding ammo to an invalid item: " + data.Item.Name);
		}
	}

	/// <summary>
	/// Called from OnGameStarted after the inventory is re-initialised. Without an Inventory, or
	/// with no accessory left unequipped, the previous pickup reference is kept or set to null.
	/// </summary>
	public void FindNewAccessoryPickup()
	{
		Inventory inventory = GetComponent<Inventory>();
		
		if (inventory != null)
		{
			m_accessoryPickup = inventory.GetRandomAccessoryNotEquipped() as Accessory;

			if (m_accessoryPickup != null)
			{
				// Starts empty. It only gains uses through ammo awarded to
				// AmmoLocation.AccessoryPickup.
				m_accessoryPickup.Quantity = 0;
				inventory.EquipAccessoryPickup(m_accessoryPickup);
				SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.NewRandomAccessoryPickup, null);
			}
		}

	}

	/// <summary>
	/// Returns null when there is no Inventory, no item in the Boost slot, or a description that is
	/// not a BoostDesc.
	/// </summary>
	public BoostDesc GetBoostDesc()
	{
		Inventory inventory = GetComponent<Inventory>();
		
		if (inventory != null)
		{
			Item item = inventory.GetEquippedItem(EEquipmentSlot.Boost);

			if (item != null)
			{
				return item.Desc as BoostDesc;
			}
		}

		return null;
	}
	/*
	 * Play Custom Animation
	 */
	
	public bool PlayCustomAnimation(string CustomAnimation, bool Interruptible = false)
	{
		// Refuses while dead or struggling. Otherwise it starts the command sequence named Custom
		// and reports true.
		if (IsDead)
		{
			return false;
		}
		
		if (Struggling)
		{
			return false;
		}

		if (CommandManager != null)
		{
			CommandManager.DoCommandSequence("Custom", false, false);
		}

		return true;
	}
	
	/*
	 * Reload Ranged Weapon
	 * 
	 * Primary or secondary weapon will be reloaded (if one or both can be).
	 */
	
	public bool ReloadRangedWeapon()
	{
		// All four checks must hold, and the Reloading animator flag keeps a reload in progress
		// from being restarted.
		if (State.AllowReloadRangedWeapon() && m_currentWeapon != null && m_currentWeapon.CanReload() && !Reloading)
		{
			if (CommandManager != null)
			{
				CommandManager.DoCommandSequence("Reload", false, false);
			}

			return true;
		}

		return false;
	}
	
	/*
	 * Shoot Ranged Weapon
	 * 
	 * Primary or Secondary, player will shoot their stuff.
	 */
	
	public bool ShootRangedWeapon(Vector3 screenPos)
	{
		// Needs the state's permission, a current weapon and a camera, because FindTarget projects
		// through MainCamera.
		if (State.AllowFireRangedWeapon() && m_currentWeapon != null && MainCamera != null)
		{
			// if player is chainsawing - ignore all other fires...
			if (CommandManager.CurrentSequence != null && CommandManager.CurrentSequence.Current is UseChainsawCommand)
				return false;

			// With an empty weapon, a reload is tried first, then a switch if either ranged weapon
			// can still be used. Both paths return false, so no shot is reported.
			if (!m_currentWeapon.CanFire())
			{
				if (m_currentWeapon.CanReload())
				{
					ReloadRangedWeapon();
					return false;
				}
				
				if ((PrimaryWeapon != null && PrimaryWeapon.CanUse()) || (SecondaryWeapon != null && SecondaryWeapon.CanUse()))
				{
					SwitchRangedWeapon();
					return false;
				}
			}
			
			else
			{
				// The target and AimState are set before the weapon's sequence starts, so the
				// sequence sees the new aim.
				FindTarget(screenPos);
				GlobalMessenger.Broadcast("OnPlayerFire");

				CommandSequence sequence = m_currentWeapon.CommandSequence;

				if (CommandManager != null)
				{
					return CommandManager.DoCommandSequence(sequence, false);
				}
			}
		}

		return false;
	}

	public void FindTarget(Vector3 screenPos)
	{
		// The ray starts at the camera through the screen point, so targets are chosen as the
		// player sees them.
		Ray ray = MainCamera.ScreenPointToRay(screenPos);

		RaycastHit[] hits;

		float touchRadius = 0f; 

		if (Game.Instance() != null)
		{
			if (Game.Instance().Settings != null)
			{
				touchRadius =  Game.Instance().Settings.TouchRadius;
			}
		}

		// A positive TouchRadius from settings widens the pick into a sphere cast; otherwise a
		// thin ray is used. Both return every hit, with no ordering relied on below.
		if (touchRadius > 0f)
		{
			hits = Physics.SphereCastAll(ray, touchRadius);
		}
		else
		{
			hits = Physics.RaycastAll(ray);
		}

		bool found = false;

		float bestPriority = 0f;
		
		float nearestDistance = 10000f;

		for (int i=0; i<hits.Length; i++)
		{
			float weight = 0f;

			RaycastHit hit = hits[i];

			// The player, weapons and trigger or damage-trigger colliders are skipped so they can
			// never become aim targets.
			Controller_Runner player = hit.collider.GetComponent<Controller_Runner>();

			if (player != null)
			{
				continue;
			}

			WeaponBehaviour weapon = hit.collider.GetComponent<WeaponBehaviour>();

			if (weapon != null)
			{
				continue;
			}

			Trigger_Base trigger = hit.collider.GetComponent<Trigger_Base>();
			
			if (trigger != null)
			{
				continue;
			}

			UnityEventTrigger unityTrigger = hit.collider.GetComponent<UnityEventTrigger>();
			
			if (unityTrigger != null)
			{
				continue;
			}

			DamageTrigger damageTrigger = hit.collider.GetComponent<DamageTrigger>();
			
			if (damageTrigger != null)
			{
				continue;
			}

			// Highest weights for zombie head
			if (hit.collider.gameObject.layer == LayerMask.NameToLayer("Enemy"))
			{
				// Weights: enemy 3, enemy head 4, enemy legs 2.5, destructible 2 or 3 with a
				// status effect, NPC layer 1, anything else 0.1. If a ray crosses an enemy head
				// and a status destructible, the head at 4 wins over 3.
				weight = 3f; 

				if (hit.collider.gameObject.tag == "ColliderHead")
				{
					weight += 1f;
				}
				else if (hit.collider.gameObject.tag == "ColliderLegs")
				{
					weight -= 0.5f;
				}
			}
			else if (hit.collider.gameObject.tag == "Destructible")
			{
				weight = 2f;

				if (hit.collider.gameObject.GetComponent<Destructible_StatusEffect>())
				{
					weight += 1f;
				}
			}
			else if (hit.collider.gameObject.layer == LayerMask.NameToLayer("NPC"))
			{
				weight = 1f;
			}
			else
			{
				weight = 0.1f;
			}

			// A strictly higher weight always wins. An equal weight wins only when its hit point
			// is closer to the player by squared distance. Every weight is at least 0.1, so the
			// first kept hit always takes the else branch.
			if (weight >= bestPriority)
			{
				if (weight == bestPriority)
				{
					float newDistance = (hit.point - transform.position).sqrMagnitude;

					if (newDistance < nearestDistance)
					{
						bestPriority = weight;
						nearestDistance = newDistance;
						TargetTransform.position = hit.point;
						TargetTransform.parent = hit.transform;
						found = true;
					}
				}
				else
				{
					bestPriority = weight;
					nearestDistance = (hit.point - transform.position).sqrMagnitude;
					// Parenting to the hit transform keeps the aim point attached to that object.
					TargetTransform.position = hit.point;
					TargetTransform.parent = hit.transform;
					found = true;
				}
			}
		}
		
		// When nothing qualifies, the target sits 10 units ahead of the player and is detached.
		if (!found)
		{
			TargetTransform.position = transform.position + transform.forward * 10f;
			TargetTransform.parent = null;
			Debug.Log("No Target Found");

		}
	
		Debug.DrawLine(ray.origin, TargetTransform.position, Color.yellow, 3f);

		// Player Aim State
		EAimState aimState = EAimState.Forward;

		// p2t runs from a point 0.6 above the player's pivot to the target. Its sign against
		// forward decides between front and back aim.
		Vector3 p2t = TargetTransform.position - (transform.position + new Vector3(0, 0.6f, 0));
		
		float dotProduct = Vector3.Dot(p2t, transform.forward);
		
		// Non-dual weapons get 1 ahead and 2 behind. A dual automatic takes a new aim direction
		// only at the start of a burst, when zero rounds have been fired.
		if (dotProduct >= 0f)
		{
			// State 3 holds while the burst's stored direction is the other side and fewer than 4
			// rounds are out. It ends once the direction matches this side or 4 rounds have fired.
			if (CurrentWeapon.DualWielding)
			{
				if ((CurrentWeapon.WeaponBehaviour as DualAutomatic).RoundsFiredInBurst == 0)
				{
					(CurrentWeapon.WeaponBehaviour as DualAutomatic).SetAimDirection(aimState);
				}

				if ((CurrentWeapon.WeaponBehaviour as DualAutomatic).LastAimDirection == EAimState.Backward && (CurrentWeapon.WeaponBehaviour as DualAutomatic).RoundsFiredInBurst < 4)
				{
					AimState = 3;
				}
				else if (AimState == 3)
				{
					if ((CurrentWeapon.WeaponBehaviour as DualAutomatic).LastAimDirection == EAimState.Forward || (CurrentWeapon.WeaponBehaviour as DualAutomatic).RoundsFiredInBurst >= 4)
					{
						AimState = 1;
					}
				}
				else
				{
					AimState = 1;
				}
			}
			else
			{
				AimState = 1;
			}
		}
		else
		{
			aimState = EAimState.Backward;

			// Mirror of the forward case. If a burst started forward and the target moves behind
			// after 2 rounds, AimState is 3; at round 4 it drops to 2.
			if (CurrentWeapon.DualWielding)
			{
				if ((CurrentWeapon.WeaponBehaviour as DualAutomatic).RoundsFiredInBurst == 0)
				{
					(CurrentWeapon.WeaponBehaviour as DualAutomatic).SetAimDirection(aimState);
				}
				
				if ((CurrentWeapon.WeaponBehaviour as DualAutomatic).LastAimDirection == EAimState.Forward && (CurrentWeapon.WeaponBehaviour as DualAutomatic).RoundsFiredInBurst < 4)
				{
					AimState = 3;
				}
				else if (AimState == 3)
				{
					if ((CurrentWeapon.WeaponBehaviour as DualAutomatic).LastAimDirection == EAimState.Backward || (CurrentWeapon.WeaponBehaviour as DualAutomatic).RoundsFiredInBurst >= 4)
					{
						AimState = 2;
					}
				}
				else
				{
					AimState = 2;
				}
			}
			else
			{
				AimState = 2;
			}
		}
		
		// Yaw is the horizontal angle between facing, or reversed facing when aiming back, and the
		// target, clamped to 45 degrees. The cross product's y sets the sign, so targets to the
		// left and right get opposite signs; one 60 degrees off gives ±45.
		float lookAmount = 0f;
		float pitchAmount = 0f;

		if (aimState == EAimState.Forward)
		{
			Vector3 lookAtPosition = 	p2t;

			lookAtPosition.y = 0f;
			
			lookAmount = Vector3.Angle(transform.forward, lookAtPosition.normalized);
			lookAmount = Mathf.Clamp(lookAmount, 0f, 45f);
			lookAmount *= Mathf.Sign(Vector3.Cross(transform.forward, lookAtPosition).y);

			// Pitch compares forward raised by 0.6 with forward raised by the target's absolute
			// world Y, clamped to 0 to 45 and signed by the cross product's z.
			Vector3 a = transform.forward + new Vector3(0f, 0.6f, 0f);
			Vector3 b = transform.forward + new Vector3(0f, TargetTransform.position.y, 0f);

			pitchAmount = Vector3.Angle(a.normalized, b.normalized);
			pitchAmount = Mathf.Clamp(pitchAmount, 0f, 45f);
			pitchAmount *= Mathf.Sign(Vector3.Cross(a.normalized, b.normalized).z);
		}
		else
		{
			Vector3 lookAtPosition = 	p2t;

			lookAtPosition.y = 0f;
			
			lookAmount = Vector3.Angle(-transform.forward, lookAtPosition.normalized);
			lookAmount = Mathf.Clamp(lookAmount, 0f, 45f);
			lookAmount *= Mathf.Sign(Vector3.Cross(-transform.forward, lookAtPosition).y);

			Vector3 a = transform.forward + new Vector3(0f, 0.6f, 0f);
			Vector3 b = transform.forward + new Vector3(0f, TargetTransform.position.y, 0f);

			pitchAmount = Vector3.Angle(a.normalized, b.normalized);
			pitchAmount = Mathf.Clamp(pitchAmount, 0f, 45f);
			pitchAmount *= Mathf.Sign(Vector3.Cross(a.normalized, b.normalized).z);

			// When aiming back, the pitch sign flips for every weapon except handguns and dual
			// automatics at AimState 3, and flips again when running. A running shotgun aiming
			// back therefore keeps the original sign.
			if (m_currentWeapon.WeaponType != EWeaponType.Handgun)
			{
				if ((m_currentWeapon.WeaponType != EWeaponType.DualAutomatic) || (AimState != 3))
				{
					pitchAmount *= -1;
				}
			}

			if (Movement == (int)EPlayerMovement.Run)
			{
				pitchAmount *= -1;
			}
		}

		// Only Automatic and FlameThrower behaviours report FiredARound. For any other behaviour
		// this is false.
		bool firedARound = (CurrentWeapon.WeaponBehaviour is Automatic && (CurrentWeapon.WeaponBehaviour as Automatic).FiredARound) ||
		                   (CurrentWeapon.WeaponBehaviour is FlameThrower && (CurrentWeapon.WeaponBehaviour as FlameThrower).FiredARound);

		// Without a fired round the angles are assigned at once. Otherwise they go through the
		// eased calls below, and a flamethrower or minigun never passes on a non-positive pitch.
		if (!firedARound)
		{
			SpineRotationAmount = lookAmount;
			SpinePitchAmount = pitchAmount;

			Go.killAllTweensWithTarget(this);
		}
		else
		{
			Go.to(this, 0.2f, new GoTweenConfig().floatProp("SpineRotationAmount", lookAmount).setEaseType(GoEaseType.SineInOut));

			if (CurrentWeapon.WeaponType == EWeaponType.FlameThrower || CurrentWeapon.WeaponType == EWeaponType.Minigun)
			{
				if (pitchAmount > 0f)
				{
					Go.to(this, 0.2f, new GoTweenConfig().floatProp("SpinePitchAmount", pitchAmount).setEaseType(GoEaseType.SineInOut));
				}
			}
			else
			{
				Go.to(this, 0.2f, new GoTweenConfig().floatProp("SpinePitchAmount", pitchAmount).setEaseType(GoEaseType.SineInOut));
			}
		}
		
		// The delay is 1 for flamethrowers and miniguns and 0.5 otherwise. It is the delay on the
		// calls that bring both spine values back to 0.
		float shotDelay = 0.5f;
		
		if (CurrentWeapon.WeaponType == EWeaponType.FlameThrower || CurrentWeapon.WeaponType == EWeaponType.Minigun)
		{
			shotDelay = 1f;
		}
		
		Go.to(this, 0.5f, new GoTweenConfig().floatProp("SpineRotationAmount", 0f).setEaseType(GoEaseType.SineInOut).setDelay(shotDelay));
		Go.to(this, 0.5f, new GoTweenConfig().floatProp("SpinePitchAmount", 0f).setEaseType(GoEaseType.SineInOut).setDelay(shotDelay));
	}

	/*
	 * Use accessory
	 * 
	 * Specialized accessory usage.
	 */
	
	public bool UseAccessory(bool useAccessoryPickup = false)
	{
		// Selects the equipped accessory or the random pickup; the selected one must be set and
		// have a sequence with at least one command. A struggle blocks use unless the accessory
		// allows it.
		bool struggling = State is PlayerState_Struggle;
		
		if (!useAccessoryPickup)
		{
			if (struggling && !m_accessory.AccessoryDesc.CanUseInStruggle)
			{
				return false;
			}

			if (CommandManager != null)
			{
				CommandSequence sequence = m_accessory.CommandSequence;

				// The sequence's first command carries the slot choice, so its flag is set before
				// each start.
				if (sequence.Commands[0] is AccessoryCommand)
				{
					(sequence.Commands[0] as AccessoryCommand).UseAccessoryPickup = false;
				}

				return CommandManager.DoCommandSequence(sequence, false);
			}
		}

		else
		{
			if (struggling && !m_accessoryPickup.AccessoryDesc.CanUseInStruggle)
			{
				return false;
			}

			if (CommandManager != null)
			{
				CommandSequence sequence = m_accessoryPickup.CommandSequence;

				if (sequence.Commands[0] is AccessoryCommand)
				{
					(sequence.Commands[0] as AccessoryCommand).UseAccessoryPickup = true;
				}

				return CommandManager.DoCommandSequence(sequence, false); 
			}
		}
		
		return false;
	}
	
	public void SaveInventory()
	{
		Inventory inventory = GetComponent<Inventory>();
		
		if (inventory != null)
		{
			inventory.SaveInventory();
		}
	}
	
	/// <summary>
	/// Movement is set to Run, which is dropped under an override. A yaw of 90 makes forward world
	/// +X, and the move state is queued.
	/// </summary>
	public void StartRunning()
	{
		Movement = (int)EPlayerMovement.Run;
		
		transform.rotation = Quaternion.Euler(0f, 90f, 0f);
		
		NextState = new PlayerState_Move();
	}

	public void StartRunning(CheckPointSaveData checkPointData)
	{
		StartRunning();

		// Recorded before the checkpoint move, so DistanceTravelled counts from where the player
		// stood before the jump.
		m_startPosition = transform.position;

		if (checkPointData != null)
		{
			// On vehicle levels the root object is moved, not this transform.
			if (checkPointData.IsVehicleLevel)
			{
				transform.root.position = checkPointData.PlayerPosition;
			}
			else 
			{
				transform.position = checkPointData.PlayerPosition;
			}
		}
	}
	
	/*
	 * Stop Running / Move
	 */
	
	public void StopRunning()
	{
		NextState = new PlayerState_Idle();
	}
	
	public void StopSequence()
	{
		if (CommandManager != null)
		{
			CommandManager.EndCurrentSequence();
		}
	}
	
	public void SwingMeleeWeapon()
	{
		
	}
	
	/*
	 * Switch weapon
	 */

	public bool SwitchMeleeWeapon()
	{
		// Only checks permission and swaps nothing.
		if (!State.AllowChangeMeleeWeapon())
		{
			return false;
		}

		return true;
	}

	public void SwitchRangedWeaponWithDelay(float delay = 0.2f)
	{
		// Invoke finds the method by its name string, so renaming SwitchRangedWeapon would stop
		// this call from finding it.
		Invoke("SwitchRangedWeapon", delay);
	}
	public bool SwitchRangedWeapon()
	{
		// Requires a current weapon. The actual swap is left to the SwitchWeapon command sequence.
		bool result = false;

		if (!State.AllowChangeRangedWeapon())
		{
			return result;
		}
		
		bool canSwitch = true;

		// From the primary slot a secondary must exist; from any other slot a primary must exist.
		if (m_currentWeapon.EquipmentSlot == EEquipmentSlot.PrimaryWeapon)
		{
			canSwitch = m_secondaryWeapon != null;
		}
		else
		{
			canSwitch = m_primaryWeapon != null;
		}
				
		if (canSwitch && CommandManager != null)
		{
			result = CommandManager.DoCommandSequence("SwitchWeapon", false, false);
		}

		return result;
	}
	
	/// <summary>
	/// Only the move state counts. Standing means Movement equals Idle, and every other state
	/// returns false.
	/// </summary>
	public bool IsStanding()
	{
		if (State.GetType() == typeof(PlayerState_Move))
		{
			return Movement == (int)EPlayerMovement.Idle;
		}
		
		return false;
	}
	
	/// <summary>
	/// In the move state, any Movement value above Idle counts as running; IsRunning also gates the
	/// axis locks in OnAnimatorMove.
	/// </summary>
	public bool IsRunning()
	{
		if (State.GetType() == typeof(PlayerState_Move))
		{
			return Movement > (int)EPlayerMovement.Idle;
		}
		
		return false;
	}
	#endregion
	
	// returns true if hits pickup
	private bool TraceForPickups(Vector3 inputScreenPos)
	{
		// Logs and returns false when no camera is found.
		if (MainCamera != null)
		{
			RaycastHit hit;
			Ray ray = MainCamera.ScreenPointToRay(inputScreenPos);
			
			// Only the first collider within 600 units is tested, so any nearer collider hides
			// pickups behind it.
			if (Physics.Raycast(ray, out hit, 600f))
			{
				GameObject hitObject = hit.collider.gameObject;
				if (hitObject != null && hitObject.gameObject.GetComponent<Pickup>() != null)
				{
					hitObject.gameObject.GetComponent<Pickup>().ActivatePickup();
					return true;
				}
			}
		}
		else
		{
			Debug.LogWarning("Camera not found");
		}

		return false;
	}
	
	/// <summary>
	/// Called when a game event is received.
	/// </summary>
	/// <param name="gameEvent">Game event.</param>
	private void HandleEvents(GameEvent gameEvent)
	{
		// Subscribed only while enabled. Heals go through AddHP, which caps them: 15, 100, or 5
		// with adrenaline.
		switch(gameEvent.EventType)
		{
			case GameEventType.LevelStarted:
				RewardDistancePerk();
				break;
			// Adrenaline halves the time scale, and this re-applies that after a resume while the
			// effect component is still on the player.
			case GameEventType.GameResumed:
				 // fail safe...

				if (transform.GetComponent<StatusEffect_Adrenaline>())
				{
					SlomoManager.TimeScaleOverride = 0.5f;
				}
				break;
			case GameEventType.GameQuit:
				ShaveOffExtraAmmo();
				break;
			case GameEventType.UsedHealthPack:
				AddHP(15);
				break;
			case GameEventType.UsedLargeHealthPack:
				AddHP(100);
				break;
			case GameEventType.InfectedBlood:
				TakeStatusEffect(EStatusEffect.InfectedBlood);
				break;
			case GameEventType.SurvivorRage:
				TakeStatusEffect(EStatusEffect.SuriviorRage);
				break;
			case GameEventType.Shockwave:
				TakeStatusEffect(EStatusEffect.Shockwave);
				break;
			case GameEventType.SniperSupport:
				TakeStatusEffect(EStatusEffect.SniperSupport);
				break;
			case GameEventType.UsedAmmoPack:
				// Half the current weapon's MaxAmmo by integer division, so 45 gives 22, sent to
				// reserve.
				int reserveAmmoPack = CurrentWeapon.Attributes.MaxAmmo / 2;

				ItemAmountEvent itemAmmoPack = new ItemAmountEvent();
				itemAmmoPack.Item = CurrentWeapon;
				itemAmmoPack.Amount = reserveAmmoPack;
				itemAmmoPack.Reserve = true;

				SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.IncreaseAmmo, itemAmmoPack);
				break;
			case GameEventType.UsedAmmoSupplyDrop:
				// A third of each weapon's MaxAmmo goes to reserve, so 100 gives 33. The primary
				// weapon must exist; the secondary is optional.
				int reservePrimaryAmmo = PrimaryWeapon.Attributes.MaxAmmo / 3;
				
				ItemAmountEvent itemPrimaryAmmo = new ItemAmountEvent();
				itemPrimaryAmmo.Item = PrimaryWeapon;
				itemPrimaryAmmo.Amount = reservePrimaryAmmo;
				itemPrimaryAmmo.Reserve = true;
				
				SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.IncreaseAmmo, itemPrimaryAmmo);

				if (SecondaryWeapon != null)
				{
					int reserveSecondaryAmmo = SecondaryWeapon.Attributes.MaxAmmo / 3;
					
					ItemAmountEvent itemSecondaryAmmo = new ItemAmountEvent();
					itemSecondaryAmmo.Item = SecondaryWeapon;
					itemSecondaryAmmo.Amount = reserveSecondaryAmmo;
					itemSecondaryAmmo.Reserve = true;
					
					SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.IncreaseAmmo, itemSecondaryAmmo);
				}
				break;
			case GameEventType.UsedAdrenaline:
				AddHP(5);
				TakeStatusEffect(EStatusEffect.Adrenaline);
				break;
			case GameEventType.IncreaseAmmo:
				// The payload must be an ItemAmountEvent or the cast throws. A null payload
				// reaches AddAmmo, which logs it.
				AddAmmo((ItemAmountEvent)gameEvent.Data);
				break;
			case GameEventType.KillStreak:
			case GameEventType.KillFrenzy:
			case GameEventType.SharpShooter:
				HandleSpecials(gameEvent.EventType);
				break;
			case GameEventType.DamageEvent:
				// A null payload is skipped.
				DamageInfo damageInfo = (DamageInfo)gameEvent.Data;
				
				if (damageInfo != null)
				{
					HandleDamageEvent(damageInfo);
				}
				break;
		}
	}
	/// <summary>
	/// Each perk flag matches only its own event type. Every reward still passes the perk's chance
	/// roll in RewardPerk.
	/// </summary>
	private void HandleSpecials(GameEventType eventType)
	{
		if (CurrentPerk == null)
		{
			return;
		}
		
		if ((CurrentPerk.KillStreak && eventType == GameEventType.KillStreak)       ||
		    (CurrentPerk.KillFrenzie && eventType == GameEventType.KillFrenzy)      ||
		    (CurrentPerk.Sharpshooter && eventType == GameEventType.SharpShooter))
		{
			RewardPerk(transform);
		}
	}
	/// <summary>
	/// With a perk active, damage dealt by the player splits into ranged (primary or secondary
	/// category) and melee (every other category).
	/// </summary>
	private void HandleDamageEvent(DamageInfo damageInfo)
	{
		if (CurrentPerk == null)
		{
			return;
		}
		
		if (damageInfo.AttackerType == DamageTarget.Player)
		{
			if (damageInfo.WeaponCategory == EWeaponCategory.Primary || damageInfo.WeaponCategory == EWeaponCategory.Secondary)
			{
				HandleRangedDamage(damageInfo);
			}
			else
			{
				HandleMeleeDamage(damageInfo);
			}
		}
		else if (damageInfo.VictimType == DamageTarget.Player)
		{
			// Damage to the player rewards only when a zombie killed the player, and the effect
			// appears at that zombie's head.
			if (damageInfo.VictimKilled && damageInfo.AttackerType == DamageTarget.Zombie)
			{
				GameObject go = damageInfo.Attacker.GameObject;
				
				Controller_Enemy zombie = go.GetComponentInParent(typeof(Controller_Enemy)) as Controller_Enemy;
				
				if (zombie != null)
				{
					RewardPerk(zombie.PartManager.Head);
				}
			}
		}
	}

	/// <summary>
	/// The effect appears at the zombie's head when one is found, else at the player.
	/// </summary>
	private void HandleMeleeDamage(DamageInfo damageInfo)
	{
		Transform rewardTransform = transform;

		if (damageInfo.VictimType == DamageTarget.Zombie && damageInfo.Victim != null)
		{
			Controller_Enemy zombie = damageInfo.Victim.GetComponentInParent(typeof(Controller_Enemy)) as Controller_Enemy;

			if (zombie != null)
			{
				rewardTransform = zombie.PartManager.Head;
			}
		}

		// An else-if chain, so at most one reward per hit. ZombieMeleeDamage rewards any melee
		// hit, whatever the victim.
		if (CurrentPerk.ZombieMeleeCritical && damageInfo.VictimType == DamageTarget.Zombie && damageInfo.DamageType == EEnemyDamageType.Critical)
		{
			RewardPerk(rewardTransform);
		}
		else if (CurrentPerk.ZombieMeleeKill && damageInfo.VictimType == DamageTarget.Zombie && damageInfo.VictimKilled)
		{
			RewardPerk(rewardTransform);
		}
		else if (CurrentPerk.ZombieMeleeDamage)
		{
			RewardPerk(rewardTransform);
		}
	}

	/// <summary>
	/// The effect is placed at the zombie head, the destructible's glint socket, or the NPC head
	/// socket, falling back to the player.
	/// </summary>
	private void HandleRangedDamage(DamageInfo damageInfo)
	{
		Transform rewardTransform = transform;
		
		if (damageInfo.VictimType == DamageTarget.Zombie)
		{
			Controller_Enemy zombie = damageInfo.Victim.GetComponentInParent(typeof(Controller_Enemy)) as Controller_Enemy;

			if (zombie != null)
			{
				rewardTransform = zombie.PartManager.Head;
			}
		}
		else if (damageInfo.VictimType == DamageTarget.Destructible)
		{
			Destructible destructible = damageInfo.Victim.GetComponentInParent(typeof(Destructible)) as Destructible;

			if (destructible != null)
			{
				rewardTransform = destructible.GlintSocket.transform;
			}
		}
		else if (damageInfo.VictimType == DamageTarget.NPC || damageInfo.VictimType == DamageTarget.Civilian)
		{
			Controller_NPC civilian = damageInfo.Victim.GetComponentInParent(typeof(Controller_NPC)) as Controller_NPC;
			
			if (civilian != null)
			{
				rewardTransform = civilian.m_headSocket;
			}
		}
						
		// The chain gives at most one reward per hit, checked in order: body shot, head shot,
		// civilian save, civilian kill, destructible.
		if (CurrentPerk.ZombieBodyShot && 
		    damageInfo.VictimType == DamageTarget.Zombie && 
		    damageInfo.DamageType != EEnemyDamageType.Headshot &&
		    damageInfo.DamageType != EEnemyDamageType.Critical &&
		    damageInfo.DamageType != EEnemyDamageType.CriticalHeavy &&
		    damageInfo.DamageType != EEnemyDamageType.CriticalShotgun)
		{
			RewardPerk(rewardTransform);
		}
		else if (CurrentPerk.ZombieHeadShot && 
		         damageInfo.VictimType == DamageTarget.Zombie && 
		         (damageInfo.DamageType == EEnemyDamageType.Headshot || 
		          damageInfo.DamageType == EEnemyDamageType.Critical || 
		          damageInfo.DamageType == EEnemyDamageType.CriticalHeavy ||
		          damageInfo.DamageType == EEnemyDamageType.HeadshotShotgun ||
		          damageInfo.DamageType == EEnemyDamageType.CriticalShotgun))
		{
			RewardPerk(rewardTransform);
		}
		
		else if (CurrentPerk.CivilianSave && 
		         damageInfo.VictimType == DamageTarget.Zombie &&
		         damageInfo.SavedCivilian)
		{
			RewardPerk(rewardTransform);
		}

		else if (CurrentPerk.CivilianKill && 
		         (damageInfo.VictimType == DamageTarget.NPC || 
		  	      damageInfo.VictimType == DamageTarget.Civilian) && 
		         damageInfo.VictimKilled)
		{
			RewardPerk(rewardTransform);
		}
		else if (CurrentPerk.DestructibleDestroyed && 
		         damageInfo.VictimType == DamageTarget.Destructible)
		{
			RewardPerk(rewardTransform);
		}
	}
	
	/// <summary>
	/// Runs on LevelStarted. The bonus also moves Game.DistanceTraveled toward the next
	/// HealthOnDistance mark.
	/// </summary>
	private void RewardDistancePerk()
	{
		if (CurrentPerk == null)
		{
			return;
		}

		Game.Instance().DistanceTraveled += CurrentPerk.BonusDistance;
	}
	
	private void RewardPerk(Transform rewardTransform)
	{
		// A chance of 1 or more always rewards. Below 1, Random.value must not exceed it, so a
		// chance of 0.25 rewards about one call in four.
		if (CurrentPerk.m_chance < 1f && UnityEngine.Random.value > CurrentPerk.m_chance)
		{
			return;
		}

		Game.Instance().Player.AwardAmmo(CurrentPerk.PrimaryAmmo, AmmoLocation.PrimaryWeapon);
		Game.Instance().Player.AwardAmmo(CurrentPerk.SpecialAmmo, AmmoLocation.SecondaryWeapon);
		Game.Instance().Player.AddHP(CurrentPerk.Health);
		Game.Instance().PlayerExperience += CurrentPerk.XP;
		Game.Instance().OnPickUpCash(CurrentPerk.Cash);

		if (!string.IsNullOrEmpty(CurrentPerk.VFXPath))
		{
			ObjectPool.Instance.Spawn(CurrentPerk.VFXPath, rewardTransform.position, rewardTransform.rotation);
		}

		// Game data is saved after every granted reward, then a message shows the perk's name and
		// description.
		SingletonMonoBehaviour<GameData>.Instance.Save();

		MessageEvent data = new MessageEvent();
		data.Text1 = CurrentPerk.m_name;
		data.Text2 = CurrentPerk.m_description;
		SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.ShowMessage, data);
	}
	/// <summary>
	/// Called when the current level is completed.
	/// </summary>
	public void OnLevelComplete()
	{
		// Triggered by LevelCompleteEvent; switches back to idle.
		StopRunning();
	}
	
	/// <summary>
	/// Only queues the dead state. IsDead turns true once the state machine switches to it.
	/// </summary>
	public void Kill()
	{
		NextState = new PlayerState_Dead();
	}
	
	public void TriggerAnimation(int TriggerID)
	{
		m_animator.SetTrigger(TriggerID);
	}
	
	public void TriggerAnimationByName(string TriggerName)
	{
		m_animator.SetTrigger(TriggerName);
	}
	
	public void EnterCover(Trigger_Cover coverTrigger)
	{
		CoverTrigger = coverTrigger;
		IsInCover = true;
		// An active movement override drops this write. Facing copies the trigger's rotation, and
		// OnAnimatorMove then holds Y and Z while IsInCover is true.
		Movement = 0;

		if (m_animator != null)
		{
			m_animator.SetInteger(PlayerAnimParameters.COVERTYPE, (int)coverTrigger.m_coverType);
			
			m_animator.SetTrigger(PlayerAnimParameters.COVERSTART);
		}

		transform.rotation = coverTrigger.transform.rotation;
	}
	
	public void LeaveCover(Vector3 direction, EPlayerMovement movement)
	{
		// Does nothing unless in cover. The new facing comes from direction, and Movement is also
		// dropped under an override.
		if (IsInCover)
		{
			transform.rotation = Quaternion.LookRotation(direction);
			Movement = (int)movement;

			if (m_animator != null)
			{
				m_animator.SetBool(PlayerAnimParameters.COVERLOOP, false);
			}

			IsInCover = false;
		}
	}
}
