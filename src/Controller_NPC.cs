using UnityEngine;
using FSM;
using Rust.ObjectPooling;

// A civilian: a state machine (NPCState_Idle, Flee, Struggle, Dead) and an actor that zombies can
// chase and grab. m_behavior decides whom it goes with: Run makes the player its flee target at
// once, WaveForHelp waves until the player comes within WakeDistance of it (in x: -6 means six
// units before it), None leaves it standing. In Flee it follows the target at m_offsetFromPlayer
// (or runs from it when m_Follow is off) through the animator's Speed and Direction; Speed is
// eased into m_currentSpeed. While m_active is off (a driver, a body waiting for the pool) the
// states leave it alone. A kill by the player is reported through Game.OnPlayerKillNPC.
public class Controller_NPC : MachineMonoBehaviour<Controller_NPC, NPCState>, IRecyclable, IActor, ICharacter
{
	public ActorDesc m_desc;
	public Animator m_animator;
	public Transform m_headSocket;
	public ENPCBehavior m_behavior;
	public bool m_active = true;
	public Vector3 m_offsetFromPlayer = Vector3.zero;
	public bool m_Follow = true;
	public float m_speedDampTime = 0.25f;

	public bool m_shootsZombies;
	public float m_shootRange = 8.0f;
	public float m_shotInterval = 1.0f;
	public WeaponDesc m_rangedWeaponDesc;
	public WeaponDesc m_meleeWeaponDesc;
	[System.NonSerialized]
	public Weapon m_rangedWeapon;
	[System.NonSerialized]
	public Weapon m_meleeWeapon;

	public float m_struggleTime = 3.0f;
	public bool m_attacksDuringStruggle;
	[System.NonSerialized]
	public float m_currentStruggleTime;

	[System.NonSerialized]
	public Transform m_fleeTarget;
	[System.NonSerialized]
	public float m_currentSpeed;
	[System.NonSerialized]
	public RunnerAnimEventManger m_Events;

	private StruggleManager m_struggleManager;
	private bool m_driving;
	private float m_nextShotTime;

	public float Speed { get; set; }
	public float Direction { set { SetAnimatorParameter<float>(NPCAnimParameters.DIRECTION, value); } }
	public bool Struggling { get; set; }
	public ENPCDeathType DeathType { get; set; }

	public bool Driving
	{
		get { return m_driving; }
		set
		{
			// Getting out of a vehicle puts the NPC on the lane where it stands.
			if (m_driving && !value)
			{
				LockedYPosition = transform.position.y;
			}
			m_driving = value;
			SetAnimatorParameter<bool>(NPCAnimParameters.DRIVING, value);
		}
	}

	#region IActor
	public Animator Animator { get { return m_animator; } }
	public AwarenessManager AwarenessManager { get { return null; } }
	public GameObject GameObject { get { return gameObject; } }
	public StruggleManager StruggleManager { get { return m_struggleManager; } }
	public EIdleType IdleType { get { return EIdleType.None; } set { } }
	public Vector3 Position { get { return transform.position; } }
	public Quaternion Rotation { get { return transform.rotation; } }
	public int HitPoints { get; set; }
	public int MaxHitPoints { get { return m_desc.m_hitpoints; } }
	public int DrainDamage { get { return 0; } }
	public int DrainEndurance { get { return m_desc.m_drainEndurance; } }
	public int BiteDamage { get { return 0; } }
	public int BiteEndurance { get { return m_desc.m_biteEndurance; } }
	public float DrainDuration { get { return 0f; } }
	public float BiteDuration { get { return 0f; } }
	public float GrabDistance { get { return m_desc.m_grabDistance; } }
	public float LockedYPosition { get; set; }
	public float TakedownDistance { get { return m_desc.m_takedownDistance; } }
	public float TimeOfDeath { get; set; }
	public float StruggleDistance { get { return -1f; } }
	public float WakeDelay { get { return 0f; } }
	public float WakeDelayOverride { set { } }
	public float WakeDistance { get { return m_desc.m_wakeDistance; } }
	public float WakeDistanceOverride { set { } }
	public bool IsDead { get { return HitPoints <= 0; } }
	public bool IsPlayer { get { return false; } }
	#endregion

