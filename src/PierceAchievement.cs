/*
 * Reports pierce achievement progress by taking the Game counter for the pierce level in
 * PierceType and dividing it by PierceCount, clamped to 0-100.
 */
using UnityEngine;

public class PierceAchievement : StatAchievement
{
    public int PierceType = 2;
	public int PierceCount = 10;

    protected override void Data_OnCheckStats()
    {
        int PierceX = 0;
		// THE PIERCE LEVEL are 2 -> 2x, 3 - > 3x, 4 -> 4x etc.
		switch (PierceType)
		{
		case 2:
			PierceX = Game.Instance().Piercex2;
			break;
		case 3:
			PierceX = Game.Instance().Piercex3;
			break;
		case 4:
			PierceX = Game.Instance().Piercex4;
			break;
		case 5:
			PierceX = Game.Instance().Piercex5;
			break;
		// Any PierceType outside 2 to 5 leaves the count at 0, so the reported progress is 0.
		default:
			break;
		}

		if (PierceCount == 0)
        {
            Debug.LogError("KillCount cannot be zero");
            return;
        }

        PercentCompleted = Mathf.Clamp(((float)PierceX) / ((float)PierceCount) * 100, 0, 100);
        ReportProgress();
    }
}
