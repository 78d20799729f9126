/// <summary>
/// Reports achievement progress as the Game's destroyed-destructible count over
/// DestructablesAmount, clamped to 0-100; a zero target only logs an error.
/// </summary>
public class DestructableAchievement : StatAchievement
{
    public int DestructablesAmount = 100;
    
    protected override void Data_OnCheckStats()
    {
        int DestructablesDestroyed = Game.Instance().DestructableDestroyed;       

        if (DestructablesAmount == 0)
        {
            UnityEngine.Debug.LogError("KillCount cannot be zero");
            return;
        }

        PercentCompleted = UnityEngine.Mathf.Clamp(((float)DestructablesDestroyed) / ((float)DestructablesAmount) * 100, 0, 100);
        ReportProgress();
    }
}
