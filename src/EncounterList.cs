/*
 * Serialized data asset listing encounters. Each encounter has a name ID, a spawn tag, a cooldown,
 * an intensity, and the count and type of each enemy it spawns; Encounter wraps these entries at
 * runtime.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Desc/Encounter List")]
public class EncounterList : Desc
{
    public EncounterEntry[] m_encounters;
}


[Serializable]
public class EncounterEntry
{
    public string m_nameId;
    public string m_spawnTag;
    public int m_cooldown;
    public int m_intensity;
    public EncounterEnemy[] m_enemies;
}


[Serializable]
public class EncounterEnemy
{
    public int m_enemyCount;
    public EEnemyType m_enemyType;
}
