/*
 * Asset that AddRewardsList applies to the player. It appends one RewardData per granted part to
 * the GameData reward list, in the order heading, experience, level-up, cash, then items.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Desc/Reward")]
public class RewardDesc : Desc {
	public const int MaxRewardItems = 4;

	public int Cash = 0;

	public int Experience = 0;

	public string Heading = string.Empty;

	[ResourcePathString]
	public string Item1 = string.Empty;

	[ResourcePathString]
	public string Item2 = string.Empty;

	[ResourcePathString]
	public string Item3 = string.Empty;

	[ResourcePathString]
	public string Item4 = string.Empty;

	/// <summary>
	/// Indexes 0 to 3 map to Item1 through Item4, and any other index, such as 5 or -1, falls back
	/// to Item1.
	/// </summary>
	public string GetRewardItem(int idx) {
		switch (idx) {
			case 0: return Item1;
			case 1: return Item2;
			case 2: return Item3;
			case 3: return Item4;
		}
		return Item1;
	}

	public void AddRewardsList() {
		if (Heading != string.Empty) {
			RewardData reward = new RewardData();
			reward.Heading = Heading;
			SingletonMonoBehaviour<GameData>.Instance.Rewards.Add(reward);
		}
		if (Experience > 0) {
			// The level is read before and after gaining experience to detect a level-up. If
			// several levels are gained, say from 3 to 5, only one Level entry with the final
			// level 5 is added.
			int beforelevel = SingletonMonoBehaviour<GameData>.Instance.PlayerData.PlayerLevel;
			UIPlayerBar.StaticGainExperience(Experience);
			int newLevel = SingletonMonoBehaviour<GameData>.Instance.PlayerData.PlayerLevel;
			RewardData reward = new RewardData();
			reward.Experience = Experience;
			SingletonMonoBehaviour<GameData>.Instance.Rewards.Add(reward);
			if (beforelevel < newLevel) {
				reward = new RewardData();
				reward.Level = newLevel;
				SingletonMonoBehaviour<GameData>.Instance.Rewards.Add(reward);
			}				
		}
        if (Cash > 0) {
            Game.Instance().SendResourceEarnedEvent(Cash, "coin", "reward", "level_up");
            UIPlayerBar.StaticGainCash(Cash);
            RewardData reward = new RewardData();
            reward.Cash = Cash;
            SingletonMonoBehaviour<GameData>.Instance.Rewards.Add(reward);
        }
        // If the player has no Inventory, item rewards and the inventory save are skipped, though
        // experience and cash were already applied above.
        Inventory inv = Game.Instance().Player.GetComponent<Inventory>();
        if (inv != null) {
            for (int x = 0; x < MaxRewardItems; x++) {
                // Paths that load no ItemDesc are skipped.
                ItemDesc desc = Resources.Load<ItemDesc>(GetRewardItem(x));
                if (desc != null) {
                    if (inv.GetItem(desc) == null) {
                        // we don't have the item already, give it to the player
                        RewardData reward = new RewardData();
                        reward.Item = inv.GiveItem(desc, false);
                        SingletonMonoBehaviour<GameData>.Instance.Rewards.Add(reward);
                    }
                }
            }
            // Runs after the loop even when no item was given.
            inv.SaveInventory();
        }
    }
}
