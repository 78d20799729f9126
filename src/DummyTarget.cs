/*
 * Fills every IActor member with a fixed answer. It has no animator, awareness manager or struggle
 * manager, and its damage, durations and distances are zero. It has one hit point, which depends
 * only on whether the component is live.
 */
using UnityEngine;

// A lure that enemies can target (a tossed flare carries one). It cannot be hurt or grabbed, and
// counts as dead once it is disabled or gone, so enemies then lose interest.
public class DummyTarget : MonoBehaviour, IActor
{
	public Animator Animator { get { return null; } }
	public AwarenessManager AwarenessManager { get { return null; } }
	public GameObject GameObject { get { return gameObject; } }
	/// <summary>
	/// Because this is null, EnemyState_Chase never calls BeginStruggle on the lure. Within
	/// GrabDistance the enemy eases its speed to zero and stays in place instead of grabbing.
	/// </summary>
	public StruggleManager StruggleManager { get { return null; } }
	public EIdleType IdleType { get { return EIdleType.None; } set { } }
	public Vector3 Position { get { return transform.position; } }
	public Quaternion Rotation { get { return transform.rotation; } }
	/// <summary>
	/// This follows IsDead, so it reads 1 while the component is active and enabled and 0
	/// afterwards. Health checks and death checks therefore always agree.
	/// </summary>
	public int HitPoints { get { return IsDead ? 0 : 1; } }
	public int MaxHitPoints { get { return 1; } }
	public int DrainDamage { get { return 0; } }
	public int DrainEndurance { get { return 0; } }
	public int BiteDamage { get { return 0; } }
	public int BiteEndurance { get { return 0; } }
	public float DrainDuration { get { return 0f; } }
	public float BiteDuration { get { return 0f; } }
	public float GrabDistance { get { return 0f; } }
	public float LockedYPosition { get; set; }
	public float TakedownDistance { get { return 0f; } }
	public float TimeOfDeath { get; set; }
	public float StruggleDistance { get { return 0f; } }
	public float WakeDelay { get { return 0f; } }
	public float WakeDelayOverride { set { } }
	public float WakeDistance { get { return 0f; } }
	public float WakeDistanceOverride { set { } }
	/// <summary>
	/// Disabling the component or its GameObject makes this true. A chasing enemy then clears its
	/// awareness target and returns to EnemyState_Idle.
	/// </summary>
	public bool IsDead { get { return !isActiveAndEnabled; } }
	public bool IsPlayer { get { return false; } }

	public void Initialize(ActorDesc desc) { }
	public void ResetActor() { }
	public void SuspendActor() { }
	public void StruggleAttack(ref DamageInfo damageInfo) { }
	public void TakeDamage(ref DamageInfo damageInfo) { }
	public void TakeDamageNoReaction(int dmg) { }
	public void TakeStatusEffect(EStatusEffect Effect) { }
	public bool PlayCustomAnimation(string CustomAnimation, bool Interruptible = false) { return false; }
}
