/*
 * Holds one reward as a type tag plus shared parameter slots. Each property setter also sets
 * RewardType, so the last property assigned decides what kind of reward it is.
 */
using UnityEngine;

[System.Serializable]
public class RewardData {
	public enum ERewardType {
		Invalid,
		Cash,
		Level,
		Item,
		Experience,
		Episode,
		DailyCash,
		Heading
	}

	/// <summary>
	/// Stays Invalid until some property is set.
	/// </summary>
	public ERewardType RewardType = ERewardType.Invalid;

	/// <summary>
	/// Shared by Cash, DailyCash, Experience and Level, so reading Cash on an Experience reward
	/// returns the experience amount; getters never check RewardType.
	/// </summary>
	[SerializeField]
	int iParam;
	[SerializeField]
	int iParam2;

	[SerializeField]
	Item ItemParam = null;
	[SerializeField]
	EpisodeDesc EpisodeParam = null;
	[SerializeField]
	string HeadingParam = string.Empty;

	public int Cash {
		get {
			return iParam;
		}
		set {
			RewardType = ERewardType.Cash;
			iParam = value;
		}
	}

	public int DailyCash {
		get {
			return iParam;
		}
		set {
			RewardType = ERewardType.DailyCash;
			iParam = value;
		}
	}

	/// <summary>
	/// Uses the second slot so it can sit beside DailyCash, and its setter sets the same DailyCash
	/// type.
	/// </summary>
	public int DailyNextCash {
		get {
			return iParam2;
		}
		set {
			RewardType = ERewardType.DailyCash;
			iParam2 = value;
		}
	}

	public int Experience {
		get {
			return iParam;
		}
		set {
			RewardType = ERewardType.Experience;
			iParam = value;
		}
	}

	public int Level {
		get {
			return iParam;
		}
		set {
			RewardType = ERewardType.Level;
			iParam = value;
		}
	}

	public Item Item {
		get {
			return ItemParam;
		}
		set {
			RewardType = ERewardType.Item;
			ItemParam = value;
		}
	}

	public EpisodeDesc Episode {
		get {
			return EpisodeParam;
		}
		set {
			RewardType = ERewardType.Episode;
			EpisodeParam = value;
		}
	}

	public string Heading {
		get {
			return HeadingParam;
		}
		set {
			RewardType = ERewardType.Heading;
			HeadingParam = value;
		}
	}
}
