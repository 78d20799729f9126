using System;
using UnityEngine;

/// <summary>
/// The prompt shown on the way back to the menus after a survival run, at most once every
/// SurvivalDesc.NagHoursInterval hours and only after NagMinPlays runs (PlayerData.LastNag keeps the
/// time). Closing it goes on to the screen that was asked for.
/// </summary>
public class UIScreen_Nag : Rust.UI.UIScreen
{
	public const string ScreenPath = "UI/Screens/UINag";

	private static string s_nextScreen = string.Empty;

	/// <summary>
	/// Returns to the menus at nextScreen (empty: the default menu screen), by way of this screen
	/// when it is due or forced.
	/// </summary>
	public static void NagScreenCheck(string nextScreen, bool force)
	{
		GameData gameData = SingletonMonoBehaviour<GameData>.Instance;
		PlayerSaveData save = gameData.PlayerData;
		bool due = force || (save.Plays >= gameData.SurvivalDesc.NagMinPlays &&
			(DateTime.Now - save.LastNag).TotalHours >= gameData.SurvivalDesc.NagHoursInterval);

		if (!due || Resources.Load(ScreenPath, typeof(GameObject)) == null)
		{
			Game.Instance().ReturnToMenus(nextScreen);
			return;
		}

		save.LastNag = DateTime.Now;
		gameData.Save();
		s_nextScreen = nextScreen;
		Game.Instance().ReturnToMenus(ScreenPath);
	}

	public void OnCloseClicked()
	{
		UIManager interfaceManager = Game.Instance().InterfaceManager;
		string next = string.IsNullOrEmpty(s_nextScreen) ? interfaceManager.m_screenList.m_characterSelectScreenPath : s_nextScreen;
		s_nextScreen = string.Empty;
		interfaceManager.TransitionScreen(next);
	}
}
