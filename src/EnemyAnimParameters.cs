/*
 * Hashes each zombie parameter name once with Animator.StringToHash. The enemy states can then
 * call SetBool, SetFloat and SetInteger with ints instead of strings. Each name must match a
 * parameter in the zombie controller exactly, or calls using that hash find nothing.
 */
using UnityEngine;

// Hashes of the zombie animator's parameters.
public static class EnemyAnimParameters
{
	public static readonly int ALERT_TRIGGER = Animator.StringToHash("AlertTrigger");
	public static readonly int CHASE = Animator.StringToHash("Chase");
	public static readonly int CUSTOM = Animator.StringToHash("Custom");
	public static readonly int DAMAGED_TRIGGER = Animator.StringToHash("DamagedTrigger");
	public static readonly int DAMAGE_TYPE = Animator.StringToHash("DamageType");
	public static readonly int DEAD = Animator.StringToHash("Dead");
	/// <summary>
	/// EnemyState_Dead sets this to the enemy's DeathType cast to int, then sets DEAD.
	/// </summary>
	public static readonly int DEATH_TYPE = Animator.StringToHash("DeathType");
	public static readonly int IDLE = Animator.StringToHash("Idle");
	public static readonly int IDLEBASICINDEX = Animator.StringToHash("IdleBasicIndex");
	public static readonly int IDLE_TYPE = Animator.StringToHash("IdleType");
	public static readonly int INTERRUPT = Animator.StringToHash("Interrupt");
	public static readonly int SPEED = Animator.StringToHash("Speed");
	public static readonly int STRUGGLE = Animator.StringToHash("Struggle");
	public static readonly int STRUGGLE_EAT = Animator.StringToHash("StruggleEat");
	public static readonly int WALKINDEX = Animator.StringToHash("WalkIndex");
}
