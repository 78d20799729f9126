/// <summary>
/// Reports achievement progress as the game's zombie, chaos and distance cash summed and divided by
/// CashAmount, clamped to 0-100; e.g. 40 of 100 gives 40.
/// </summary>
public class CashAchievement : StatAchievement
{
    public int CashAmount = 100;
    
    protected override void Data_OnCheckStats()
    {
        int Cash = Game.Instance().ZombieCash + Game.Instance().ChaosCash + Game.Instance().DistanceCash;

        if (CashAmount == 0)
        {
            UnityEngine.Debug.LogError("KillCount cannot be zero");
            return;
        }

        PercentCompleted = UnityEngine.Mathf.Clamp(((float)Cash) / ((float)CashAmount) * 100, 0, 100);
        ReportProgress();
    }
}
