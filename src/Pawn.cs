/*
 * Runs a character that tracks hit points, a clamped health value, movement, weapons, cover and
 * animator parameters, and drives its behaviour through a small state machine. The machine has
 * shared static default, struggle, action and dead states. DoAction asks the current state's
 * PrepareAction to install a cloned action; on success the pawn switches to the action state,
 * which ticks that action each frame and returns the default state once it completes. The plain
 * default and struggle states return the dead state once HitPoints reaches zero, and entering the
 * dead state fires the death trigger and m_OnDeath. Awake must run first because it creates the
 * machine, and Start then reads equipment from an Inventory to choose which ranged weapon is
 * drawn.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using System;
using FSM;

/// <summary>
/// Per-character runtime object; m_FSM is created in Awake, so State and every member that reads it
/// yield null or false before then.
/// </summary>
public class Pawn : MonoBehaviour, IActor, ICharacter
{
    public BehaviorTreeAsset m_behaviorTreeTemplate;
    /// <summary>
    /// Upper bound of the Health clamp and the value Health is reset to in Awake.
    /// </summary>
    public float m_maxHealth = 2;
    /// <summary>
    /// Starts at 1 and is replaced in Start by m_desc.m_hitpoints when a desc is assigned;
    /// TakeDamage lowers it, and zero or below sends the default and struggle states to dead.
    /// </summary>
    protected int m_hitPoints = 1;
    public PawnFSM m_FSM;
    /// <summary>
    /// Maps action-type names to ActionMappings that DoAction(string) looks up, including the
    /// "Reload" entry ReloadWeapon relies on.
    /// </summary>
    public ActionList m_actionList = new ActionList();
    /// <summary>
    /// Rewritten by OnStateChanged with the current state's DisplayName, or "null" when there is no
    /// state.
    /// </summary>
    public string m_stateName;
    /// <summary>
    /// Holds the instantiated clone made by the CurrentAction setter, never the asset that was
    /// assigned.
    /// </summary>
    protected PawnActionBase m_currentAction = null;
    protected PawnActionBase m_prevAction = null;

    /// <summary>
    /// Always kept within 0..m_maxHealth by the Health setter.
    /// </summary>
    [SerializeField]
    protected float m_health;

    public Controller Controller { get; set; }
    public bool IsAI { get { return Controller is AIController; } }

    /// <summary>
    /// The setter ignores null, so the machine's state cannot be cleared through this property.
    /// </summary>
    public PawnState State
    {
        get { return m_FSM != null ? m_FSM.State : null; }
        set { if (m_FSM != null && value != null) m_FSM.State = value; }
    }

    /// <summary>
    /// Assigning records the old action in PrevAction and stores Instantiate(value), so reading it
    /// back gives a new object, not the one assigned; per-use changes then stay off the shared
    /// asset.
    /// </summary>
    public PawnActionBase CurrentAction
    {
        get { return m_currentAction; }
        set
        {
            PrevAction = m_currentAction;
            m_currentAction = value != null ? Instantiate(value) : null;
        }
    }

    /// <summary>
    /// Returns the current action when it is a PawnAction, the active step when it is a
    /// ComboAction, and null for any other action type or no action.
    /// </summary>
    public PawnAction CurrentSubAction
    {
        get
        {
            PawnAction subAction = m_currentAction as PawnAction;
            if (subAction == null)
            {
                ComboAction combo = m_currentAction as ComboAction;
                if (combo != null)
                {
                    subAction = combo.CurrentAction;
                }
            }
            return subAction;
        }
    }

    /// <summary>
    /// Overwritten on every CurrentAction assignment, including assignments of null.
    /// </summary>
    public PawnActionBase PrevAction { get; set; }
    public bool IsPerformingAction { get { return CurrentAction != null; } }
    /// <summary>
    /// True when no action runs or the running action allows chaining.
    /// </summary>
    public bool CanChain { get { return CurrentAction == null || CurrentAction.CanChain; } }

    public float Health
    {
        get { return m_health; }
        set { m_health = Mathf.Clamp(value, 0.0f, m_maxHealth); }
    }

    /// <summary>
    /// Invoked by PawnStateDead.Start when the pawn enters the dead state.
    /// </summary>
    public UnityEvent m_OnDeath;

    public float m_animatedMaxSpeed = 0.0f;

    public Vector3 Destination { get; set; }
    public bool HasDestination { get; set; }
    public bool IsDestinationPlayerSet { get; set; }
    public LinkedList<Vector3> NavMeshPath { get; set; }
    /// <summary>
    /// Ratio for scaling move animations: m_maxSpeed 4 with m_animatedMaxSpeed 2 gives 2; an
    /// animated speed of 0 or less gives 1 and avoids dividing by zero.
    /// </summary>
    public float MoveAnimScale { get { return m_animatedMaxSpeed > 0.0f ? m_maxSpeed / m_animatedMaxSpeed : 1.0f; } }

    public float m_acceleration = 30.0f;
    public float m_maxSpeed = 4.0f;
    public float m_walkSpeedPercentage = 0.5f;
    public float m_strafeSpeedPercentage = 0.5f;
    /// <summary>
    /// Negative m_maxSpeed counts as 0, and the result follows the x scale: 4 at scale 1.5 gives 6,
    /// so WalkSpeed at 0.5 is 3.
    /// </summary>
    public float MaxSpeed { get { return Mathf.Max(m_maxSpeed, 0.0f) * transform.lossyScale.x; } }
    public float WalkSpeed { get { return MaxSpeed * Mathf.Clamp(m_walkSpeedPercentage, 0.0f, 1.0f); } }
    public float StrafeSpeed { get { return MaxSpeed * Mathf.Clamp(m_strafeSpeedPercentage, 0.0f, 1.0f); } }
    /// <summary>
    /// Scaled by lossyScale.x like MaxSpeed, but not clamped at zero.
    /// </summary>
    public float Acceleration { get { return m_acceleration * transform.lossyScale.x; } }

    /// <summary>
    /// The setter derives full and horizontal speed and direction. Example: (3,4,0) gives Speed 5,
    /// MoveDirection (0.6,0.8,0), Speed2D 3 and MoveDirection2D (1,0,0). A zero length gives zero
    /// directions instead of dividing by zero.
    /// </summary>
    public Vector3 Velocity
    {
        get { return m_velocity; }
        set
        {
            m_velocity = value;
            Speed = m_velocity.magnitude;
            MoveDirection = Speed > 0.0f ? m_velocity / Speed : Vector3.zero;
            Vector3 v2D = m_velocity;
            v2D.y = 0;
            Speed2D = v2D.magnitude;
            MoveDirection2D = Speed2D > 0.0f ? v2D / Speed2D : Vector3.zero;
        }
    }

    public float Speed { get; private set; }
    public float Speed2D { get; private set; }
    public bool IsRunning { get; set; }
    public Vector3 MoveDirection { get; private set; }
    public Vector3 MoveDirection2D { get; private set; }

    protected bool m_shouldFaceTarget = true;
    public bool ShouldFaceTarget { get { return m_shouldFaceTarget; } set { m_shouldFaceTarget = value; } }

    /// <summary>
    /// Degrees per second used by RotateTowards, which writes negative values back as 0.
    /// </summary>
    public float m_angularVelocity = 400.0f;
    public float m_runDistance = 1.0f;
    public bool RootMotionEnabled { get; set; }
    protected Quaternion m_desiredRotation;
    /// <summary>
    /// Setting a rotation raises HasDesiredRotation; only callers writing HasDesiredRotation lower
    /// it again.
    /// </summary>
    public Quaternion DesiredRotation { get { return m_desiredRotation; } set { m_desiredRotation = value; HasDesiredRotation = true; } }
    public bool HasDesiredRotation { get; set; }

    public bool m_isTargetable = true;
    public bool m_isSelectable = true;
    public bool m_isInvulnerable = false;

    public Rigidbody Rigidbody { get; private set; }

    /// <summary>
    /// Both flags turn false as soon as HasNoHealth is true, whatever their serialized values.
    /// </summary>
    public virtual bool IsTargetable { get { return m_isTargetable && !HasNoHealth; } }
    public virtual bool IsSelectable { get { return m_isSelectable && !HasNoHealth; } }
    public virtual bool IsInvulnerable { get { return m_isInvulnerable; } }

    /// <summary>
    /// True when either Health or HitPoints is used up. Damage from TakeDamage lowers only
    /// HitPoints, which is what moves the FSM to the dead state.
    /// </summary>
    public bool HasNoHealth { get { return Health <= 0.0f || m_hitPoints <= 0; } }
    public bool IsDead { get { return HasNoHealth; } }

    /// <summary>
    /// Capsule radius scaled by the larger horizontal scale: radius 0.5 at scale (2,1,3) gives 1.5.
    /// Without a CapsuleCollider it is 0. The collider is looked up on every read.
    /// </summary>
    public float Radius
    {
        get
        {
            CapsuleCollider collider = GetComponent<CapsuleCollider>();
            if (collider != null)
                return collider.radius * Mathf.Max(transform.lossyScale.x, transform.lossyScale.z);
            return 0.0f;
        }
    }

    public Transform m_projectileTarget;
    /// <summary>
    /// Falls back to the pawn's own transform when no dedicated target is assigned.
    /// </summary>
    public Transform ProjectileTarget
    {
        get { return m_projectileTarget != null ? m_projectileTarget : transform; }
    }

    public Animator m_animator;
    public Animator Animator { get { return m_animator; } }

    protected AnimOverrideManager m_animOverride;
    protected StruggleManager m_struggleManager;
    private Accessory m_accessory;

    private WeaponMelee m_meleeWeapon;
    private WeaponRanged m_secondaryWeapon;
    private WeaponRanged m_primaryWeapon;
    private WeaponRanged m_currentWeapon;
    private AwarenessManager m_awarenessManager;

    public AwarenessManager AwarenessManager { get { return m_awarenessManager; } }
    public StruggleManager StruggleManager { get { return m_struggleManager; } }
    public Vector3 m_lockedPosition;
    public ActorDesc m_desc;

    public Vector3 Position { get { return transform.position; } }
    public Quaternion Rotation { get { return gameObject.transform.rotation; } }
    public Transform GetTransform() { return transform; }

    public float TakedownDistance { get { return m_desc.m_takedownDistance; } }

    public CharacterType m_characterType;
    public CharacterType CharacterType { get { return m_characterType; } }

    public GameObject GameObject { get { return gameObject; } }

    public bool IsPlayer { get { return true; } }

    /// <summary>
    /// Proxies an animator integer; with no animator reads give 0 and writes are dropped. AimState
    /// and CoverType below work the same way.
    /// </summary>
    public int Movement
    {
        get { return m_animator != null ? m_animator.GetInteger(PlayerAnimParameters.MOVEMENT) : 0; }
        set { if (m_animator != null) m_animator.SetInteger(PlayerAnimParameters.MOVEMENT, value); }
    }

    public int AimState
    {
        get { return m_animator != null ? m_animator.GetInteger(PlayerAnimParameters.AIM_STATE) : 0; }
        set { if (m_animator != null) m_animator.SetInteger(PlayerAnimParameters.AIM_STATE, value); }
    }

    public int CoverType
    {
        get { return m_animator != null ? m_animator.GetInteger(PlayerAnimParameters.COVERTYPE) : 0; }
        set { if (m_animator != null) m_animator.SetInteger(PlayerAnimParameters.COVERTYPE, value); }
    }

    /// <summary>
    /// ReloadWeapon reads this to avoid starting a reload while the animator already reports one.
    /// </summary>
    public bool Reloading { get { return m_animator != null ? m_animator.GetBool(PlayerAnimParameters.RELOADING) : false; } }

    public Accessory CurrentAccessory { get { return m_accessory; } }
    public WeaponRanged CurrentWeapon { get { return m_currentWeapon; } set { m_currentWeapon = value; } }
    /// <summary>
    /// Secondary while the primary is drawn; the primary in every other case, including when no
    /// weapon is drawn.
    /// </summary>
    public WeaponRanged NextWeapon { get { return m_currentWeapon == m_primaryWeapon ? m_secondaryWeapon : m_primaryWeapon; } }
    public WeaponRanged PrimaryWeapon { get { return m_primaryWeapon; } }
    public WeaponRanged SecondaryWeapon { get { return m_secondaryWeapon; } }
    public WeaponMelee MeleeWeapon { get { return m_meleeWeapon; } set { m_meleeWeapon = value; } }
    public ActorDesc Desc { get { return m_desc; } }

    /// <summary>
    /// Straight-line distance from m_startPosition, not the length of the path taken.
    /// </summary>
    public float DistanceTravelled { get { return (transform.position - m_startPosition).magnitude; } }
    public float GrabDistance { get { return m_desc.m_grabDistance; } }
    public float Height = 2.5f;
    public bool m_enablePathfinding = true;

    public int HitPoints { get { return m_hitPoints; } set { m_hitPoints = value; } }
    /// <summary>
    /// This and the other m_desc-based properties dereference m_desc, so it must be assigned before
    /// they are read.
    /// </summary>
    public int MaxHitPoints { get { return m_desc.m_hitpoints; } }
    public int DrainDamage { get { return 0; } }
    public int DrainEndurance { get { return 0; } }
    public int BiteDamage { get { return 0; } }
    public int BiteEndurance { get { return 0; } }
    public float DrainDuration { get { return 0.0f; } }
    public float BiteDuration { get { return 0.0f; } }

    /// <summary>
    /// True while the pawn is in the FSM's default state.
    /// </summary>
    public bool Idle { get { return State == PawnFSM.StateDefault; } }

    private bool m_moveOverride = false;
    public bool MoveOverride { get { return m_moveOverride; } }

    private EPlayerMovement m_moveOverrideType = EPlayerMovement.Walk;
    public EPlayerMovement MoveOverrideType { get { return m_moveOverrideType; } }

    /// <summary>
    /// Identity test against the shared struggle instance, which is a plain PawnState like the
    /// default one.
    /// </summary>
    public bool Struggling { get { return State == PawnFSM.StateStruggle; } }

    /// <summary>
    /// Reserve ammo of the drawn weapon, 0 when none is drawn.
    /// </summary>
    public int TotalAmmo { get { return m_currentWeapon == null ? 0 : m_currentWeapon.ReserveAmmo; } }

    string m_playerDeathType;
    public string DeathType { get { return m_playerDeathType; } set { m_playerDeathType = value; } }

    string m_playerCustomType;
    public string CustomType { get { return m_playerCustomType; } set { m_playerCustomType = value; } }

    string m_playerObstacleType;
    public string ObstacleType { get { return m_playerObstacleType; } set { m_playerObstacleType = value; } }

    public float LockedYPosition { get; set; }

    public bool IsInCover { get; set; }
    public bool IsDraggingCover { get; set; }
    public int LeaveCoverDirection { get; set; }
    public Trigger_Cover CoverTrigger { get; set; }

    public float WakeDelay { get { return 0.0f; } }
    public float WakeDelayOverride { set { } }
    public float WakeDistance { get { return m_desc.m_wakeDistance; } }
    public float WakeDistanceOverride { set { } }
    public float StruggleDistance { get { return -1.0f; } }
    public float TimeOfDeath { get { return 0.0f; } set { } }
    public EIdleType IdleType { get { return EIdleType.None; } set { } }

    public float m_inactiveSprintDelay = 2.0f;

    public Dictionary<string, Transform> m_sockets = new Dictionary<string, Transform>();
    public bool m_lockPositionY = true; //lock the characters position to a specific Y value
    public bool m_lockPositionZ = true;

    [SerializeField]
    private NamedAnimatorOverride[] m_animatorOverrides = new NamedAnimatorOverride[0];
    private Vector3 m_velocity;
    private Vector3 m_startPosition = Vector3.zero;

    /// <summary>
    /// Creates the machine and puts it in the default state before m_FSM.Start(), resets Health to
    /// its maximum, caches the Rigidbody and AwarenessManager, then runs the Register and
    /// FindSockets hooks.
    /// </summary>
    protected virtual void Awake()
    {
        m_FSM = new PawnFSM(this);

        Health = m_maxHealth;

        if (m_animator != null)
            m_animator.enabled = true;

        if (m_FSM != null)
        {
            m_FSM.State = PawnFSM.StateDefault;
            m_FSM.Start();
        }

        Rigidbody = GetComponent<Rigidbody>();
        m_awarenessManager = GetComponent<AwarenessManager>();
        Register();
        FindSockets();
    }

    /// <summary>
    /// Picks the drawn weapon: start from the inventory default, then prefer the primary if it
    /// differs from that default, else the secondary if it does. Each slot whose desc matches is
    /// drawn and the others are sheathed; the primary is checked last and wins a tie. Example:
    /// default rifle as primary and a special launcher as secondary selects the launcher and
    /// sheathes the rifle. When nothing matches, no weapon is drawn and the animator override stays
    /// as it is.
    /// </summary>
    protected virtual void Start()
    {
        Inventory inventory = GetComponent<Inventory>();
        if (inventory != null)
        {
            m_accessory = inventory.GetEquippedItem(EEquipmentSlot.Accessory) as Accessory;
            m_meleeWeapon = inventory.GetEquippedItem(EEquipmentSlot.MeleeWeapon) as WeaponMelee;
            m_primaryWeapon = inventory.GetEquippedItem(EEquipmentSlot.PrimaryWeapon) as WeaponRanged;
            m_secondaryWeapon = inventory.GetEquippedItem(EEquipmentSlot.SpecialWeapon) as WeaponRanged;

            WeaponDesc selectedWeapon = inventory.DefaultWeapon;
            if (m_primaryWeapon != null && m_primaryWeapon.Desc != inventory.DefaultWeapon)
            {
                selectedWeapon = m_primaryWeapon.Desc as WeaponDesc;
            }
            else if (m_secondaryWeapon != null && m_secondaryWeapon.Desc != inventory.DefaultWeapon)
            {
                selectedWeapon = m_secondaryWeapon.Desc as WeaponDesc;
            }

            if (m_secondaryWeapon != null)
            {
                if (m_secondaryWeapon.Desc == selectedWeapon)
                {
                    m_currentWeapon = m_secondaryWeapon;
                }
                else
                {
                    m_secondaryWeapon.SheathWeapon();
                }
            }

            if (m_primaryWeapon != null)
            {
                if (m_primaryWeapon.Desc == selectedWeapon)
                {
                    m_currentWeapon = m_primaryWeapon;
                }
                else
                {
                    m_primaryWeapon.SheathWeapon();
                }
            }
        }

        if (m_currentWeapon != null)
        {
            m_currentWeapon.DrawWeapon(true);
            SetAnimatorController(m_currentWeapon.AnimOverride);
        }

        if (m_desc != null)
        {
            // Replaces the starting value of 1 with the configured maximum.
            m_hitPoints = m_desc.m_hitpoints;
        }
    }

    /// <summary>
    /// Empty hook called from Awake for subclasses to override.
    /// </summary>
    protected virtual void Register()
    {
    }

    protected void FindSockets()
    {
    }

    /// <summary>
    /// Ends the running action before clearing it, so PrevAction ends up holding the ended action.
    /// </summary>
    public virtual void OnDeath()
    {
        // Make sure the action gets ended
        if (CurrentAction != null)
        {
            CurrentAction.End(this);
            CurrentAction = null;
        }

        if (IsAI)
        {
            // Disable the controller and animator so the pawn no longer responds to the behavior tree.
            Controller.enabled = false;
            // IsAI implies Controller is non-null, because the is test fails on null; m_animator
            // is used here without a check.
            m_animator.enabled = false;
        }
    }

    /// <summary>
    /// Stops the machine when the GameObject is destroyed.
    /// </summary>
    protected virtual void OnDestroy()
    {
        if (m_FSM != null)
            m_FSM.Stop();
    }

    protected virtual void Update()
    {
        transform.Rotate(0.0f, 0.0f, 0.0f);
        // Update the FSM
        if (m_FSM != null)
            m_FSM.Update();
    }

    /// <summary>
    /// Flattens the offset so the pawn only turns about the vertical axis; a target straight above
    /// or on the pawn gives a zero vector and is ignored.
    /// </summary>
    public void RotateTowardsPosition(Vector3 position)
    {
        Vector3 forwardDir = position - transform.position;
        forwardDir.y = 0.0f;
        forwardDir.Normalize();

        if (forwardDir != Vector3.zero)
        {
            Quaternion newRotation = Quaternion.LookRotation(forwardDir);
            RotateTowards(newRotation);
        }
    }

    /// <summary>
    /// The largest turn per frame is m_angularVelocity × deltaTime degrees: 400 × 0.02 gives 8°.
    /// </summary>
    public void RotateTowards(Quaternion rotation)
    {
        m_angularVelocity = Mathf.Max(m_angularVelocity, 0.0f);
        transform.rotation = Quaternion.RotateTowards(transform.rotation, rotation, m_angularVelocity * Time.deltaTime);
    }

    /// <summary>
    /// Snaps to face a world position horizontally; horizontal distances of 0.01 or less are
    /// ignored so no near-zero look direction is used. A target 3 units along +x gives direction
    /// (1,0,0).
    /// </summary>
    public void FaceDirectionImmediate(Vector3 targetPosition)
    {
        Vector3 dir = targetPosition - transform.position;
        dir.y = 0.0f;

        float sqrMag = dir.magnitude;
        if (sqrMag > 0.01f)
        {
            dir /= sqrMag;
            transform.rotation = Quaternion.LookRotation(dir);
        }
    }

    /// <summary>
    /// Turns the pawn to look at the main camera's position; nothing happens without a main camera.
    /// </summary>
    public void FaceCameraImmediate()
    {
        if (Camera.main != null)
        {
            FaceDirectionImmediate(Camera.main.transform.position);
        }
    }

    public virtual bool CanMove()
    {
        return !HasNoHealth;
    }

    /// <summary>
    /// Converts the animator's per-frame root displacement into a velocity: 0.1 units over 0.02 s
    /// is 5 units/s. The deltaTime guard avoids dividing by zero while paused.
    /// </summary>
    void OnAnimatorMove()
    {
        if (m_animator != null && Time.deltaTime > 0.0f)
        {
            Vector3 velocity = m_animator.deltaPosition / Time.deltaTime;
            SetVelocity(velocity);
        }
    }

    /// <summary>
    /// Freezes every axis first, then for a non-zero velocity frees only X and Z and applies it.
    /// Zero velocity leaves the body locked in place, and Y always stays frozen. Without a
    /// Rigidbody nothing happens, and the Velocity property is not updated here.
    /// </summary>
    public void SetVelocity(Vector3 velocity)
    {
        if (Rigidbody != null)
        {
            Rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
            if (velocity != Vector3.zero)
            {
                Rigidbody.constraints = Rigidbody.constraints & (~RigidbodyConstraints.FreezePositionX);
                Rigidbody.constraints = Rigidbody.constraints & (~RigidbodyConstraints.FreezePositionZ);
                Rigidbody.velocity = velocity;
            }
        }
    }

    /// <summary>
    /// Called by PawnFSM after every state change.
    /// </summary>
    public void OnStateChanged(PawnState prevState)
    {
        m_stateName = State != null ? State.DisplayName : "null";
    }

    /// <summary>
    /// Returns false when there is no state, no list, no mapping or the action is refused. In
    /// random mode the chosen index is confirmed only after the action is accepted.
    /// </summary>
    public bool DoAction(string actionType, bool forceInterrupt = false, bool random = false)
    {
        if (State != null && m_actionList != null)
        {
            ActionMapping mapping = m_actionList.GetActionMapping(actionType);
            if (mapping != null)
            {
                PawnActionBase action;
                int randActionIndex = -1;
                if (random)
                {
                    randActionIndex = mapping.PeekRandomAction(out action);
                }
                else
                {
                    action = mapping.FirstAction;
                }
                if (DoAction(action, forceInterrupt))
                {
                    if (random) mapping.ConfirmRandomAction(randActionIndex);
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// The current state's PrepareAction decides. From the default state it only installs the
    /// action, and PawnStateAction.Start begins it on entry; inside the action state, PrepareAction
    /// begins it directly.
    /// </summary>
    public bool DoAction(PawnActionBase action, bool forceInterrupt = false)
    {
        if (State != null && State.PrepareAction(this, action, forceInterrupt, false))
        {
            State = PawnFSM.StateAction;
            return true;
        }
        return false;
    }

    /// <summary>
    /// The first override whose name matches is loaded from Resources; an empty name, no match or a
    /// failed load leaves the controller unchanged, because the other overload ignores null.
    /// </summary>
    public void SetAnimatorController(string overrideName)
    {
        if (!string.IsNullOrEmpty(overrideName))
        {
            for (int i = 0; i < m_animatorOverrides.Length; ++i)
            {
                NamedAnimatorOverride animOverride = m_animatorOverrides[i];
                if (animOverride != null && animOverride.m_name == overrideName)
                {
                    SetAnimatorController(Resources.Load<RuntimeAnimatorController>(animOverride.m_override));
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Caches each layer's current state and normalized time, swaps the controller, then replays
    /// them so playback continues instead of restarting. An inactive animator is swapped without
    /// caching or replaying.
    /// </summary>
    public void SetAnimatorController(RuntimeAnimatorController animatorController)
    {
        if (m_animator != null && animatorController != null)
        {
            // Cache the pose
            AnimatorStateInfo[] layerInfo = new AnimatorStateInfo[0];
            if (m_animator.isActiveAndEnabled)
            {
                layerInfo = new AnimatorStateInfo[m_animator.layerCount];
                for (int i = 0; i < m_animator.layerCount; ++i)
                {
                    layerInfo[i] = m_animator.GetCurrentAnimatorStateInfo(i);
                }
            }

            // Swap the override
            m_animator.runtimeAnimatorController = animatorController;

            // Re-set the pose
            if (m_animator.isActiveAndEnabled)
            {
                for (int i = 0; i < m_animator.layerCount; ++i)
                {
                    m_animator.Play(layerInfo[i].fullPathHash, i, layerInfo[i].normalizedTime);
                }
            }
        }
    }

    /// <summary>
    /// Returns true whether or not the clip was found in Resources.
    /// </summary>
    public bool PlayCustomAnimation(string animationPath, bool interruptible = false)
    {
        PlayCustomAnimation(Resources.Load<AnimationClip>(animationPath));
        return true;
    }

    public void PlayCustomAnimation(AnimationClip animation)
    {
        if (m_animator != null && animation != null)
        {
            // Cache the pose
            AnimatorStateInfo[] layerInfo = new AnimatorStateInfo[0];
            if (m_animator.isActiveAndEnabled)
            {
                layerInfo = new AnimatorStateInfo[m_animator.layerCount];
                for (int i = 0; i < m_animator.layerCount; ++i)
                {
                    layerInfo[i] = m_animator.GetCurrentAnimatorStateInfo(i);
                }
            }

            // Re-set the pose
            if (m_animator.isActiveAndEnabled)
            {
                for (int i = 0; i < m_animator.layerCount; ++i)
                {
                    m_animator.Play(layerInfo[i].fullPathHash, i, layerInfo[i].normalizedTime);
                }
            }
        }
    }

    public void Initialize(ActorDesc desc)
    {
    }

    public void ResetActor()
    {
    }

    public void SuspendActor()
    {
    }

    public void StruggleAttack(ref DamageInfo damageInfo)
    {
    }

    /// <summary>
    /// Once hit points are at or below zero further hits are ignored, so a kill is reported only
    /// once. Example: 3 hit points and 5 damage leave -2 and set VictimKilled; the next call
    /// returns at once. Health is not touched.
    /// </summary>
    public void TakeDamage(ref DamageInfo damageInfo)
    {
        if (m_hitPoints <= 0)
            return;

        m_hitPoints -= damageInfo.DamageAmount;
        if (m_hitPoints <= 0)
        {
            damageInfo.VictimKilled = true;
        }
    }

    /// <summary>
    /// Skips the zero check and the kill flag, so hit points can keep dropping below zero; the
    /// state machine still reacts to the result.
    /// </summary>
    public void TakeDamageNoReaction(int dmg)
    {
        m_hitPoints -= dmg;
    }

    public void TakeStatusEffect(EStatusEffect Effect) { }

    /// <summary>
    /// Dereferences coverTrigger, so it must be non-null; the pawn stops, the animator gets the
    /// cover type and start trigger, and the pawn takes the trigger's rotation.
    /// </summary>
    public void EnterCover(Trigger_Cover coverTrigger)
    {
        CoverTrigger = coverTrigger;
        IsInCover = true;
        Movement = 0;
        if (m_animator != null)
        {
            m_animator.SetInteger(PlayerAnimParameters.COVERTYPE, (int)coverTrigger.m_coverType);
            m_animator.SetTrigger(PlayerAnimParameters.COVERSTART);
        }
        transform.rotation = coverTrigger.transform.rotation;
    }

    /// <summary>
    /// Faces the given direction, hands the animator the exit movement and clears the cover-loop
    /// flag; CoverTrigger keeps its value.
    /// </summary>
    public void LeaveCover(Vector3 direction, EPlayerMovement movement)
    {
        transform.rotation = Quaternion.LookRotation(direction);
        Movement = (int)movement;
        if (m_animator != null)
        {
            m_animator.SetBool(PlayerAnimParameters.COVERLOOP, false);
        }
        IsInCover = false;
    }

    public void ShootTarget()
    {
        //Agent is shooting at their current target
        if (m_awarenessManager != null)
        {
            ShootTarget(m_awarenessManager.Target);
        }
    }

    /// <summary>
    /// Fires only at a living target outside the struggle state. The weapon desc is cast to
    /// WeaponRangedDesc, and targets that are not MonoBehaviours are never shot. In cover the pawn
    /// first leaves it; otherwise AimState becomes 1 for a target in the front half and 2 behind.
    /// Example: forward (0,0,1) and offset (0,0,-5) give a dot of -5, so 2. A weapon that cannot
    /// fire reloads when it can.
    /// </summary>
    public void ShootTarget(IActor target)
    {
        if (target != null && !target.IsDead && State != PawnFSM.StateStruggle)
        {
            WeaponRanged weapon = CurrentWeapon;
            if (weapon != null)
            {
                if (weapon.CanFire())
                {
                    PawnAction shootAction = ((WeaponRangedDesc)weapon.Desc).m_shootAction;
                    if (shootAction != null)
                    {
                        // face target
                        MonoBehaviour monoBehaviour = target as MonoBehaviour;
                        if (monoBehaviour != null)
                        {
                            Vector3 direction = monoBehaviour.transform.position - transform.position;
                            if (IsInCover || CoverTrigger != null)
                            {
                                LeaveCover(direction, EPlayerMovement.Idle);
                            }
                            else
                            {
                                float dotAngle = Vector3.Dot(transform.forward, direction);
                                if(dotAngle >= 0)
                                {
                                    AimState = 1; 
                                }
                                else
                                {
                                    AimState = 2; 
                                }
                            }

                            //Play the Shoot Action
                            DoAction(shootAction, false);
                        }
                    }
                }
                else if (m_currentWeapon.CanReload())
                {
                    // Reload if possible and needed
                    ReloadWeapon();
                }
            }
        }
    }

    /// <summary>
    /// Plays the weapon effects, then resolves the shot only when the awareness target is a
    /// Controller_Runner. A runner in cover gets a random ricochet event; otherwise weapon.Damage
    /// is applied directly and broadcast as a DamageEvent. No ray or projectile is checked here.
    /// </summary>
    public void PlayMuzzleFlash()
    {
        WeaponRanged weapon = CurrentWeapon;
        if (weapon != null)
        {
            weapon.WeaponBehaviour.PlayWeaponEffects();
            
            {
                //if we are no longer shooting at an actor, dont evaluate damage.
                if(m_awarenessManager != null)
                {
                    Controller_Runner runner = m_awarenessManager.Target as Controller_Runner;
                    if(runner != null)
                    {

                        if (runner.IsInCover)
                        {
                            //Runner is in cover, dont evaluate damage
                            if (runner.CoverTrigger != null)
                            {
                                //if it hadnt been cleaned out yet, do so now so the ricochet events are ready!
                                runner.CoverTrigger.CleanRicochetEvents();
                                if (runner.CoverTrigger.m_randomRicochetEvents.Count > 0)
                                {
                                    // Integer Random.Range excludes its maximum, so a list of 3
                                    // gives index 0, 1 or 2.
                                    int randric = UnityEngine.Random.Range(0, runner.CoverTrigger.m_randomRicochetEvents.Count);
                                    //Play a Random ricochet sound!
                                    runner.CoverTrigger.m_randomRicochetEvents[randric].Invoke();
                                }
                            }
                        }
                        else
                        {
                            //evaluate damage to runner
                            DamageInfo damage = new DamageInfo();
                            damage.AttackerType = DamageTarget.NPC;
                            damage.Attacker = this;
                            damage.VictimType = DamageTarget.Player;
                            damage.Victim = m_awarenessManager.Target.GameObject;
                            damage.WeaponType = EWeaponType.Invalid;
                            damage.DamageType = EEnemyDamageType.Basic; //this whole pawn does not really use the fancy damage system yet...
                            damage.Dismembered = false; //never dismember the runner! :-P
                            damage.DamageAmount = weapon.Damage;

                            m_awarenessManager.Target.TakeDamage(ref damage);

                            SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.DamageEvent, damage);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Allowed outside the struggle state with a reloadable drawn weapon not already reloading; the
    /// reload itself runs as the "Reload" mapping from m_actionList.
    /// </summary>
    public bool ReloadWeapon()
    {
        if (State != PawnFSM.StateStruggle && m_currentWeapon != null &&  m_currentWeapon.CanReload() && !Reloading)
        {
            return DoAction("Reload");
        }
        return false;
    }
}

/// <summary>
/// Binds the generic machine to one pawn. The states are static single instances shared by every
/// pawn, so state classes keep all per-pawn data on the Pawn they are passed.
/// </summary>
public class PawnFSM : FSM.Machine<Pawn, PawnState>
{
    public PawnFSM(Pawn owner)
    {
        Owner = owner;
    }

    // FSM states
    private static PawnState _stateDefault = new PawnState();
    /// <summary>
    /// Same class as the default state; only object identity tells the two apart, and both report
    /// "Default" as their name.
    /// </summary>
    private static PawnState _stateStruggle = new PawnState();
    private static PawnStateAction _stateAction = new PawnStateAction();
    private static PawnStateDead _stateDead = new PawnStateDead();

    public static PawnState StateDefault
    {
        get { return _stateDefault; }
    }

    public static PawnState StateStruggle
    {
        get { return _stateStruggle; }
    }

    public static PawnStateAction StateAction
    {
        get { return _stateAction; }
    }

    public static PawnStateDead StateDead
    {
        get { return _stateDead; }
    }

    // State change events
    protected override void OnStateChanged(PawnState prevState)
    {
        // Send a message to the owner pawn
        if (Owner != null)
        {
            Owner.OnStateChanged(prevState);
        }
    }
}

/// <summary>
/// Base state used directly for default and struggle; it keeps no fields, so one instance serves
/// every pawn.
/// </summary>
public class PawnState : FSM.State<Pawn, PawnState>
{
    public virtual string DisplayName
    {
        get { return "Default"; }
    }

    public override void Start(Pawn myPawn, PawnState prevState)
    {
    }

    /// <summary>
    /// Returns the dead state once hit points reach zero or below, otherwise null.
    /// </summary>
    public override PawnState Update(Pawn myPawn)
    {
        PawnState nextState = null;

        if (myPawn.HitPoints <= 0)
        {
            nextState = PawnFSM.StateDead;
        }
        return nextState;
    }

    public override void Stop(Pawn myPawn, PawnState nextState)
    {
    }

    /// <summary>
    /// Replaces a running action only if it accepts the interruption or forceInterrupt is set,
    /// ending it first. Begin is not called here; entering the action state does that. A null pawn
    /// or a refused interruption returns false.
    /// </summary>
    public virtual bool PrepareAction(Pawn myPawn, PawnActionBase action, bool forceInterrupt = false, bool random = false)
    {
        if (myPawn != null)
        {
            if (myPawn.CurrentAction != null)
            {
                if (myPawn.CurrentAction.CanBeInterruptedBy(action) || forceInterrupt)
                {
                    myPawn.CurrentAction.End(myPawn);
                    myPawn.CurrentAction = action;
                    return true;
                }
            }
            else
            {
                myPawn.CurrentAction = action;
                return true;
            }
        }
        return false;
    }
}

/// <summary>
/// Active while an action runs; leaving it always ends and clears the action.
/// </summary>
public class PawnStateAction : PawnState
{
    public override string DisplayName
    {
        get { return "Action"; }
    }

    /// <summary>
    /// Begins the action installed before the switch and clears IsDestinationPlayerSet.
    /// </summary>
    public override void Start(Pawn myPawn, PawnState prevState)
    {
        BeginCurrentAction(myPawn);
        myPawn.IsDestinationPlayerSet = false;
    }

    /// <summary>
    /// Ticks the action and returns the default state when it is complete, or when none is set. The
    /// identity check keeps the state if Tick replaced CurrentAction, so a finished old action does
    /// not cut off its successor. Hit points are not checked here.
    /// </summary>
    public override PawnState Update(Pawn myPawn)
    {
        PawnState nextState = null;

        PawnActionBase currentAction = myPawn.CurrentAction;
        if (currentAction != null)
        {
            currentAction.Tick(myPawn);

            if (currentAction.IsComplete && currentAction == myPawn.CurrentAction)
            {
                nextState = PawnFSM.StateDefault;
            }
        }
        else
        {
            nextState = PawnFSM.StateDefault;
        }

        return nextState;
    }

    /// <summary>
    /// Clearing CurrentAction after End also leaves the ended action in PrevAction.
    /// </summary>
    public override void Stop(Pawn myPawn, PawnState nextState)
    {
        EndCurrentAction(myPawn);
        myPawn.CurrentAction = null;
    }

    /// <summary>
    /// Unlike the base version it begins the new action itself, because the swap happens while this
    /// state is already active. Begin is called on the installed clone, not the asset passed in.
    /// </summary>
    public override bool PrepareAction(Pawn myPawn, PawnActionBase action, bool forceInterrupt = false, bool random = false)
    {
        if (myPawn != null)
        {
            if (myPawn.CurrentAction != null)
            {
                if (myPawn.CurrentAction.CanBeInterruptedBy(action) || forceInterrupt)
                {
                    EndCurrentAction(myPawn);
                    myPawn.CurrentAction = action;
                    myPawn.CurrentAction.Begin(myPawn);
                    return true;
                }
            }
            else
            {
                myPawn.CurrentAction = action;
                myPawn.CurrentAction.Begin(myPawn);
                return true;
            }
        }
        return false;
    }

    private void BeginCurrentAction(Pawn myPawn)
    {
        if (myPawn.CurrentAction != null)
        {
            myPawn.CurrentAction.Begin(myPawn);
        }
    }

    private void EndCurrentAction(Pawn myPawn)
    {
        if (myPawn.CurrentAction != null)
        {
            myPawn.CurrentAction.End(myPawn);
        }
    }
}

/// <summary>
/// Terminal state: Update always returns null and PrepareAction refuses every action, so DoAction
/// fails once the pawn is dead.
/// </summary>
public class PawnStateDead : PawnState
{
    public override string DisplayName
    {
        get { return "Dead"; }
    }

    public override void Start(Pawn myPawn, PawnState prevState)
    {
        // Animator is dereferenced without a check, so a pawn that can die needs one assigned.
        myPawn.Animator.SetTrigger(PlayerAnimParameters.DEAD);
        if(myPawn.m_OnDeath != null)
        {
            myPawn.m_OnDeath.Invoke();
        }
    }

    public override PawnState Update(Pawn myPawn)
    {
        PawnState nextState = null;
        return nextState;
    }

    public override void Stop(Pawn myPawn, PawnState nextState)
    {
    }

    public override bool PrepareAction(Pawn myPawn, PawnActionBase action, bool forceInterrupt = false, bool random = false)
    {
        return false;
    }
}
