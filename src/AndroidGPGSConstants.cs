/*
 * Static holder of string constants, one per achievement and one for a leaderboard, so code can
 * refer to Android Play Games entries by a readable field name rather than a raw ID string. There
 * are 30 fields: 29 achievements and 1 leaderboard. Because they are const, C# compiles each value
 * into every caller, so a changed ID only takes effect in code that is rebuilt.
 */
using UnityEngine;

/// <summary>
/// Field names are lower-case with an achievement_ or leaderboard_ prefix. Callers must use the
/// prefix that matches the kind of entry they submit to.
/// </summary>
public static class AndroidGPGSConstants 
{
    public const string achievement_pew_pew_pew = "ACHIEVEMENT_PEW_PEW_PEW_ID";
    public const string achievement_dirty_work = "ACHIEVEMENT_DIRTY_WORK_ID";
    public const string achievement_up_close_and_personal = "ACHIEVEMENT_UP_CLOSE_AND_PERSONAL_ID";
    public const string achievement_isnt_that_special = "ACHIEVEMENT_ISNT_THAT_SPECIAL_ID";
    public const string achievement_two_for_one = "ACHIEVEMENT_TWO_FOR_ONE_ID";
    public const string achievement_they_were_all_weak = "ACHIEVEMENT_THEY_WERE_ALL_WEAK_ID";
    public const string achievement_one_for_the_thumb = "ACHIEVEMENT_ONE_FOR_THE_THUMB_ID";
    public const string achievement_vandalism = "ACHIEVEMENT_VANDALISM_ID";
    public const string achievement_big_time = "ACHIEVEMENT_BIG_TIME_ID";
    public const string achievement_threes_a_crowd = "ACHIEVEMENT_THREES_A_CROWD_ID";
    public const string achievement_ransack = "ACHIEVEMENT_RANSACK_ID";
    public const string achievement_charity_run = "ACHIEVEMENT_CHARITY_RUN_ID";
    /// <summary>
    /// This is the only leaderboard entry, placed among the achievements. Code that walks or
    /// filters these fields by name should not assume every entry is an achievement.
    /// </summary>
    public const string leaderboard_survival_distance = "LEADERBOARD_SURVIVAL_DISTANCE_ID";
    public const string achievement_moneybags = "ACHIEVEMENT_MONEYBAGS_ID";
    public const string achievement_pocket_change = "ACHIEVEMENT_POCKET_CHANGE_ID";
    public const string achievement_100_meter_dash = "ACHIEVEMENT_100_METER_DASH_ID";
    public const string achievement_street_cleaner = "ACHIEVEMENT_STREET_CLEANER_ID";
    public const string achievement_one_man_riot = "ACHIEVEMENT_ONE_MAN_RIOT_ID";
    public const string achievement_it_takes_a_village = "ACHIEVEMENT_IT_TAKES_A_VILLAGE_ID";
    public const string achievement_army_of_one = "ACHIEVEMENT_ARMY_OF_ONE_ID";
    public const string achievement_trifecta = "ACHIEVEMENT_TRIFECTA_ID";
    public const string achievement_strike_it_rich = "ACHIEVEMENT_STRIKE_IT_RICH_ID";
    public const string achievement_400_meter_dash = "ACHIEVEMENT_400_METER_DASH_ID";
    public const string achievement_bffs = "ACHIEVEMENT_BFFS_ID";
    public const string achievement_200_meter_dash = "ACHIEVEMENT_200_METER_DASH_ID";
    public const string achievement_magic_bullet = "ACHIEVEMENT_MAGIC_BULLET_ID";
    public const string achievement_300_meter_dash = "ACHIEVEMENT_300_METER_DASH_ID";
    public const string achievement_oops = "ACHIEVEMENT_OOPS_ID";
    public const string achievement_the_warm_up = "ACHIEVEMENT_THE_WARM_UP_ID";
    public const string achievement_soul_mate = "ACHIEVEMENT_SOUL_MATE_ID";
}
