/*
 * Turns the current run's distance, or the lifetime total when LifeTime is set, into a percentage
 * of RunAmount, clamped to the range 0 to 100. For example, a distance of 40 with a RunAmount of
 * 100 gives 40, and 250 gives 100.
 */
using UnityEngine;

public class RunAchievement : StatAchievement 
{
    public bool LifeTime = false;
    public int RunAmount = 100;

    protected override void Data_OnCheckStats()
    {
        float distancenTraveled = Game.Instance().DistanceTraveled;
        if (LifeTime)
        {
            distancenTraveled = SingletonMonoBehaviour<GameData>.Instance.PlayerData.TotalDistance;
        }

        // A zero target is logged and no progress is reported.
        if (RunAmount == 0)
        {
            Debug.LogError("RunAmount cannot be zero");
            return;
        }

        PercentCompleted = Mathf.Clamp((distancenTraveled / (float)RunAmount) * 100.0f, 0, 100);
        
      
        ReportProgress();
 
    }
}