	public CharacterType CharacterType { get { return CharacterType.NPC; } }

	public Transform GetTransform()
	{
		return transform;
	}

	protected override void Awake()
	{
		base.Awake();
		if (m_animator == null)
		{
			m_animator = GetComponent<Animator>();
		}
		if (m_desc == null)
		{
			m_desc = ScriptableObject.CreateInstance<ActorDesc>();
		}
		HitPoints = MaxHitPoints;

		// The states reach both without a check, so an NPC always has them.
		m_struggleManager = GetComponent<StruggleManager>();
		if (m_struggleManager == null)
		{
			m_struggleManager = gameObject.AddComponent<StruggleManager>();
		}
		m_Events = GetComponent<RunnerAnimEventManger>();
		if (m_Events == null)
		{
			m_Events = gameObject.AddComponent<RunnerAnimEventManger>();
		}
	}

	protected override void Start()
	{
		base.Start();
		NextState = new NPCState_Idle();
		LockedYPosition = transform.position.y;
		SetAnimatorParameter<int>(NPCAnimParameters.BEHAVIOR, (int)m_behavior);

		// Ranged weapon drawn, melee weapon sheathed; the struggle swaps them and back.
		m_rangedWeapon = EquipWeapon(m_rangedWeaponDesc);
		if (m_rangedWeapon != null)
		{
			m_rangedWeapon.DrawWeapon(false);
		}
		m_meleeWeapon = EquipWeapon(m_meleeWeaponDesc);
	}

	protected override void Update()
	{
		if (m_active && !m_driving && m_fleeTarget == null && !IsDead)
		{
			FindFleeTarget();
		}

		base.Update();

		m_currentSpeed = Mathf.Lerp(m_currentSpeed, Speed, m_speedDampTime > 0f ? Mathf.Clamp01(Time.deltaTime / m_speedDampTime) : 1f);
		SetAnimatorParameter<float>(NPCAnimParameters.SPEED, m_currentSpeed);
	}

	void LateUpdate()
	{
		// A driver rides at the vehicle's height; anyone else keeps to its lane's height.
		if (!m_driving)
		{
			Vector3 position = transform.position;
			position.y = LockedYPosition;
			transform.position = position;
		}
	}

	private void FindFleeTarget()
	{
		Game game = Game.Instance();
		if (game == null || game.Player == null)
		{
			return;
		}
		Transform player = game.Player.transform;
		if (m_behavior == ENPCBehavior.Run
			|| (m_behavior == ENPCBehavior.WaveForHelp && player.position.x >= transform.position.x + WakeDistance))
		{
			m_fleeTarget = player;
		}
	}

	private Weapon EquipWeapon(WeaponDesc desc)
	{
		if (desc == null)
		{
			return null;
		}
		Weapon weapon = desc.Instantiate(this) as Weapon;
		if (weapon != null)
		{
			weapon.OnEquipped();
		}
		return weapon;
	}

	// Shoots the nearest living zombie within m_shootRange, once per m_shotInterval, aiming for
	// the head. Returns true while it has such a zombie to deal with (it then stands and faces it),
	// false when it has nothing to shoot at or no ranged weapon, or is struggling.
	public bool ShootBehavior()
	{
		if (m_rangedWeapon == null || Struggling || IsDead)
		{
			return false;
		}

		Controller_Enemy target = null;
		float targetDistance = m_shootRange;
		foreach (Controller_Enemy enemy in FindObjectsOfType<Controller_Enemy>())
		{
			if (!enemy.isActiveAndEnabled || enemy.IsDead || enemy.HitPoints <= 0)
			{
				continue;
			}
			float distance = Vector3.Distance(enemy.Position, transform.position);
			if (distance <= targetDistance)
			{
				target = enemy;
				targetDistance = distance;
			}
		}
		if (target == null)
		{
			return false;
		}

		Speed = 0f;
		Vector3 direction = target.Position - transform.position;
		direction.y = 0f;
		if (direction.sqrMagnitude > 0.0001f)
		{
			transform.rotation = Quaternion.LookRotation(direction);
		}

		if (Time.time >= m_nextShotTime)
		{
			m_nextShotTime = Time.time + m_shotInterval;
			if (m_animator != null)
			{
				m_animator.SetTrigger(PlayerAnimParameters.SHOOT);
			}

			WeaponRanged ranged = m_rangedWeapon as WeaponRanged;
			DamageInfo damage = new DamageInfo();
			damage.AttackerType = DamageTarget.NPC;
			damage.Attacker = this;
			damage.VictimType = DamageTarget.Zombie;
			damage.Victim = target.gameObject;
			damage.WeaponType = m_rangedWeapon.WeaponType;
			damage.DamageType = EEnemyDamageType.Headshot;
			damage.DamageAmount = ranged != null && ranged.Attributes != null ? ranged.Damage : 1;
			target.TakeDamage(ref damage);
		}
		return true;
	}

