/*
 * Drives a pooled enemy actor as a state machine of EnemyState objects, changed by assigning
 * NextState, and reports hits, deaths and status changes to an Animator through parameters and
 * triggers. Per-enemy tuning comes from the EnemyDesc passed to Initialize; several getters use
 * that description unless an override field holds a set value. Damage arrives through TakeDamage,
 * StruggleAttack or OnNearbyExplosion. Each lowers m_hitPoints, plays blood and dismemberment
 * through PlayBloodVFX and the BodyPartManager, and on a kill calls OnDeath. LateUpdate suspends
 * the enemy back to the object pool once the player is far enough ahead, and a pool spawn runs
 * ResetActor to start again in the idle state.
 */
using UnityEngine;
using System.Collections;
using Rust.ObjectPooling;
using FSM;


[RequireComponent (typeof(Animator))]
public class Controller_Enemy : MachineMonoBehaviour<Controller_Enemy, EnemyState>, IRecyclable, IActor
{
    /// <summary>
    /// Source of base hit points, distances, damage values and timings. ResetActor and most getters
    /// dereference it, so it must be set before they run.
    /// </summary>
    public EnemyDesc m_desc;
    public EIdleType m_startIdleType = EIdleType.Basic;
    public EWalkType m_startWalkType = EWalkType.UprightDragLeftFoot;
    public EIdleBasicType m_startBasicIdleType = EIdleBasicType.Upright_0;
    /// <summary>
    /// Hidden by Initialize and ResetActor, and shown by OnDeath.
    /// </summary>
    public GameObject m_deadEyes;
    public Animator Animator { get { return m_animator; } }
    protected Animator m_animator;
    public AwarenessManager AwarenessManager { get { return m_awarenessManager; } }
    protected bool m_isEating;
    protected AwarenessManager m_awarenessManager;
    /// <summary>
    /// Invoked by SuspendActor before the animator flags are cleared and the object is recycled.
    /// </summary>
    public System.Action OnSuspendActor;
    protected AnimOverrideManager m_animOverrideManager;
    protected BodyPartManager m_partManager;
    /// <summary>
    /// Stays -1 until Initialize or ResetActor copies the description's hit points.
    /// </summary>
    protected int m_hitPoints = -1;

    #region Overrides
    protected float m_timeOfDeath = 0;  // Time when this zombie died
    protected bool m_obstaclePlaying = false;
    /// <summary>
    /// A negative value means "no override" here and in the alert and clean-up fields. The wake
    /// distance override below uses 0 for that instead.
    /// </summary>
    protected float m_wakeDelayOverride = -1;
    /// <summary>
    /// Zero means "use m_desc.m_wakeDistance". Setting WakeDistanceOverride to 0 therefore restores
    /// the description value rather than forcing a zero distance.
    /// </summary>
    protected float m_wakeDistanceOverride = 0;
    protected float m_alertDurationOverride = -1;
    protected float m_cleanUpDistanceOverride = -1;
    protected EIdleType m_idleType = EIdleType.Basic;
    protected EIdleBasicType m_idleBasicType = EIdleBasicType.Upright_0;
    protected EWalkType m_walkType = EWalkType.UprightDragLeftFoot;
    protected EDeathType m_deathType = EDeathType.Generic;
    protected bool m_idleLocked = false;
    protected ActorInteractParameters m_interactParameters;
    #endregion

    protected GameObject m_nameTag = null;
    /// <summary>
    /// Distance from the explosion trigger, in world units, within which OnNearbyExplosion plays
    /// the explosion death and knockback instead of the shotgun death.
    /// </summary>
    private static readonly int EXPLOSION_KNOCKBACK_PROXIMITY = 3;
	
	#region IActor Population
    public GameObject GameObject { get { return gameObject; } }
    public StruggleManager StruggleManager { get { return null; } }
	/// <summary>
	/// Unlike IsDead, Chase and Idle call State.GetType() with no null check, so they need a state
	/// to be set.
	/// </summary>
	public bool Chase { get { return (State.GetType() == typeof(EnemyState_Chase)); } }
    /// <summary>
    /// A missing state counts as dead, so callers that early-out on IsDead also skip enemies whose
    /// machine has no state yet.
    /// </summary>
    public bool IsDead { get { return State == null || State.GetType() == typeof(EnemyState_Dead); } }
    public bool IsPlayer { get { return false; } }
    public EIdleType IdleType
    {
        get { return m_idleType; }
        set { m_idleType = value; }
    }
    public EIdleBasicType IdleBasicType
    {
        get { return m_idleBasicType; }
        set { m_idleBasicType = value; }
    }
    public EWalkType WalkType
    {
        get { return m_walkType; }
        set { m_walkType = value; }
    }

