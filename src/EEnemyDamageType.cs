/*
 * Kinds of enemy damage; Basic is zero, so an unset value reads as Basic rather than as no damage.
 */
using UnityEngine;

public enum EEnemyDamageType
{
	Basic,
	Fire,
	Leg,
	Punch,
	Shotgun,
	Critical,
	Bite,
	Heavy,
	CriticalHeavy,
	CriticalShotgun,
	BasicAlt,
	Headshot,
	HeadshotShotgun,
	Melee,
	CriticalMelee,
	Powerup,
	MeleeDecapitate,
	Explosion,
	Dummy,
	HeavyHead,
	Struggle
}
