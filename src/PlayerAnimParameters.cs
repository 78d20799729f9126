/*
 * Precomputes Animator.StringToHash values for the runner controller's parameter names so callers
 * can set them by int. A hash depends only on its string, so pawns and civilians driven by the
 * same controller reach the same parameters through these fields. For the same reason, Custom,
 * CustomInterrupt and Dead equal the like-named hashes in EnemyAnimParameters,
 * MonsterAnimParameters and NPCAnimParameters. A name that does not match a parameter in the
 * controller exactly leaves calls with its hash finding nothing.
 */
using UnityEngine;

// Hashes of the runner animator's parameters (also used by pawns and civilians that share its controller).
public static class PlayerAnimParameters
{
	/// <summary>
	/// This integer parameter takes MovementType's values: 0 for Idle, 1 for Move and 2 for Run.
	/// </summary>
	public static readonly int MOVEMENT = Animator.StringToHash("Movement");
	public static readonly int AIM_STATE = Animator.StringToHash("AimState");
	public static readonly int SHOOT = Animator.StringToHash("Shoot");
	public static readonly int AUTOFIRE = Animator.StringToHash("AutoFire");
	public static readonly int STOPSHOOTING = Animator.StringToHash("StopShooting");
	public static readonly int RELOAD_START = Animator.StringToHash("ReloadStart");
	public static readonly int RELOAD_BYPASS_START = Animator.StringToHash("ReloadBypassStart");
	public static readonly int RELOADING = Animator.StringToHash("Reloading");
	public static readonly int CUSTOM = Animator.StringToHash("Custom");
	public static readonly int CUSTOM_INTERRUPT = Animator.StringToHash("CustomInterrupt");
	public static readonly int OBSTACLE_START = Animator.StringToHash("ObstacleStart");
	public static readonly int CHANGEWEAPON = Animator.StringToHash("ChangeWeapon");
	public static readonly int DEAD = Animator.StringToHash("Dead");
	public static readonly int CONTINUETORUN = Animator.StringToHash("ContinueToRun");
	public static readonly int RUNTYPE = Animator.StringToHash("RunType");
	public static readonly int MELEE_TYPE = Animator.StringToHash("MeleeType");
	public static readonly int COVERTYPE = Animator.StringToHash("CoverType");
	public static readonly int COVERSTART = Animator.StringToHash("CoverStart");
	public static readonly int COVERLOOP = Animator.StringToHash("CoverLoop");
	public static readonly int STRUGGLING = Animator.StringToHash("Struggling");
	public static readonly int STRUGGLINGFORWARD = Animator.StringToHash("StrugglingForward");
	public static readonly int STRUGGLE_START = Animator.StringToHash("StruggleStart");
	public static readonly int STRUGGLE_START_FORWARD = Animator.StringToHash("StruggleStartForward");
	public static readonly int STRUGGLE_ATTACK = Animator.StringToHash("StruggleAttack");
	public static readonly int POWERUP = Animator.StringToHash("PowerUp");
	public static readonly int USE_ACCESSORY_DRAW = Animator.StringToHash("UseAccessoryDraw");
	public static readonly int USE_ACCESSORY_THROW = Animator.StringToHash("UseAccessoryThrow");
}