    public ETakedownType TakedownType { get; set; }
    public EDeathType DeathType
    {
        get { return m_deathType; }
        set { m_deathType = value; }
    }
    public float DiveDistance { get { return m_desc.m_diveDistance; } }
    public float EatDistance { get { return m_desc.m_eatDistance; } }
    public int HitPoints { get { return m_hitPoints; } set { m_hitPoints = value; } }
    public bool Idle { get { return (State.GetType() == typeof(EnemyState_Idle)); } }
    public int MaxHitPoints { get { return m_desc.m_hitpoints; } }
    public int DrainDamage { get { return m_desc.m_drainDamage; } }
    public int DrainEndurance { get { return 0; } }
    public int BiteDamage { get { return m_desc.m_biteDamage; } }
    public int BiteEndurance { get { return 0; } }
    public float DrainDuration { get { return m_desc.m_drainDuration; } }
    public float BiteDuration { get { return m_desc.m_biteDuration; } }
    /// <summary>
    /// The override wins when it is 0 or greater. For example, WakeDelayOverride = 0 gives no
    /// delay, while -1 falls back to m_desc.WakeDelay.
    /// </summary>
    public float WakeDelay { get { return (m_wakeDelayOverride < 0) ? m_desc.WakeDelay : m_wakeDelayOverride; } }
    public float WakeDelayOverride { set { m_wakeDelayOverride = value; } }
    public float WakeDistance { get { return (m_wakeDistanceOverride == 0) ? m_desc.m_wakeDistance : m_wakeDistanceOverride; } }
    public float WakeDistanceOverride { set { m_wakeDistanceOverride = value; } }
    public float AlertDuration { get { return (m_alertDurationOverride < 0) ? m_desc.AlertDuration : m_alertDurationOverride; } }
    public float AlertDurationOverride { get { return m_alertDurationOverride; } set { m_alertDurationOverride = value; } }
    public float CleanUpDistance { get { return (m_cleanUpDistanceOverride < 0) ? m_desc.CleanupDistance : m_cleanUpDistanceOverride; } }
    public float CleanUpDistanceOverride { get { return m_cleanUpDistanceOverride; } set { m_cleanUpDistanceOverride = value; } }
    public float SpeedDampTime { get { return m_desc.SpeedDampTime; } }
    public float MaxSpeed { get { return m_desc.m_maxSpeed; } }
    public float DirectionDampTime { get { return m_desc.DirectionDampTime; } }
    public bool ObstaclePlaying { get { return m_obstaclePlaying; } }
    public float TimeOfDeath { get { return m_timeOfDeath; } set { m_timeOfDeath = value; } }
    public float GrabDistance { get { return m_desc.m_grabDistance; } }
    public float StruggleDistance { get { return m_desc.m_struggleDistance; } }
    public float TakedownDistance { get { return m_desc.m_takedownDistance; } }
    public Vector3 Position { get { return gameObject.transform.position; } }
    public Quaternion Rotation { get { return gameObject.transform.rotation; } }
    public bool IdleLocked { get { return m_idleLocked; } set { m_idleLocked = value; } }
    public ActorInteractParameters InteractParameters { get { return m_interactParameters; } set { m_interactParameters = value; } }
    #endregion


    public float LockedYPosition { get; set; }
    public AnimatorTagManager AnimatorTagManager { get; private set; }

    public bool IsEating { get { return m_isEating; } set { m_isEating = value; } }
    /// <summary>
    /// Backed entirely by the animator's CUSTOM_INTERRUPT bool, so reads and writes go straight to
    /// the Animator.
    /// </summary>
    public bool CustomInterupt { 
        get {return m_animator.GetBool(MonsterAnimParameters.CUSTOM_INTERRUPT);} 
        set {m_animator.SetBool(MonsterAnimParameters.CUSTOM_INTERRUPT, value);} 
    }
    public BodyPartManager PartManager { get { return m_partManager; } }


    #region Interface Implementations
    /// <summary>
    /// The object pool calls this on reuse. ResetActor restores hit points, flags, body parts and
    /// the idle state left over from the enemy's previous life.
    /// </summary>
    public void OnSpawnFromPool()
    {
        ResetActor();
    }
    public void OnRecycle()
    {
    }
    #endregion

    protected override void Awake()
    {
        // Awake caches these components; later code such as LateUpdate, TakeDamage and ResetActor
        // uses them without looking them up again.
        m_animator = GetComponent<Animator>();
        m_awarenessManager = GetComponent<AwarenessManager>();
        m_partManager = GetComponent<BodyPartManager>();
        AnimatorTagManager = GetComponent<AnimatorTagManager>();
    }

    protected override void Start()
    {
        base.Start();
        // The machine starts every enemy idle; ResetActor sets the same state again on pool reuse.
        NextState = new EnemyState_Idle();
        m_partManager.InitializeMissingBodyPart();
    }

