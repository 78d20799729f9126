/*
 * Stores one enemy type's tuning values as a Unity ScriptableObject asset, made through the
 * Desc/Actor/Enemy create-asset menu entry. It adds plain serialized fields to ActorDesc and holds
 * no logic.
 */
using System.Collections.Generic;

using UnityEngine;

using Rust.ObjectPooling;

[CreateAssetMenu(menuName = "Desc/Actor/Enemy")]
public class EnemyDesc : ActorDesc
{
    public int m_maxStruggleCount;
    public float m_maxSpeed = 1f;
    public int m_drainDamage = 2;
    public int m_biteDamage = 5;
    public float m_drainDuration = 1f;
    public float m_biteDuration = 2f;
    public float m_struggleDistance = -0.275f;
    public float m_diveDistance = 2.4f;
    public float m_eatDistance = 0.5f;
    public float SpeedDampTime = 0.25f;
    public float DirectionDampTime = 0.25f;
    public float WakeDelay = 6.0f;
    public float AlertDuration = 3.0f;
    public float CleanupDistance = 10.0f;
    public bool IsZombie = true;

    /// <summary>
    /// Resource lists start out empty, so a newly created asset has no null lists.
    /// </summary>
    public List<ResourcePath> m_idleAnimations = new List<ResourcePath> ();
    public List<ResourcePath> m_deathAnimations = new List<ResourcePath> ();
    public List<ResourcePath> m_deathExplosions = new List<ResourcePath> ();
    public List<ResourcePath> m_deathFire = new List<ResourcePath> ();
} // class EnemyDesc
