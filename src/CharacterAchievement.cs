/*
 * Achievement progress from character play stats, either the highest play count of one character
 * or the number of play entries, as a percentage of the Count field.
 */
using System.Linq;
using UnityEngine;

public class CharacterAchievement : StatAchievement
{
	public enum EType
	{
		PlaysWithOneCharacter,
		PlayerWithDifferentCharacters
	}
	public EType AchType = EType.PlaysWithOneCharacter;
    public int Count = 1;

    protected override void Data_OnCheckStats()
    {
        // This local hides the Count field, which is read below as this.Count for the target.
        int Count = 0;

		if (AchType == EType.PlaysWithOneCharacter)
		{
			SingletonMonoBehaviour<GameData>.Instance.PlayerData.CharacterPlays.ToList().ForEach(x => { Count = Mathf.Max(Count, x.Value); });
		}
		else if (AchType == EType.PlayerWithDifferentCharacters)
		{
			SingletonMonoBehaviour<GameData>.Instance.PlayerData.CharacterPlays.ToList().ForEach(x => { ++Count; });
		}

        if (this.Count == 0)
        {
            UnityEngine.Debug.LogError("KillCount cannot be zero");
            return;
        }

        // E.g. plays of 3 and 7 with target 5: one-character mode gives 140, clamped to 100; the
        // other mode gives 2/5, so 40.
        PercentCompleted = UnityEngine.Mathf.Clamp(((float)Count) / ((float)this.Count) * 100, 0, 100);
        ReportProgress();
    }
}
