/*
 * Tests of the store, ad rewards, achievements, leaderboards and analytics. Each test drives a
 * fresh game world from TestWorld through the player's taps and engine frames, and often reads the
 * saved data back after Restart. The static helpers at the top look up their objects again on
 * every call. IAP.TestPurchaseResult, set before Boot, makes store purchases succeed; the first
 * test leaves it unset and sees every purchase refused.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using CYRETIX;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class ServicesTests : TestWorld
{
	/// <summary>
	/// These getters cache nothing, so after Restart they return the new world's objects rather
	/// than the destroyed ones.
	/// </summary>
	static UIManager UI { get { return Game.Instance().InterfaceManager; } }
	static UIPlayerBar Bar { get { return UIPlayerBar.Instance; } }
	static GameData Data { get { return GameData.Instance; } }
	/// <summary>
	/// This is null while no store screen is open.
	/// </summary>
	static UIScreen_Store Store { get { return Object.FindObjectOfType<UIScreen_Store>(); } }

	// The main menu's shop button; on a first visit the product data comes a second later.
	static UIScreen_Store OpenStore()
	{
		Tap(Object.FindObjectOfType<UIShopAdButtonPanel>(), "ShopButton");
		Engine.Run(40);
		return Store;
	}
	/// <summary>
	/// Panels are matched by name prefix, and the first match in hierarchy order is returned. First
	/// throws, failing the test there, when nothing matches.
	/// </summary>
	static StoreItemPanel Panel(string name) { return Store.Grid.GetComponentsInChildren<StoreItemPanel>().First(p => p.name.StartsWith(name)); }
	/// <summary>
	/// A recorded purchase is a PlayerPrefs key built from the player's SpecialUniqueID and the
	/// product id. The tests check HasKey on it to see whether a purchase was kept.
	/// </summary>
	static string Key(string productId) { return Data.PlayerData.SpecialUniqueID + "-Purchased-" + productId; }
	static float Episode(string id)
	{
		float value;
		// The tests read 1 here as an unlocked episode and 0 as a locked one.
		Data.GetScriptSaveValue("EPISODE_" + id, out value);
		return value;
	}
	// The GameAnalytics stand-in's lines written while the action runs.
	static string[] Analytics(Action action)
	{
		// Log splits the output on newlines and trims each line, so only whole lines that begin
		// with the prefix are kept.
		return Log(action).Where(l => l.StartsWith("GameAnalytics: ")).ToArray();
	}
	/// <summary>
	/// This returns the first WatchAdButton under the first screen of type T.
	/// </summary>
	static WatchAdButton Watch<T>() where T : Component { return Object.FindObjectOfType<T>().GetComponentInChildren<WatchAdButton>(); }
	static void CloseRewards() { Tap(Object.FindObjectOfType<UIRewardScreen>(), "ContinueButton"); }

	[Fact]
	public void UnpaidBillingRefusesEachProductAndRestoreFindsNothing()
	{
		Boot();
		UIScreen_Store store = OpenStore();
		foreach (string name in new[] { "CashSmall", "CashLarge", "SurvivalPack", "SoldierPack" })
		{
			// Pack products are listed only under the Packs filter. It is switched once, and
			// SoldierPack uses the same filter after it.
			if (name == "SurvivalPack")
				Tap(store, "Filters/Packs");
			Tap(Panel(name));
			Assert.Equal("PURCHASE FAILED. PLEASE TRY AGAIN LATER.", Bar.MessagePanel_Ok.MessageText.text);
			Assert.False(Game.Instance().IsPurchasing);
			Assert.False(PlayerPrefs.HasKey(Key(Panel(name).ProductID)));
			// The failure panel is closed before the next product is tapped.
			Tap(Bar, "MessagePanel_Ok/ButtonOk");
		}
		Inventory inventory = Game.Instance().Player.GetComponent<Inventory>();
		Assert.Null(inventory.GetItem("Revolver"));
		Assert.Null(inventory.GetItem("Soldier"));

		Tap(store, "Restore");
		Assert.Equal("RESTORING PURCHASES", Bar.MessagePanel_Band.MessageText.text);
		Engine.Run(70);
		Assert.False(Bar.MessagePanel_Band.IsActive);
		Assert.True(Data.PlayerData.RestoredPurchases);
		// The cash is still 1000, the amount a fresh save starts with in these tests, so the
		// restore added nothing.
		Assert.Equal(1000, Data.SoftCurrency);
	}

	[Fact]
	public void AReportedPurchaseGrantsWhatItsPanelGivesAndTheNextStartKeepsIt()
	{
		// This is set before Boot so that the first purchase of the run already succeeds.
		IAP.TestPurchaseResult = true;
		Boot();
		OpenStore();
		string cash = Panel("CashSmall").ProductID;
		string[] lines = Analytics(() => Tap(Panel("CashSmall")));
		// 6000 is the starting 1000 plus the 5000 that the small cash pack gives.
		Assert.Equal(6000, Data.SoftCurrency);
		// The business event carries the product id twice, followed by 0.
		Assert.Contains(lines, l => l.StartsWith("GameAnalytics: business " + cash + ":" + cash + " 0"));
		Assert.Equal(UI.m_screenList.m_rewardScreenPath, UI.CurrentPath);
		CloseRewards();

		Tap(Store, "Filters/Packs");
		StoreItemPanel pack = Panel("SurvivalPack");
		Tap(pack, "Details");
		UIScreen_StorePackDetails details = Object.FindObjectOfType<UIScreen_StorePackDetails>();
		Assert.Equal("Survival pack", details.PackTitle.text);
		Assert.Equal("Revolver", details.Info.Item.Desc.name);
		Tap(details, "Info/ArrowRight");
		Assert.Equal("Molotov", details.Info.Item.Desc.name);
		// The key is kept as a string because after Restart this panel belongs to the destroyed
		// world.
		string packKey = Key(pack.ProductID);
		Tap(pack);
		CloseRewards();
		Tap(Store, "Filters/Season1");
		Tap(Panel("Episode2"));
		Assert.Equal(1f, Episode("Episode2"));

		Restart();
		Inventory inventory = Game.Instance().Player.GetComponent<Inventory>();
		Assert.NotNull(inventory.GetItem("Revolver"));
		Assert.NotNull(inventory.GetItem("Molotov"));
		Assert.Equal(1f, Episode("Episode2"));
		Assert.True(PlayerPrefs.HasKey(packKey));
		OpenStore();
		Tap(Store, "Filters/Packs");
		// In the next start's store, an owned pack's panel is dimmed to a quarter opacity and no
		// longer takes taps.
		Assert.Equal(0.25f, Panel("SurvivalPack").CanvasGroup.alpha);
		Assert.False(Panel("SurvivalPack").CanvasGroup.blocksRaycasts);
	}

	[Fact]
	public void TheAmmoAndBoostScreensWatchAdPaysAfterTheVideoAndWaitsOutItsCoolDown()
	{
		Boot();
		int videos = 0;
		// Every video that starts adds one to this counter, which tells whether an ad was shown.
		AdManager.Instance.OnVideoStartedEvent += () => videos++;
		Tap(MenuTests.OpenGear(), "NextButton");
		// The button starts after its delay and the connectivity check, whatever that answers.
		Until(() => Watch<UIAmmoScreen>().Button.interactable, 150);
		Tap(Watch<UIAmmoScreen>());
		Assert.Equal(1, videos);
		// 2000 is the starting 1000 plus 1000 from the ammo screen's video.
		Assert.Equal(2000, Data.SoftCurrency);
		CloseRewards();
		Engine.Run(60);
		Assert.Equal(UI.m_screenList.m_ammoScreenPath, UI.CurrentPath);
		Assert.False(Watch<UIAmmoScreen>().Started);
		// Once it has paid, the button stays off while the cool-down runs.
		Assert.False(Watch<UIAmmoScreen>().Button.interactable);

		// Two minutes of the wall clock pass.
		typeof(AdManager).GetField("LastAdWatched", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(AdManager.Instance, DateTime.Now.AddMinutes(-2));
		Tap(Object.FindObjectOfType<UIAmmoScreen>(), "NextButton");
		Tap(Object.FindObjectOfType<UIMissionScreen>(), "NextButton");
		// The boost screen's button waits out its delay and the connectivity check, as the ammo
		// screen's did.
		Until(() => Watch<UIBoostScreen>().Button.interactable, 150);
		Tap(Watch<UIBoostScreen>());
		Assert.Equal(2, videos);
		// The second video adds another 1000.
		Assert.Equal(3000, Data.SoftCurrency);
	}

	[Fact]
	public void AVideoUnlocksALockedEpisodeUntilItsTimeIsUp()
	{
		Boot();
		Tap(Object.FindObjectOfType<UISeasonButtonPanel>(), "PlayButton");
		UISeason season = Object.FindObjectOfType<UISeason>();
		Tap(season, "SelectSeason/Season1Button");
		Tap(season, "EpisodePlaceHolder/RightButton");
		Tap(season, "EpisodePlaceHolder/PlayButton");
		// Confirming the locked episode's prompt opens the store, and its episode panels are read
		// 40 frames later.
		Tap(Bar, "MessagePanel_OkCancel/ButtonOk");
		Engine.Run(40);
		WatchAdButtonBuyMission watch = Panel("Episode2").GetComponentInChildren<WatchAdButtonBuyMission>();
		Assert.Equal("Watch to Play", watch.buttonText.text);
		Assert.True(watch.Button.interactable);

		Tap(watch);
		Assert.Equal(1f, Episode("Episode2"));
		Assert.Equal(1, PlayerPrefs.GetInt(Key(watch.AdEpisodeKey)));
		Assert.Equal(0, PlayerPrefs.GetInt("Episode2removeFromChunk"));
		// The unlock's expiry is stored about 24 hours ahead of now.
		Assert.InRange((Data.PlayerData.WatchAdsEpisodeTimeStamp_S01_E02 - DateTime.Now).TotalHours, 23.9, 24);
		CloseRewards();
		Engine.Run(30);
		Assert.Equal(1f, Episode("Episode2"));

		// The time is up.
		Data.PlayerData.WatchAdsEpisodeTimeStamp_S01_E02 = DateTime.Now.AddSeconds(-1);
		// One frame is enough for the expired unlock to be taken back.
		Engine.Run(1);
		Assert.Equal(0f, Episode("Episode2"));
		Assert.False(PlayerPrefs.HasKey(Key(watch.AdEpisodeKey)));
		// This is the removeFromChunk flag that RunTests' landmark test sets: a relocked episode's
		// landmark stops appearing on the track.
		Assert.Equal(1, PlayerPrefs.GetInt("Episode2removeFromChunk"));
		Assert.Equal("Watch to Play", Panel("Episode2").GetComponentInChildren<WatchAdButtonBuyMission>().buttonText.text);
	}

	[Fact]
	public void OwningRemoveAdsUnlocksAnEpisodeWithoutAVideoAndNeverRelocksIt()
	{
		IAP.TestPurchaseResult = true;
		Boot();
		OpenStore();
		Tap(Store, "Filters/Packs");
		Tap(Panel("RemoveAds"));
		Tap(Store, "Filters/Season1");
		Engine.Run(50);
		WatchAdButtonBuyMission watch = Panel("Episode3").GetComponentInChildren<WatchAdButtonBuyMission>();
		Assert.True(watch.Button.interactable);
		// PlaysSinceAd is set so the test can see that the unlock leaves it alone. A forced video
		// resets it to 0, as the test of the forced ad shows.
		Data.PlayerData.PlaysSinceAd = 3;

		Tap(watch);
		Assert.Equal(3, Data.PlayerData.PlaysSinceAd);
		// This episode's save id is S01E03, not the panel name Episode3.
		Assert.Equal(1f, Episode("S01E03"));
		Engine.Run(30);
		Assert.Equal(1f, Episode("S01E03"));
	}

	[Fact]
	public void TheGrabBagVideoOpensTheBagAndPaysThePickedBox()
	{
		Boot();
		MenuTests.OpenGear();
		Assert.True(Bar.GrabBagButton.gameObject.activeSelf);

		Tap(Bar, "GrabBagButton");
		Assert.Equal("WATCH AN AD AND RECEIVE REWARDS?", Bar.MessagePanel_OkCancel.MessageText.text);
		Tap(Bar, "MessagePanel_OkCancel/ButtonOk");
		Assert.True(Bar.GrabBagPanel.activeSelf);
		// Accepting the prompt adds one to the grab bag count.
		Assert.Equal(1, Data.PlayerData.GrabBagCount);
		Tap(Bar, "GrabBagPanel/Box2");
		Engine.Run(60);
		// Single fails the test unless picking a box queued exactly one reward.
		RewardData prize = Data.Rewards.Single();
		Tap(Bar, "GrabBagPanel/GrabBagOKButton");
		Assert.False(Bar.GrabBagPanel.activeSelf);
		Assert.Equal(UI.m_screenList.m_rewardScreenPath, UI.CurrentPath);
		bool cash = prize.RewardType == RewardData.ERewardType.Cash;
		// A cash prize adds to the starting 1000; any other prize adds experience and leaves the
		// cash unchanged.
		Assert.Equal(1000 + (cash ? prize.Cash : 0), Data.SoftCurrency);
		Assert.Equal(cash ? 0 : prize.Experience, Data.PlayerData.PlayerExperience);
	}

	[Fact]
	public void AReloadAndPlayRunPlaysTheForcedAdFirstWhenItsPolicyIsDue()
	{
		Boot();
		int videos = 0;
		AdManager.Instance.OnVideoStartedEvent += () => videos++;
		// With Plays at the free-play allowance and PlaysSinceAd at the ad rate, the forced ad is
		// due on this reload.
		Data.PlayerData.Plays = Data.SurvivalDesc.ForcedAdFreePlays;
		Data.PlayerData.PlaysSinceAd = Data.SurvivalDesc.ForcedAdPlayRate;
		Game.Instance().ReturnToMenus("StartGame");
		Engine.Run(150);
		Assert.Equal(1, videos);
		// The forced video resets the plays counted since the last ad.
		Assert.Equal(0, Data.PlayerData.PlaysSinceAd);
		Assert.Equal(UI.m_screenList.m_hudScreenPath, UI.CurrentPath);
		Assert.True(Game.Instance().GameRunning);

		// One play short of the rate means no ad is shown: the video count stays at 1 and the run
		// still starts.
		Data.PlayerData.PlaysSinceAd = Data.SurvivalDesc.ForcedAdPlayRate - 1;
		Game.Instance().ReturnToMenus("StartGame");
		Engine.Run(150);
		Assert.Equal(1, videos);
		Assert.True(Game.Instance().GameRunning);
	}

	[Fact]
	public void ARunsAchievementsAndBestScoreAreKeptAndReadBackByTheNextStart()
	{
		RunTests.StartRun();
		Assert.True(AchievementsServiceManager.CurrentOnlineService is PlayerPrefService);
		Assert.True(AchievementsServiceManager.CurrentOnlineService.IsAuthenticated);
		// 500 frames of 0.25 m each take the runner 125 m, the best distance read back after the
		// restart.
		RunTests.Advance(500);
		RunEndTests.Kill(3);
		Assert.Contains("Run100", PlayerPrefs.GetString("Achievements"));
		// The leaderboard is saved in PlayerPrefs with the score as a quoted string; 12500 is the
		// 125 m times 100.
		Assert.Contains("\"12500\"", PlayerPrefs.GetString("Leaderboard"));

		Restart();
		Assert.Equal(100, ((Achievement)AchievementsServiceManager.Achievements["Run100"]).PercentCompleted);
		Leaderboard board = (Leaderboard)AchievementsServiceManager.Leaderboards[DistanceLeaderboard.StringID];
		Assert.Equal(12500, board.Entries.Single().Score);
		// The only entry on the board is the player's, at rank 0.
		Assert.Equal(0, board.PlayerRank);
		Assert.Empty(((Leaderboard)AchievementsServiceManager.Leaderboards["Gold Coins"]).Entries);
		PlayerScoreMarker headstone = Object.FindObjectOfType<PlayerScoreMarker>();
		Assert.Equal(125f, headstone.transform.position.x);
		Assert.Equal("BEST\n125.00m", headstone.Text.text);
		TextMesh zombie = Object.FindObjectsOfType<TextMesh>().Single(t => t.transform.parent.name.StartsWith("Player_ZombieSpawn"));
		// On the next start, a zombie at the best distance carries the local user's name.
		Assert.Equal(Environment.UserName, zombie.text);
		Assert.Equal(125f, zombie.transform.parent.position.x);
		Controller_Enemy named = Object.FindObjectsOfType<Controller_Enemy>().Single(z => z.transform.position.x == 125f);
		Assert.Equal(Environment.UserName, named.GetComponentInChildren<TextMesh>().text);

		RunTests.BeginRun();
		RunTests.Advance(300);
		// Left behind, the named zombie goes back to the pool without its name.
		RunTests.Advance(250);
		Assert.False(named.gameObject.activeInHierarchy);
		Assert.Null(named.GetComponentInChildren<TextMesh>(true));
		RunEndTests.Kill(3);
		Restart();
		// A second run does not lower the achievement that the first run completed.
		Assert.Equal(100, ((Achievement)AchievementsServiceManager.Achievements["Run100"]).PercentCompleted);
	}

	[Fact]
	public void EachAchievementReportsItsCountersShareOfItsTargetUpToAllOfIt()
	{
		Boot();
		Game.Instance().DestructableDestroyed = 150;
		Game.Instance().Piercex2 = 4;
		Data.PlayerData.Kills = 3;
		Data.CheckStats();
		Func<string, double> progress = id => ((Achievement)AchievementsServiceManager.Achievements[id]).PercentCompleted;
		// A counter of 150 against a target of 100 is reported as 100, never more.
		Assert.Equal(100, progress("Destroy100"));
		// 4 gives 40 percent, so this achievement's target is 10. Likewise, 3 kills give 30
		// percent below.
		Assert.Equal(40, progress("Pierce2"), 3);
		Assert.Equal(30, progress("Kills10"), 3);
		Assert.Equal(0, progress("Run100"));

		Restart();
		// Progress saved by CheckStats is read back as it was after the restart.
		Assert.Equal(40, progress("Pierce2"), 3);
	}

	[Fact]
	public void ARunWritesOneAnalyticsLinePerEventWhilePushAndSocialSendNothing()
	{
		string[] lines = Analytics(() =>
		{
			RunTests.StartRun();
			// 800 frames at 0.25 m make the 200 m that the distance line reports.
			RunTests.Advance(800);
			RunEndTests.Kill(3);
		});
		// The survival_complete resource line reports the sum of these three cash counters.
		int cash = Game.Instance().ChaosCash + Game.Instance().ZombieCash + Game.Instance().DistanceCash;
		Assert.Equal(1, lines.Count(l => l == "GameAnalytics: design survival:start 1"));
		Assert.Contains("GameAnalytics: design survival:gear:primary_weapon:handgun 1", lines);
		Assert.Contains("GameAnalytics: design survival:end 1", lines);
		Assert.Contains("GameAnalytics: design survival:stats:distance 200", lines);
		Assert.Contains("GameAnalytics: progression Start:level 2", lines);
		Assert.Contains("GameAnalytics: resource Source:coin:reward:survival_complete " + cash, lines);

		// The push service object exists, while the Facebook side is never ready, never logs in
		// and saves no level.
		Assert.NotNull(Data.OneSignalLorleTec);
		Assert.False(Data.FacebookLorleTec.IsFacebookReady);
		Assert.False(FB.IsLoggedIn);
		Assert.Equal(0, PlayerPrefs.GetInt("FacebookLevel"));
	}
}
