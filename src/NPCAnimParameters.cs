/*
 * Dead, DeathType and Speed are hashed from the same names as in EnemyAnimParameters, so those
 * fields hold equal values. Each hash must still match a parameter in the civilian controller.
 */
using UnityEngine;

// Hashes of the civilian animator's own parameters.
public static class NPCAnimParameters
{
	public static readonly int DEAD = Animator.StringToHash("Dead");
	public static readonly int DEATH_TYPE = Animator.StringToHash("DeathType");
	public static readonly int SPEED = Animator.StringToHash("Speed");
	public static readonly int DIRECTION = Animator.StringToHash("Direction");
	public static readonly int DRIVING = Animator.StringToHash("Driving");
	public static readonly int BEHAVIOR = Animator.StringToHash("Behavior");
}
