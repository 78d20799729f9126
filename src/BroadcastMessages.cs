/*
 * Collects message-name strings in static readonly fields, so each name is spelled in one place.
 */
using UnityEngine;

public class BroadcastMessages
{
    public static readonly string ENEMY_AWAKE = "EnemyAwake";
    public static readonly string ENEMY_DEATH = "EnemyDeath";
	public static readonly string MONSTER_AWAKE = "MonsterAwake";

	public static readonly string CHAPTER_BEGIN = "ChapterBeginMessage";
	public static readonly string TARGET_ALERT = "TargetAlert";
}