    void LateUpdate()
    {
        // Runs every frame after animation so the height stays at LockedYPosition whatever the
        // animator or a tween moved it to.
        LockYPosition();

        // Updates the on ground state for the animator if needed
        if (!m_animator.GetBool(MonsterAnimParameters.ONGROUND))
        {
            // The two branches keep the ONGROUND bool equal to whether the current animator state
            // carries the "OnGround" tag, writing only when the two disagree.
            if (AnimatorTagManager.IsTagSet("OnGround"))
                m_animator.SetBool(MonsterAnimParameters.ONGROUND, true);
        }
        else
        {
            if (m_animator.GetBool(MonsterAnimParameters.ONGROUND) && !AnimatorTagManager.IsTagSet("OnGround"))
                m_animator.SetBool(MonsterAnimParameters.ONGROUND, false);
        }

        // Clean up idle zombies if we're too far away
        if (Game.Instance().Player != null)
        {
            // Only the x distance with the player ahead counts. For example, with CleanUpDistance
            // 20, an enemy at x = 5 is suspended once the player passes x = 25, while enemies
            // ahead of the player are never cleaned up here.
            if (Game.Instance().Player.transform.position.x - transform.position.x > CleanUpDistance)
            {
                // If this is panicing a civilian set Target to null 
                // this should preven the civilian from dying oncd its removed
                if (State != null && State.GetType() == typeof(EnemyState_Struggle))
                {
                    // Clearing the target before suspending detaches the struggling civilian from
                    // this enemy.
                    AwarenessManager.Target = null;
                }

                SuspendActor();
            }
        }
    }

    public void Initialize(ActorDesc desc)
    {
        // A description of another ActorDesc type becomes null here and takes the warning branch,
        // which gives 1 hit point.
        m_desc = desc as EnemyDesc;
        m_deadEyes.SetActive(false);

        if (m_desc != null)
        {
            m_hitPoints = m_desc.m_hitpoints;

            if (Game.Instance().EnvironmentManager != null)
            {
                EnvironmentManager.ChunkInstanceInfo currentChunk = Game.Instance().EnvironmentManager.CurrentChunk;
                if (currentChunk != null)
                {
                    // Higher chunk intensity adds hit points on top of the description value. For
                    // example, 3 base points at intensity 6 fail the < 4 and < 5 tests and first
                    // match < 8, giving 6. ResetActor later restores only the base value.
                    int intensity = currentChunk.Intensity;
                    if (intensity < 4)
                    {
                        m_hitPoints = m_hitPoints;
                    }
                    else if (intensity < 5)
                    {
                        m_hitPoints = m_hitPoints + 1;
                    }
                    else if (intensity < 5)
                    {
                        m_hitPoints = m_hitPoints + 2;
                    }
                    else if (intensity < 8)
                    {
                        m_hitPoints = m_hitPoints + 3;
                    }
                    else if (intensity < 9)
                    {
                        m_hitPoints = m_hitPoints + 4;
                    }
                    else
                    {
                        m_hitPoints = m_hitPoints + 5;
                    }
                }
            }
        }
        else
        {
            Debug.LogWarning("Desc is not valid!");
            m_hitPoints = 1;
        }
    }

    public void SetNamed(string zName)
    {
        // Runs as a coroutine because the tag prefab loads asynchronously from Resources.
        StartCoroutine(SetNamedCoroutine(zName));
    }
    protected IEnumerator SetNamedCoroutine(string zName)
    {
        ResourceRequest rr = Resources.LoadAsync<GameObject>("Characters/Special/NameTag");
        // Waits until the asynchronous load finishes; rr.asset is null if nothing exists at that
        // path.
        yield return rr;

        GameObject o = rr.asset as GameObject;
        if (o != null)
        {
            o = Instantiate(o) as GameObject;
            if (o != null)
            {
                TextMesh tm  = o.GetComponentInChildren<TextMesh>();
                if (tm != null)
                {
                    tm.text = zName;
                }
                m_nameTag = o;
                // The tag is parented at the enemy's origin so it follows the enemy. SuspendActor
                // destroys it before recycling.
                o.transform.parent = gameObject.transform;
                o.transform.localPosition = Vector3.zero;
            }
        }
    }


    /// <summary>
    /// Does not reset the idle, walk or basic idle types, so values set by BlockedByFence or the
    /// status events carry over into the next life.
    /// </summary>
    public void ResetActor()
    {
        // Reset basic variables
        m_hitPoints = m_desc.m_hitpoints;
        m_timeOfDeath = 0;
        m_deathType = EDeathType.Generic;
        m_obstaclePlaying = false;
        m_idleLocked = false;

        if (m_partManager != null)
        {
            // Shows all body parts again, since parts broken off in the previous life stay hidden
            // otherwise.
            m_partManager.ShowAll(true);
        }
        m_deadEyes.SetActive(false);

        IgnoreBody();

        NextState = new EnemyState_Idle();
    }

