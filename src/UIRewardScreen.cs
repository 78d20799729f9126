using System.Collections;
using System.Globalization;
using System.Text;
using UnityEngine.UI;

/// <summary>
/// Shows the rewards queued in GameData.Rewards (they were granted when queued; this screen only
/// lists them) and empties the queue, with the player bar's buttons put away meanwhile. Continue goes
/// to NextScreen, which the opener sets to the screen it came from.
/// </summary>
public class UIRewardScreen : Rust.UI.UIScreen
{
	public static string NextScreen = string.Empty;

	public Text RewardText;

	protected override IEnumerator Start()
	{
		StringBuilder lines = new StringBuilder();
		foreach (RewardData reward in SingletonMonoBehaviour<GameData>.Instance.Rewards)
		{
			string line = Describe(reward);
			if (!string.IsNullOrEmpty(line))
			{
				lines.AppendLine(line);
			}
		}
		SingletonMonoBehaviour<GameData>.Instance.Rewards.Clear();

		if (RewardText != null)
		{
			RewardText.text = lines.ToString().TrimEnd();
		}
		if (UIPlayerBar.Instance != null)
		{
			UIPlayerBar.Instance.RewardScreenStarted();
		}

		return base.Start();
	}

	public void OnContinueClicked()
	{
		UIManager interfaceManager = Game.Instance().InterfaceManager;
		string next = string.IsNullOrEmpty(NextScreen) ? interfaceManager.m_screenList.m_gameModeScreenPath : NextScreen;
		NextScreen = string.Empty;
		if (UIPlayerBar.Instance != null)
		{
			UIPlayerBar.Instance.RewardScreenEnded();
		}
		interfaceManager.TransitionScreen(next);
	}

	private static string Describe(RewardData reward)
	{
		switch (reward.RewardType)
		{
			case RewardData.ERewardType.Cash:
				return "+" + Cash(reward.Cash);
			case RewardData.ERewardType.DailyCash:
				return "DAILY REWARD +" + Cash(reward.DailyCash) + " (NEXT: " + Cash(reward.DailyNextCash) + ")";
			case RewardData.ERewardType.Experience:
				return "+" + reward.Experience + " XP";
			case RewardData.ERewardType.Level:
				return "LEVEL " + reward.Level;
			case RewardData.ERewardType.Item:
				return reward.Item != null ? reward.Item.Name : string.Empty;
			case RewardData.ERewardType.Episode:
				return reward.Episode != null ? reward.Episode.nameLoc : string.Empty;
			case RewardData.ERewardType.Heading:
				return reward.Heading;
			default:
				return string.Empty;
		}
	}

	private static string Cash(int amount)
	{
		return amount.ToString("C0", CultureInfo.CreateSpecificCulture("en-US"));
	}
}
