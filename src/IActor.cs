/*
 * Contract for actors, covering their animator, awareness and struggle managers, health, grab,
 * bite and drain tuning, wake-up timing, and calls to set up, reset, suspend, damage and animate
 * them.
 */
using UnityEngine;


public interface IActor
{
  Animator Animator { get; }
  AwarenessManager AwarenessManager { get; }
  GameObject GameObject { get; }
  StruggleManager StruggleManager { get; }
  EIdleType IdleType { get; set; }
  Vector3 Position { get; }
  Quaternion Rotation { get; }
  int HitPoints { get; }
  int MaxHitPoints { get; }
  int DrainDamage { get; }
  int DrainEndurance { get; }
  int BiteDamage { get; }
  int BiteEndurance { get; }
  float DrainDuration { get; }
  float BiteDuration { get; }
  float GrabDistance { get; }
  float LockedYPosition { get; set; }
  float TakedownDistance { get; }
  float TimeOfDeath { get; set; }
  float StruggleDistance { get; }
  float WakeDelay { get; }
  /// <summary>
  /// The override setters are write-only; the getters beside them expose the values in use.
  /// </summary>
  float WakeDelayOverride { set; }
  float WakeDistance { get; }
  float WakeDistanceOverride { set; }
  bool IsDead { get; }
  bool IsPlayer { get; }

  void Initialize(ActorDesc desc);
  void ResetActor();
  void SuspendActor();
  /// <summary>
  /// DamageInfo is passed by ref, so an implementation may change the caller's copy.
  /// </summary>
  void StruggleAttack(ref DamageInfo damageInfo);
  void TakeDamage(ref DamageInfo damageInfo);
  void TakeDamageNoReaction(int dmg);
  void TakeStatusEffect(EStatusEffect Effect);
  /// <summary>
  /// Interruptible defaults to false when omitted; the bool result reports the outcome.
  /// </summary>
  bool PlayCustomAnimation(string CustomAnimation, bool Interruptible = false);
}
