/*
 * Data asset that pairs each enemy type with the actor description used for it.
 */
using System;
using UnityEngine;

[CreateAssetMenu(menuName = "Desc/Enemy Set")]
public class EnemySet : Desc {
	#region fields

	public EnemyEntry[]			m_enemyList;

	#endregion
}

[Serializable]
public class EnemyEntry {

	public ActorDesc			m_enemyDesc;
	public EEnemyType			m_enemyType;
}