	public void SetAnimatorParameter<T>(int hash, T value)
	{
		if (m_animator == null)
		{
			return;
		}
		object boxed = value;
		if (boxed is bool)
		{
			m_animator.SetBool(hash, (bool)boxed);
		}
		else if (boxed is int)
		{
			m_animator.SetInteger(hash, (int)boxed);
		}
		else if (boxed is float)
		{
			m_animator.SetFloat(hash, (float)boxed);
		}
	}

	public void Initialize(ActorDesc desc)
	{
		if (desc != null)
		{
			m_desc = desc;
		}
		HitPoints = MaxHitPoints;
	}

	public void ResetActor()
	{
		HitPoints = MaxHitPoints;
		TimeOfDeath = 0f;
		m_active = true;
		Driving = false;
		Struggling = false;
		m_fleeTarget = null;
		Speed = 0f;
		m_currentSpeed = 0f;
		DeathType = ENPCDeathType.Default;
		if (m_animator != null)
		{
			m_animator.ResetTrigger(NPCAnimParameters.DEAD);
		}
		SetAnimatorParameter<int>(NPCAnimParameters.BEHAVIOR, (int)m_behavior);
		NextState = new NPCState_Idle();
	}

	public void SuspendActor()
	{
		m_active = false;
		ObjectPool.Instance.Recycle(gameObject);
	}

	public void OnSpawnFromPool()
	{
		ResetActor();
	}

	public void OnRecycle()
	{
	}

	public void StruggleAttack(ref DamageInfo damageInfo)
	{
	}

	public void TakeDamage(ref DamageInfo damageInfo)
	{
		// Hits on a body are ignored, so a death is handled and reported once.
		if (HitPoints <= 0)
		{
			return;
		}

		HitPoints -= damageInfo.DamageAmount;
		if (HitPoints > 0)
		{
			return;
		}

		damageInfo.VictimKilled = true;
		TimeOfDeath = Time.time;
		switch (damageInfo.DamageType)
		{
			case EEnemyDamageType.Critical:
			case EEnemyDamageType.CriticalHeavy:
			case EEnemyDamageType.CriticalShotgun:
			case EEnemyDamageType.Headshot:
			case EEnemyDamageType.HeadshotShotgun:
				DeathType = ENPCDeathType.Headshot;
				break;
			default:
				DeathType = m_currentSpeed > 0.1f ? ENPCDeathType.Running : ENPCDeathType.Default;
				break;
		}
		NextState = new NPCState_Dead();

		if (damageInfo.AttackerType == DamageTarget.Player && Game.Instance() != null)
		{
			Game.Instance().OnPlayerKillNPC(this, damageInfo);
		}
	}

	public void TakeDamageNoReaction(int dmg)
	{
		HitPoints -= dmg;
	}

	public void TakeStatusEffect(EStatusEffect Effect)
	{
		// Only fire harms a civilian; it is added once and burns down through TakeDamage.
		if (Effect == EStatusEffect.Fire && !GetComponent<StatusEffect_Fire>())
		{
			gameObject.AddComponent<StatusEffect_Fire>();
		}
	}

	public bool PlayCustomAnimation(string CustomAnimation, bool Interruptible = false)
	{
		if (m_animator == null || string.IsNullOrEmpty(CustomAnimation))
		{
			return false;
		}
		m_animator.Play(CustomAnimation);
		return true;
	}
}
