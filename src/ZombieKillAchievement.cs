/*
 * Reports kills from the counter chosen by WeaponType as a percentage of KillCount, clamped to the
 * range 0 to 100. For example, 7 melee kills with a KillCount of 10 give 70.
 */
using UnityEngine;

public class ZombieKillAchievement : StatAchievement 
{
    public EWeaponCategory WeaponType = EWeaponCategory.Primary;
    public int KillCount = 10;
   
   
    protected override void Data_OnCheckStats()
    {
        int kills = 0;
        switch (WeaponType)
        {
            // None means the all-weapons counter.
            case EWeaponCategory.None:
               kills = GameData.Instance.PlayerData.Kills;
               break;

            case EWeaponCategory.Primary:
               kills = GameData.Instance.PlayerData.PrimaryKills;
                break;
            // Secondary reads the SpecialKills counter.
            case EWeaponCategory.Secondary:
                kills = GameData.Instance.PlayerData.SpecialKills;
                break;
                case EWeaponCategory.Melee:
                kills = GameData.Instance.PlayerData.MeleeKills;
                break;
            // Accessory and any unlisted category leave kills at 0, so those achievements always
            // report 0 progress.
            case EWeaponCategory.Accessory:
               break;
            default:
                break;
        }

        if (KillCount == 0)
        {
            Debug.LogError("KillCount cannot be zero");
            return;
        }      
     
        // Both operands are cast to float, so 7 of 10 gives 70 instead of the 0 that integer
        // division would produce.
        PercentCompleted = Mathf.Clamp(((float)kills / (float)KillCount) * 100.0f,0, 100);
        ReportProgress();
    }
}
