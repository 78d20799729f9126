/// <summary>
/// Resources paths of the screen prefabs that UIManager opens; defaults follow the "UI/Screens/..."
/// names, so a UIManager with nothing set still finds them.
/// </summary>
[System.Serializable]
public class UIScreenList
{
	public string m_mainMenuScreenPath = "UI/Screens/UIMainMenu";
	public string m_gameModeScreenPath = "UI/Screens/UIGameMode";
	public string m_levelSelectScreenPath = "UI/Screens/UILevelSelect";
	public string m_characterSelectScreenPath = "UI/Screens/UICharacterSelect";
	public string m_ammoScreenPath = "UI/Screens/UIAmmo";
	public string m_missionScreenPath = "UI/Screens/UIMission";
	public string m_hudScreenPath = "UI/Screens/UIHUD";
	public string m_adScreenPath = "UI/Screens/UIAd";
	public string m_gameOverScreenPath = "UI/Screens/UIGameOver";
	public string m_statsScreenPath = "UI/Screens/UIStats";
	public string m_statsGlobalScreenPath = "UI/Screens/UIStatsGlobal";
	public string m_rewardScreenPath = "UI/Screens/UIReward";
	public string m_storeScreenPath = "UI/Screens/UIStore";
	public string m_optionsScreenPath = "UI/Screens/UIOptions";
	public string m_optionsDevScreenPath = "UI/Screens/UIOptionsDev";
	public string m_loadingScreenPath = "UI/Screens/UILoading";
	public string m_continueToRunScreenPath = "UI/Screens/UIContinueToRun";
}
