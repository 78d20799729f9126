using System.Reflection;

/// <summary>
/// The player's totals over every run: the fields of the saved PlayerSaveData that carry a GameStat attribute.
/// Next goes back to where the player bar came from.
/// </summary>
public class UIScreen_StatsGlobal : UIScreen_Stats
{
	protected override void Refresh()
	{
		foreach (FieldInfo field in typeof(PlayerSaveData).GetFields())
		{
			object[] stats = field.GetCustomAttributes(typeof(GameStat), false);
			if (stats.Length > 0)
			{
				DisplayField(field, (stats[0] as GameStat).name, SingletonMonoBehaviour<GameData>.Instance.PlayerData);
			}
		}
	}

	public override void HandleNextButton()
	{
		Game.Instance().InterfaceManager.TransitionScreen(UIPlayerBar.Instance.BackButtonPath);
	}
}