    /// <summary>
    /// Stops the enabled child colliders from colliding with the enemy's own root collider. When
    /// the root collider is disabled, nothing is ignored.
    /// </summary>
    public void IgnoreBody()
    {
        Collider[] colliders = GetComponentsInChildren<Collider>();

        for (int i = 0; i < colliders.Length; i++)
        {
            if (colliders[i] != GetComponent<Collider>() && GetComponent<Collider>().enabled && colliders[i].enabled)
                Physics.IgnoreCollision(colliders[i], GetComponent<Collider>());
        }
    }

    /// <summary>
    /// Unhooks listeners, clears the chase, dead and idle animator flags, destroys any name tag,
    /// and then returns the object to the pool. The enemy comes back through OnSpawnFromPool.
    /// </summary>
    public void SuspendActor()
    {
        if (OnSuspendActor != null)
        {
            OnSuspendActor();
        }

        Animator.SetBool(EnemyAnimParameters.CHASE, false);
        Animator.SetBool(EnemyAnimParameters.DEAD, false);
        Animator.SetBool(EnemyAnimParameters.IDLE, false);

        if (m_nameTag != null)
        {
            Destroy(m_nameTag);
            m_nameTag = null;
        }

        ObjectPool.Instance.Recycle(gameObject);
    }

    public void StruggleAttack(ref DamageInfo damageInfo)
    {
        damageInfo.Victim = gameObject;

        // In a struggle, only melee crits and melee decapitations count as crits. That path reads
        // WeaponDesc as WeaponMeleeDesc, so such hits need a melee weapon description.
        bool isCrit = ((damageInfo.DamageType == EEnemyDamageType.CriticalMelee) || (damageInfo.DamageType == EEnemyDamageType.MeleeDecapitate));

        if (isCrit)
        {
            // A crit deals the enemy's remaining hit points, so it always kills unless
            // OnPlayerDamage lowers the amount below.
            damageInfo.DamageAmount = m_hitPoints;
            // The attacker's Euler angles are passed on as the break-off direction.
            Vector3 direction = damageInfo.Attacker.GameObject.transform.rotation.eulerAngles;
            if ((damageInfo.WeaponDesc as WeaponMeleeDesc).m_smashHead)
            {
                m_partManager.BreakOffHeadParts(direction, 100);
            }
            else if ((damageInfo.WeaponDesc as WeaponMeleeDesc).m_decapitateHead)
            {
                // Sends the head back and upward: 50 units against the enemy's facing plus 125 up,
                // with a strength of 150.
                Vector3 offsetDirection = transform.forward * -50 + new Vector3(0, 125, 0);
                m_partManager.BreakOffHeadWhole(offsetDirection, 150);
            }

            Game.Instance().Player.SlomoManager.Slomo(ESlomoType.MeleeCrit);
        }

        PlayBloodVFX(isCrit, damageInfo);

        int damageAmount = damageInfo.DamageAmount;
        // OnPlayerDamage receives the amount by ref and may change it. The adjusted local value,
        // not damageInfo.DamageAmount, is what is taken from m_hitPoints.
        Game.Instance().OnPlayerDamage(ref damageAmount, damageInfo);

        m_hitPoints -= damageAmount;

        // Death in a struggle reports the kill through OnDeath, as TakeDamage does.
        if (m_hitPoints <= 0)
        {
            // Let crits override death type
            if (isCrit)
            {
                // A killing crit uses the death type configured on the melee weapon; any other
                // death in a struggle uses the Struggle death type.
                m_deathType = (damageInfo.WeaponDesc as WeaponMeleeDesc).m_deathOverride;
            }
            else
            {
                m_deathType = EDeathType.Struggle;
            }

            OnDeath(damageInfo);
            damageInfo.VictimKilled = true;
        }
        else
        {
            // A struggle hit that does not kill always plays the Struggle damage reaction,
            // whatever the incoming damage type was.
            m_animator.SetInteger(EnemyAnimParameters.DAMAGE_TYPE, (int)EEnemyDamageType.Struggle);
            m_animator.SetTrigger(EnemyAnimParameters.DAMAGED_TRIGGER);

            SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.DamageEvent, damageInfo);
        }
    }

    /// <summary>
    /// Returns NaN for a null object. Every comparison with NaN is false, so distance checks
    /// against it never pass.
    /// </summary>
    public float GetDistanceToObject(GameObject obj)
    {
        if (obj == null)
        {
            return float.NaN;
        }
        return Vector3.Distance(obj.transform.position, gameObject.transform.position);
    }

    /// <summary>
    /// GetComponentsInChildren also returns the root's own colliders, so the loop covers the root
    /// as well as the children.
    /// </summary>
    public void EnableColliders(bool enabled)
    {
        // Set root collider state
        GetComponent<Collider>().enabled = enabled;

        // Set child collider states
        var cols = GetComponentsInChildren<Collider>();
        for (int i = 0; i < cols.Length; i++)
        {
            cols[i].enabled = enabled;
        }
    }

    /// <summary>
    /// Enemies with the NoLegs or StuckOnGround idle type count as grounded whatever the animator
    /// flag says.
    /// </summary>
    public bool IsOnGround()
    {
        return Animator.GetBool(MonsterAnimParameters.ONGROUND) || IdleType == EIdleType.NoLegs || IdleType == EIdleType.StuckOnGround;
    }

    protected void LockYPosition()
    {
        var v = gameObject.transform.position;
        v.y = LockedYPosition;
        gameObject.transform.position = v;
    }

    /// <summary>
    /// Marks the enemy as dead for hit-point checks without calling OnDeath. After this, TakeDamage
    /// returns at once because hit points are 0.
    /// </summary>
    public void OnDeathTrigger(EDeathType deathType)
    {
        m_deathType = deathType;
        m_hitPoints = 0;
    }

    /// <summary>
    /// Fire drops the current target. A living enemy then plays a heavy or heavy-head reaction with
    /// even odds.
    /// </summary>
    public void OnEvent_CatchFire()
    {
        m_awarenessManager.Target = null;
        if (HitPoints > 0)
        {
            if (Random.value < 0.5f)
                m_animator.SetInteger(EnemyAnimParameters.DAMAGE_TYPE, (int)EEnemyDamageType.HeavyHead);
            else
                m_animator.SetInteger(EnemyAnimParameters.DAMAGE_TYPE, (int)EEnemyDamageType.Heavy);
            m_animator.SetTrigger(EnemyAnimParameters.DAMAGED_TRIGGER);
            if (!IsOnGround())
            {
                // Only the last assignment counts, so the enemy wanders with an alert override of
                // 5.
                m_alertDurationOverride = 4;
                IdleType = EIdleType.Wander;
                m_alertDurationOverride = 5;
                NextState = new EnemyState_Idle();
            }
        }
    }

    public void OnEvent_CatchBlindness()
    {
        m_awarenessManager.Target = null;
        if (HitPoints > 0)
        {
            // Awareness stays off, so the enemy cannot pick up targets, until OnEvent_EndBlindness
            // turns it back on.
            m_awarenessManager.enabled = false;
            IdleType = EIdleType.Wander;
            m_alertDurationOverride = 5;
            NextState = new EnemyState_Idle();
        }
    }

    public void OnEvent_EndBlindness()
    {
        m_awarenessManager.enabled = true;
    }

    public void OnNearbyExplosion(GameObject trigger)
    {
        // Early out if already dead
        if (IsDead)
        {
            return;
        }

        // Cache off damage trigger
        DamageTrigger triggerInfo = trigger.GetComponent<DamageTrigger>();
        if (triggerInfo == null)
        {
            Debug.LogError("ERROR: Controller_Enemy::OnNearbyExplosion Trigger " + trigger.name + " contains no DamageTrigger.");
            return;
        }

        float knockbackDistance = triggerInfo.m_knockbackDistance;

        // Face towards explosion
        var lookPos = trigger.gameObject.transform.position;
        // Flattens the target point to y = 0 before turning toward it.
        lookPos.y = 0; // Stay on same y plane
        transform.LookAt(lookPos);

        float dist = Vector3.Distance(transform.position, trigger.gameObject.transform.position);
        // Example: an enemy 2.5 units from the trigger gets the explosion death, a random override
        // and a knockback; one 4 units away gets the shotgun death.
        if (dist <= EXPLOSION_KNOCKBACK_PROXIMITY)
        {
            m_deathType = EDeathType.Explosion;

            // Pick a death explosion
            var deathExplosions = m_desc.m_deathExplosions;
            if (deathExplosions != null && deathExplosions.Count > 0)
            {
                string explosion = deathExplosions[Random.Range(0, deathExplosions.Count)].m_path;
                // An entry with an empty path is skipped, so no override is applied for it.
                if (explosion != string.Empty)
                {
                    SetOverride(explosion);
                }
            }

            // Knock back the zombie
            iTweenExtensions.MoveTo(gameObject, gameObject.transform.position + gameObject.transform.forward
                * -knockbackDistance, 0.6f, 0.3f, EaseType.linear);
        }
        else
        {
            m_deathType = EDeathType.Shotgun;
        }

        // Break off parts
        if (m_partManager != null)
        {
            var v = transform.position - trigger.transform.position;
            // Two calls try to remove two random parts, both pushed away from the trigger with
            // strength 150.
            m_partManager.BreakOffRandomBodyPart(v, 150);
            m_partManager.BreakOffRandomBodyPart(v, 150);
        }

        // Grenade kills are reported with DamageTarget.Other as the attacker type; other explosive
        // weapons report the player.
        bool isGrenadeKill = triggerInfo.m_weaponType == EWeaponType.Grenade;

        // Kill the zombie
        var damage = new DamageInfo()
        {
            Attacker = Game.Instance().Player,
            AttackerType = isGrenadeKill ? DamageTarget.Other : DamageTarget.Player,
            VictimType = DamageTarget.Zombie,
            DamageType = EEnemyDamageType.Explosion,
            DamageAmount = m_hitPoints,
            WeaponType = triggerInfo.m_weaponType,
            VictimKilled = true
        };
        TakeDamage(ref damage);

        SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.DamageEvent, damage);
    }

    #region TakeDamage Methods
    public void TakeDamage(ref DamageInfo damageInfo)
    {
        // Already dead, for example after OnDeathTrigger or an earlier kill, so further hits have
        // no effect and play no VFX.
        if (m_hitPoints <= 0)
        {
            return;
        }
        
        // Hit an attached civilian? Stop it before taking more damage
        if (State.GetType() == typeof(EnemyState_Struggle) &&
            AwarenessManager.Target != null && !AwarenessManager.Target.IsPlayer && AwarenessManager.Target.HitPoints > 0)
        {
            (AwarenessManager.Target as Controller_NPC).StruggleManager.BreakStruggle();
            damageInfo.SavedCivilian = true;

            // We saved someone!
            SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.PlayerSavedCivilian, null);
            
            Game.Instance().OnRescue();
        }

        bool isCrit = (damageInfo.DamageType == EEnemyDamageType.Critical
            || damageInfo.DamageType == EEnemyDamageType.CriticalHeavy
            || damageInfo.DamageType == EEnemyDamageType.CriticalShotgun
            || damageInfo.DamageType == EEnemyDamageType.Headshot 
            || damageInfo.DamageType == EEnemyDamageType.HeadshotShotgun
            || damageInfo.DamageType == EEnemyDamageType.CriticalMelee
            || damageInfo.DamageType == EEnemyDamageType.MeleeDecapitate);

        if (isCrit)
        {
            damageInfo.DamageAmount = m_hitPoints; // Can't survive crits
        }

        // Don't kill non-crit, non-explosive attacks immediately
        if (((m_hitPoints - damageInfo.DamageAmount <= 0) && !isCrit
            && damageInfo.DamageType != EEnemyDamageType.Powerup
            && damageInfo.DamageType != EEnemyDamageType.Fire
            && damageInfo.DamageType != EEnemyDamageType.Explosion))
        {
            m_hitPoints = 1;
        }
        else
        {
            m_hitPoints -= damageInfo.DamageAmount;
        }

        if (m_hitPoints > 0)
        {
            m_animator.SetInteger(EnemyAnimParameters.DAMAGE_TYPE, (int)damageInfo.DamageType);
            m_animator.SetTrigger(EnemyAnimParameters.DAMAGED_TRIGGER);
        }
        else
        {
            // OnDeath runs before the death type is chosen below, so it sees the value held before
            // this hit.
            OnDeath(damageInfo);

            damageInfo.VictimKilled = true;

            // Special death types
            if (m_animator.GetBool(MonsterAnimParameters.ONGROUND) && damageInfo.DamageType != EEnemyDamageType.Explosion)
            {
                m_deathType = EDeathType.OnGround;
            }
            else if (m_deathType == EDeathType.Generic)
            {
                switch (damageInfo.DamageType)
                {
                    case EEnemyDamageType.Shotgun:
                    case EEnemyDamageType.CriticalHeavy:
                    case EEnemyDamageType.CriticalShotgun:
                    case EEnemyDamageType.HeadshotShotgun:
                        m_deathType = EDeathType.Shotgun;
                        break;
                    case EEnemyDamageType.Critical:
                    case EEnemyDamageType.Headshot:
                        m_deathType = EDeathType.Headshot;
                        break;
                    case EEnemyDamageType.Leg:
                        m_deathType = EDeathType.Legs;
                        break;
                    case EEnemyDamageType.Fire:
                        m_deathType = EDeathType.Fire;
                        break;
                    case EEnemyDamageType.Explosion:
                        m_deathType = EDeathType.Explosion;
                        break;
                    default:
                        m_deathType = EDeathType.Generic;
                        break;
                }

            }

            // Set death type to from-behind if the attacker is behind us,
            // otherwise face the attacker on crits
            if (m_deathType != EDeathType.OnGround && m_deathType != EDeathType.Explosion && 
                damageInfo.WeaponType != EWeaponType.SupportVehicle && 
                damageInfo.Attacker != null && damageInfo.Attacker.GameObject != null)
            {
                Vector3 offsetToPlayer = (damageInfo.Attacker.GameObject.transform.position - transform.position).normalized;

                // A negative dot means the attacker lies behind the enemy's facing. For example,
                // with forward (0,0,1) and the attacker at direction (0,0,-1) the dot is -1,
                // giving FromBehind. Crits from the front instead turn the enemy to face the
                // attacker.
                float dot = Vector3.Dot(offsetToPlayer, transform.forward);

                if (dot < 0)
                {
                    m_deathType = EDeathType.FromBehind;
                }
                else if (isCrit)
                {
                    transform.LookAt(damageInfo.Attacker.GameObject.transform);
                }
            }
        }

        PlayBloodVFX(isCrit, damageInfo);

        // During a struggle the target is left alone. Otherwise the attacker becomes the target.
        if (State.GetType() != typeof(EnemyState_Struggle))
        {
            AwarenessManager.Target = damageInfo.Attacker;

            // Get angry
            if (m_hitPoints > 0)
            {
                // A surviving enemy returns to idle with an alert time of a quarter of the damage.
                // For example, 10 damage gives 2.5.
                m_alertDurationOverride = damageInfo.DamageAmount / 4.0f;
                NextState = new EnemyState_Idle();
            }
        }
        else if (damageInfo.VictimKilled)
        {
            // Handled in struggle module
        }
    }

    /// <summary>
    /// Lowers hit points with no clamping, animation, VFX, events or death handling. Hit points can
    /// fall to 0 or below without OnDeath running.
    /// </summary>
    public void TakeDamageNoReaction(int dmg)
    {
        m_hitPoints -= dmg;
    }
    
    public void PlayBloodVFX(bool isCrit, DamageInfo damageInfo)
    {
        // The weapon's impact VFX, when a weapon description exists, replaces the forced headshot
        // path.
        string bloodVFX = string.Empty;
        if (damageInfo.ForceHeadshot)
        {
            bloodVFX = "VFX/Blood/p_blood_shotHead_01";
        }

        if (damageInfo.WeaponDesc != null)
        {
            bloodVFX = damageInfo.WeaponDesc.GetImpactVFX(isCrit, damageInfo.AltFire);
        }

        // Dismemberment needs a part manager and an attacker. The head block and the later chain
        // are separate checks, so a CriticalShotgun hit can lose its head and a random body part
        // in the same hit.
        if (damageInfo.Dismembered && m_partManager != null && damageInfo.Attacker != null)
        {
            // Figure out direction
            Vector3 direction = damageInfo.Attacker.GameObject.transform.rotation.eulerAngles;

            // break off parts
            if (damageInfo.DamageType == EEnemyDamageType.Critical || 
                damageInfo.DamageType == EEnemyDamageType.CriticalHeavy ||
                damageInfo.DamageType == EEnemyDamageType.CriticalShotgun ||
                damageInfo.DamageType == EEnemyDamageType.CriticalMelee)
            {
                // CriticalShotgun crits have a 20% chance to send the whole head flying and
                // otherwise shatter the head parts.
                if (damageInfo.DamageType == EEnemyDamageType.CriticalShotgun && 
                        Random.value < 0.2f)
                {
                    Vector3 offsetDirection = transform.forward * -100 + new Vector3(0, 125, 0);
                    m_partManager.BreakOffHeadWhole(offsetDirection, 150);
                }
                else
                {
                    m_partManager.BreakOffHeadParts(direction, 150);
                }
            }
            else if (damageInfo.DamageType == EEnemyDamageType.MeleeDecapitate)
            {
                Vector3 offsetDirection = transform.forward * -50 + new Vector3(0, 125, 0);
                m_partManager.BreakOffHeadWhole(offsetDirection, 150);
            }
            if (damageInfo.DamageType == EEnemyDamageType.Shotgun
                || damageInfo.DamageType == EEnemyDamageType.CriticalShotgun
                || damageInfo.DamageType == EEnemyDamageType.Explosion
                || damageInfo.DamageType == EEnemyDamageType.Powerup)
            {
                var bodypart = m_partManager.BreakOffRandomBodyPart(direction, 150);
                if (bodypart != null)
                {
                    damageInfo.LostArm = true;
                }

                // Blood on the body plays here whether or not a part actually came off.
                m_partManager.PlayBloodOnBody(bloodVFX);
            }
            else if (damageInfo.DamageType == EEnemyDamageType.Headshot)
            {
                m_partManager.BreakOffPart(BodyPartManager.BodyPartType.head1, direction, 50);
                m_partManager.PlayBloodOnHead(bloodVFX);
            }
            else if (damageInfo.DamageType == EEnemyDamageType.Leg)
            {
                // Random.Range with int arguments excludes the upper bound, so this picks 0 or 1
                // and each leg has even odds.
                switch (Random.Range(0, 2))
                {
                    case 0:
                        m_partManager.BreakOffPart(BodyPartManager.BodyPartType.legRight, direction, 0);
                        break;
                    case 1:
                        m_partManager.BreakOffPart(BodyPartManager.BodyPartType.legLeft, direction, 0);
                        break;
                }
            }
            else if (damageInfo.DamageType == EEnemyDamageType.Heavy)
            {
                // Turns the enemy to face the attacker before the heavy hit removes a part.
                transform.forward = (damageInfo.Attacker.GameObject.transform.position - transform.position).normalized;

                var bodypart = m_partManager.BreakOffRandomBodyPart(direction, 100);
                if (bodypart != null)
                {
                    damageInfo.LostArm = true;
                }

                m_partManager.PlayBloodOnBody(bloodVFX);
            }
            else if (damageInfo.DamageType == EEnemyDamageType.Basic)
            {
                var bodypart = m_partManager.BreakOffPart(BodyPartManager.BodyPartType.armLeft, direction, 100);
                if (bodypart != null)
                {
                    damageInfo.LostArm = true;
                }
            }
            else if (damageInfo.DamageType == EEnemyDamageType.BasicAlt)
            {
                var bodypart = m_partManager.BreakOffPart(BodyPartManager.BodyPartType.armRight, direction, 100);
                if (bodypart != null)
                {
                    damageInfo.LostArm = true;
                }
            }
            else
            {
                m_partManager.PlayBloodOnBody(bloodVFX);
            }
        }
        else
        {
            // Without dismemberment, crits bleed from the head and other hits from the body.
            if (isCrit)
            {
                m_partManager.PlayBloodOnHead(bloodVFX);
            }
            else
            {
                m_partManager.PlayBloodOnBody(bloodVFX);
            }
        }
    }
    #endregion

    public GameObject BreakOffRandomPart(Vector3 direction, float magnitude)
    {
        return m_partManager.BreakOffRandomBodyPart(direction, magnitude);
    }

    /// <summary>
    /// Kills are reported to Game only for descriptions marked IsZombie; other enemies still show
    /// dead eyes and run the part manager's death handling.
    /// </summary>
    protected virtual void OnDeath(DamageInfo damageInfo)
    {
        m_deadEyes.SetActive(true);

        m_partManager.OnDeath();

        if (Game.Instance() != null && m_desc.IsZombie)
        {
            Game.Instance().OnPlayerKill(this, damageInfo);
        }
    }

    /// <summary>
    /// The status component is added only when missing, so repeated fire or blindness does not
    /// stack copies.
    /// </summary>
    public void TakeStatusEffect(EStatusEffect Effect)
    {
        switch (Effect)
        {
            case EStatusEffect.Fire:
                if (!GetComponent<StatusEffect_Fire>())
                    gameObject.AddComponent<StatusEffect_Fire>();
                break;
            case EStatusEffect.Blindness:
                if (!GetComponent<StatusEffect_Blind>())
                    gameObject.AddComponent<StatusEffect_Blind>();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Clears INTERRUPT and fires the CUSTOM trigger, returning true in every case.
    /// </summary>
    public bool PlayCustomAnimation(string CustomAnimation, bool Interruptable = false)
    {
        Animator.SetBool(EnemyAnimParameters.INTERRUPT, false);
        Animator.SetTrigger(EnemyAnimParameters.CUSTOM);

        return true;
    }

    public void SetOverride(string overrideName)
    {
        // A null or empty name, or a missing override manager, leaves the animator controller
        // unchanged.
        if (!string.IsNullOrEmpty(overrideName) && m_animOverrideManager != null)
        {
            m_animOverrideManager.SetControllerFromName(overrideName);
        }
    }
    /// <summary>
    /// Runs from an animation event and shatters the head only once hit points are 0 or below.
    /// </summary>
    public void OnAnimEvent_StruggleDamagedEffects()
    {
        if (m_partManager != null && HitPoints <= 0)
        {
            m_partManager.BreakOffHeadParts(new Vector3(-1, 0, 0), 0.1f);
        }
    }

    /// <summary>
    /// ResetActor clears the obstacle flag on pool reuse but keeps the Fence idle type.
    /// </summary>
    public void BlockedByFence()
    {
        m_idleType = EIdleType.Fence;
        m_obstaclePlaying = true;
    }

    /// <summary>
    /// Hides or shows the body parts through the part manager. Without a part manager nothing
    /// changes.
    /// </summary>
    public void SetVisible(bool visible)
    {
        if (m_partManager != null)
        {
            m_partManager.ShowAll(visible);
        }
    }
}
