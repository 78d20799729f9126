using System.Collections;

/// <summary>
/// The missions screen: on opening it sends MissionsScreenEntered with the player's inventory (the
/// tracker then checks, completes and replaces the mission), shows the current mission's quests and
/// reward, and Next goes on to NextScreenPath.
/// </summary>
public class UIMissionScreen : Rust.UI.UIScreen
{
	public UIMissionPanel[] Panels = new UIMissionPanel[0];
	public UIMissionRewardPanel RewardPanel;
	public string NextScreenPath = string.Empty;

	protected override IEnumerator Start()
	{
		base.Start();
		yield return new WaitForPlayerInventoryLoaded();

		SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.MissionsScreenEntered, Game.Instance().Player.GetComponent<Inventory>());

		MissionDesc mission = SingletonMonoBehaviour<MissionTracker>.Instance.CurrentMission;
		for (int q = 0; q < Panels.Length; q++)
		{
			Panels[q].MissionQuest = (mission != null && q < mission.QuestCount) ? mission[q] : null;
			Panels[q].MissionSave = SingletonMonoBehaviour<GameData>.Instance.PlayerData.MissionSave[q];
			Panels[q].Refresh();
		}
		if (RewardPanel != null)
		{
			RewardPanel.Mission = mission;
			RewardPanel.Refresh();
		}

		if (UIPlayerBar.Instance != null)
		{
			UIPlayerBar.Instance.Show(0);
			UIPlayerBar.Instance.BackButtonPath = Game.Instance().InterfaceManager.m_screenList.m_ammoScreenPath;
		}
	}

	public void OnNextClicked()
	{
		Game.Instance().InterfaceManager.TransitionScreen(NextScreenPath);
	}
}
