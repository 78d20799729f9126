/*
 * Drives the menus outside a run the way a player does. Each test begins with Boot, taps buttons
 * by their hierarchy paths and runs frames so screen transitions finish, then checks the UI path,
 * the texts, and the saved state in GameData and the player's Inventory. Restart shows which
 * values carry into the next session. The sums across the tests show that a boot starts with 1000
 * cash at level 1, and that levels 2, 3 and 4 are reached at 100, 300 and 600 experience.
 * Purchases and rerolls only go through after Confirm taps the player bar's OK button.
 */
using System.Collections.Generic;
using System.Linq;
using Rust.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : TestWorld
{
	/// <summary>
	/// These properties go through the singletons on every use instead of keeping a reference, so
	/// after Restart or a respawn they reach the new instances.
	/// </summary>
	static UIManager UI { get { return Game.Instance().InterfaceManager; } }
	static UIScreenList Paths { get { return UI.m_screenList; } }
	static UIPlayerBar Bar { get { return UIPlayerBar.Instance; } }
	/// <summary>
	/// Read from the current player object, so after a skin purchase respawns the player it returns
	/// the new player's inventory.
	/// </summary>
	static Inventory Inv { get { return Game.Instance().Player.GetComponent<Inventory>(); } }
	static int Cash { get { return GameData.Instance.SoftCurrency; } }

	static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }
	/// <summary>
	/// Purchase and reroll prompts wait in the player bar's OK/Cancel panel, and tapping OK is what
	/// carries them out.
	/// </summary>
	internal static void Confirm() { Tap(Bar, "MessagePanel_OkCancel/ButtonOk"); }
	/// <summary>
	/// Taps the main menu's survival play button and runs 45 frames so the transition lands on the
	/// character select path, then returns that gear screen.
	/// </summary>
	internal static UIScreen_Survival OpenGear()
	{
		Tap(Find<UISurvivalGameModeButtonPanel>(), "PlayButton");
		Engine.Run(45);
		return Find<UIScreen_Survival>();
	}
	internal static void TapTray(UIScreen_Survival gear, EEquipmentSlot slot)
	{
		// First takes the first tray panel whose item fits the slot, and throws if the tray has
		// none.
		Tap(gear.Tray.GetComponentsInChildren<UISurvivalItemPanel>().First(p => p.Item.EquipmentSlot == slot));
	}

	[Fact]
	public void PlayerBarAndPanelsNavigateTheMenus()
	{
		Boot();
		// The main menu shows no bar; its shop shows it once the store data is in, and back from there asks to exit.
		Tap(Find<UIShopAdButtonPanel>(), "ShopButton", 150);
		// Back from the store asks whether to exit the game; cancelling hides the prompt and
		// leaves the store open.
		Tap(Bar, "Panel/BackButton");
		Assert.Equal("EXIT GAME?", Bar.MessagePanel_OkCancel.MessageText.text);
		Tap(Bar, "MessagePanel_OkCancel/ButtonCancel");
		Assert.False(Bar.MessagePanel_OkCancel.IsActive);
		Assert.Equal(Paths.m_storeScreenPath, UI.CurrentPath);

		Restart();
		OpenGear();
		Assert.Equal(Paths.m_characterSelectScreenPath, UI.CurrentPath);
		Assert.True(Bar.IsShowing);
		// Each step: the button, the screen it opens, and the screen that back then leads to.
		var steps = new (Component, string, string, string)[]
		{
			(Bar, "Panel/BackButton", Paths.m_gameModeScreenPath, null),
			(null, "SeasonPanel/PlayButton", Paths.m_levelSelectScreenPath, Paths.m_gameModeScreenPath),
			(null, "ShopAdPanel/ShopButton", Paths.m_storeScreenPath, Paths.m_gameModeScreenPath),
			(null, "SurvivalPanel/PlayButton", Paths.m_characterSelectScreenPath, null),
			(Bar, "Panel/ShopButton", Paths.m_storeScreenPath, Paths.m_characterSelectScreenPath),
			(Bar, "Panel/PlayButton", Paths.m_ammoScreenPath, Paths.m_characterSelectScreenPath),
			(Bar, "Panel/SettingsButton", Paths.m_optionsScreenPath, Paths.m_characterSelectScreenPath)
		};
		// The steps run in order and each one starts where the last one left off. The first goes
		// back to the game mode screen, the next three start from there, and the survival button
		// leads to character select, where the player bar's buttons are then tried.
		foreach (var (root, button, opened, back) in steps)
		{
			// A null root means the button lies under the parent of the survival panel, so the
			// season, shop and survival panels are reached by their paths from there.
			Tap(root ?? Find<UISurvivalGameModeButtonPanel>().transform.parent, button);
			Engine.Run(30);
			Assert.Equal(opened, UI.CurrentPath);
			// A null back marks a step whose screen is left by the next tap rather than by the
			// back button.
			if (back != null)
			{
				Tap(Bar, "Panel/BackButton");
				Engine.Run(30);
				Assert.Equal(back, UI.CurrentPath);
			}
		}
	}

	[Fact]
	public void TheGraphicsChoiceInTheOptionsTakesEffectAtOnce()
	{
		Boot();
		UIScreen options = AudioTests.OpenOptions();
		// GameQuality's first run stores the low graphics level, so that choice is taken; the level in use
		// changes with the next choice.
		Assert.False(options.transform.Find("Graphics/Off").GetComponent<Button>().interactable);
		// Off starts non-interactable because it is the chosen level. Choosing On and then Off
		// sets level 0, reports a low-memory device, and makes On choosable again.
		Tap(options, "Graphics/On");
		Tap(options, "Graphics/Off");
		Assert.Equal(0, GameData.Instance.Options.GraphicsLevel);
		Assert.True(GameData.Instance.IsLowMemoryDevice());
		Assert.True(options.transform.Find("Graphics/On").GetComponent<Button>().interactable);
	}

	[Fact]
	public void GearIsBoughtUpgradedAndEquippedAndASkinRespawnsThePlayer()
	{
		Boot();
		UIScreen_Survival gear = OpenGear();
		TapTray(gear, EEquipmentSlot.PrimaryWeapon);
		// The primary tray starts on the Handgun; the arrow steps to the Revolver, which is not
		// owned yet and is priced at $500.
		Assert.Equal("Handgun", gear.Info.Item.Desc.DescID);
		Tap(gear, "Info/ArrowRight");
		Assert.True(gear.Info.Item.NotOwned);
		Assert.Equal("$500", gear.Info.UpgradeButtonCostText.text);
		Tap(gear, "Info/Upgrade");
		Confirm();
		// The starting 1000 minus 500 leaves 500, and the bought weapon is equipped at once.
		Assert.Equal(500, Cash);
		Assert.Equal("Revolver", Inv.GetEquippedItem(EEquipmentSlot.PrimaryWeapon).Desc.DescID);
		// Once the item is owned, the same button upgrades it: level 2 costs $200, which leaves
		// 300.
		Assert.Equal("BUY UPGRADE", gear.Info.UpgradeButtonText.text);
		Assert.Equal("$200", gear.Info.UpgradeButtonCostText.text);
		Tap(gear, "Info/Upgrade");
		Confirm();
		Assert.Equal(300, Cash);
		Assert.Equal(2, Inv.GetEquippedItem(EEquipmentSlot.PrimaryWeapon).Level);

		Controller_Runner runner = Game.Instance().Player;
		// The next skin costs 250, taking cash from 300 to 50. Buying it respawns the player, so
		// the 45 frames let the new player appear, and the old runner reference no longer matches
		// it.
		Tap(gear, "Tray/SkinPanel");
		Tap(gear, "Info/ArrowRight");
		Tap(gear, "Info/Upgrade");
		Confirm();
		Engine.Run(45);
		Assert.Equal(50, Cash);
		Assert.NotSame(runner, Game.Instance().Player);
		Assert.Equal("SoldierActor", GameData.Instance.PlayerData.SelectedCharacter);
		Assert.Equal("Soldier", Inv.GetEquippedItem(EEquipmentSlot.Skin).Desc.DescID);

		Tap(gear, "InventoryTray/OpenButton");
		// The first panel of the opened inventory tray switches back to the runner character.
		// After Restart its skin reads as Survivor, while the Soldier stays owned.
		Tap(gear.transform.Find("InventoryTray/Grid").GetComponentInChildren<UISurvivalItemPanel>());
		Engine.Run(45);
		Assert.Equal("RunnerActor", GameData.Instance.PlayerData.SelectedCharacter);

		// Restart shows that the cash, the character, the weapon level and the bought skin were
		// all saved.
		Restart();
		Assert.Equal(50, Cash);
		Assert.Equal("RunnerActor", GameData.Instance.PlayerData.SelectedCharacter);
		Assert.Equal("Survivor", Inv.GetEquippedItem(EEquipmentSlot.Skin).Desc.DescID);
		Assert.Equal(2, Inv.GetEquippedItem(EEquipmentSlot.PrimaryWeapon).Level);
		Assert.NotNull(Inv.GetItem(DescLoader.LoadDesc<ItemDesc>("Soldier")));
	}

	[Fact]
	public void PurchasesAreRefusedBelowTheLevelOrAboveTheCash()
	{
		Boot();
		UIScreen_Survival gear = OpenGear();
		ItemDesc doubleBarrel = DescLoader.LoadDesc<ItemDesc>("DoubleBarrel");
		// The arrow steps the special slot to the DoubleBarrel, which needs player level 3, so
		// both the screen's button and a direct BuyItem refuse it.
		TapTray(gear, EEquipmentSlot.SpecialWeapon);
		Tap(gear, "Info/ArrowRight");
		Assert.Same(doubleBarrel, gear.Info.Item.Desc);
		Assert.False(gear.Info.UpgradeButton.interactable);
		Assert.Equal("3", gear.Info.UpgradeLockedLevelText.text);
		Assert.Equal(EPurchaseResult.FailedPlayerLevelLocked, Inv.BuyItem(doubleBarrel));

		// 300 experience gives level 3, and 1000 minus 300 leaves 700 cash, which is below the
		// DoubleBarrel's price. The tap raises the cannot-afford prompt and nothing is bought.
		UIPlayerBar.StaticGainExperience(300);
		UIPlayerBar.StaticGainCash(-300);
		Tap(gear, "Info/ArrowRight");
		Tap(gear, "Info/ArrowRight");
		Assert.True(gear.Info.UpgradeButton.interactable);
		Tap(gear, "Info/Upgrade");
		Assert.Equal("CANNOT AFFORD THAT.  GET SOME COINS?", Bar.MessagePanel_OkCancel.MessageText.text);
		Assert.Equal(EPurchaseResult.FailedInsufficientFunds, Inv.BuyItem(doubleBarrel));
		Assert.Equal(700, Cash);
		Assert.Null(Inv.GetItem(doubleBarrel));

		// With 100 more, the price of 800 is met exactly, leaving 0, and the bought item goes
		// straight into the special slot.
		UIPlayerBar.StaticGainCash(100);
		Assert.Equal(EPurchaseResult.Completed, Inv.BuyItem(doubleBarrel));
		Assert.Equal(0, Cash);
		Assert.Same(Inv.GetItem(doubleBarrel), Inv.GetEquippedItem(EEquipmentSlot.SpecialWeapon));
	}

	[Fact]
	public void UpgradeCostsAddTheLevelsBoughtAndNeedTheirPlayerLevel()
	{
		Boot();
		UIScreen_Survival gear = OpenGear();
		ItemDesc revolver = DescLoader.LoadDesc<ItemDesc>("Revolver");
		// Buying the Revolver leaves 500 cash, and 100 experience gives level 2.
		Inv.BuyItem(revolver);
		UIPlayerBar.StaticGainExperience(100);
		TapTray(gear, EEquipmentSlot.PrimaryWeapon);
		Tap(gear, "Info/ArrowRight");
		// Choosing the third star prices levels 2 and 3 together: the $200 for level 2 plus 300
		// for level 3 make the $500, which the 500 cash covers exactly.
		Tap(gear, "Info/Stars/Star3");
		Assert.Equal("$500", gear.Info.UpgradeButtonCostText.text);
		Tap(gear, "Info/Upgrade");
		Confirm();
		Assert.Equal(3, Inv.GetItem(revolver).Level);
		Assert.Equal(0, Cash);

		// The fourth star needs player level 4, so even with 1000 cash a direct upgrade at 400 is
		// refused because of the level.
		Tap(gear, "Info/Stars/Star4");
		Assert.Equal("4", gear.Info.UpgradeLockedLevelText.text);
		UIPlayerBar.StaticGainCash(1000);
		Assert.Equal(EPurchaseResult.FailedPlayerLevelLocked, Inv.UpgradeItem(revolver, 400, 1));
		// 600 experience in all reaches level 4. Then 1000 minus 650 leaves 350, short of the 400;
		// 50 more meets it exactly, and the revolver reaches level 4 with 0 cash left.
		UIPlayerBar.StaticGainExperience(500);
		UIPlayerBar.StaticGainCash(-650);
		Assert.Equal(EPurchaseResult.FailedInsufficientFunds, Inv.UpgradeItem(revolver, 400, 1));
		Assert.Equal(350, Cash);
		UIPlayerBar.StaticGainCash(50);
		Assert.Equal(EPurchaseResult.Completed, Inv.UpgradeItem(revolver, 400, 1));
		Assert.Equal(4, Inv.GetItem(revolver).Level);
		Assert.Equal(0, Cash);
	}

	// Each upgradable item that the gear screen offers (Bat and Soldier bought first): with all its levels chosen, the
	// screen prices them and shows a gain in some stat and a loss in none; the purchase pays that for the top level.
	[Theory]
	[InlineData(EEquipmentSlot.PrimaryWeapon, false, 600)]
	[InlineData(EEquipmentSlot.SpecialWeapon, false, 750)]
	[InlineData(EEquipmentSlot.MeleeWeapon, false, 600)]
	[InlineData(EEquipmentSlot.MeleeWeapon, true, 750)]
	[InlineData(EEquipmentSlot.Skin, false, 750)]
	[InlineData(EEquipmentSlot.Skin, true, 900)]
	[InlineData(EEquipmentSlot.Accessory, false, 450)]
	public void EveryUpgradeCostsAndImprovesTheItem(EEquipmentSlot slot, bool buy, int cost)
	{
		Boot();
		// Level 3 and 2000 cash are enough for every case below.
		UIPlayerBar.StaticGainExperience(300);
		UIPlayerBar.StaticGainCash(1000);
		UIScreen_Survival gear = OpenGear();
		TapTray(gear, slot);
		// Buys the next item first (the Bat or the Soldier); the frames let a skin's respawn
		// finish before its stats are read.
		if (buy)
		{
			Tap(gear, "Info/ArrowRight");
			Tap(gear, "Info/Upgrade");
			Confirm();
			Engine.Run(45);
		}
		Tap(gear, "Info/Attributes/StatsButton");
		// Choosing the fourth star prices every level from the item's current one up to 4, which
		// is the expected cost.
		Tap(gear, "Info/Stars/Star4");
		Assert.Equal("$" + cost, gear.Info.UpgradeButtonCostText.text);
		// Only active attribute rows count. Each must show a "+" next value, so no stat falls, and
		// at least one must be more than "+0".
		string[] gains = gear.Info.Attributes.Attributes.Where(a => a.gameObject.activeSelf).Select(a => a.StatNext.text).ToArray();
		Assert.All(gains, g => Assert.StartsWith("+", g));
		Assert.Contains(gains, g => g != "+0");

		// Read here because the optional purchase has already spent part of the cash.
		int cash = Cash;
		Tap(gear, "Info/Upgrade");
		Confirm();
		Assert.Equal(4, gear.Info.Item.Level);
		Assert.Equal(cash - cost, Cash);
	}

	[Fact]
	public void AmmoIsBoughtForCashBeforeARun()
	{
		Boot();
		UIScreen_Survival gear = OpenGear();
		WeaponRanged gun = (WeaponRanged)Inv.GetEquippedItem(EEquipmentSlot.PrimaryWeapon);
		// With 14 of 64 rounds, filling the gun costs $100, so 1000 becomes 900 and the Full mark
		// shows. The saved ammo item still holds 64 after Restart.
		gun.Ammo.Quantity = 14;
		Tap(gear, "NextButton");
		UIAmmoScreen ammo = Find<UIAmmoScreen>();
		Assert.Equal("x MAX", ammo.MultiplierText.text);
		Assert.Equal("14/64", ammo.Panels[0].CountText.text);
		Assert.Equal("$100", ammo.Panels[0].Cost.text);
		Tap(ammo, "Primary");
		Assert.Equal(900, Cash);
		Assert.Equal(64, gun.Ammo.Quantity);
		Assert.True(ammo.Panels[0].Full.enabled);

		Restart();
		Assert.Equal(900, Cash);
		Assert.Equal(64, Inv.GetItem(DescLoader.LoadDesc<ItemDesc>("HandgunAmmo")).Quantity);
	}

	[Fact]
	public void ThreeBoostsAreRolledAndThePickedOnesAreChargedWhenTheRunStarts()
	{
		Boot();
		Tap(OpenGear(), "NextButton");
		Tap(Find<UIAmmoScreen>(), "NextButton");
		// Going on from the gear and ammo screens reaches the missions screen, whose Next button
		// opens the boosts.
		Assert.Equal(Paths.m_missionScreenPath, UI.CurrentPath);
		Tap(Find<UIMissionScreen>(), "NextButton");
		UIBoostScreen screen = Find<UIBoostScreen>();
		// The expired timer gives a free roll; no paid reroll is asked for.
		Assert.False(Bar.MessagePanel_OkCancel.IsActive);
		// A roll sets the timestamp more than 11 hours ahead and offers three different boosts.
		Assert.True(GameData.Instance.PlayerData.RolledBoostTimeStamp > System.DateTime.Now.AddHours(11));
		Assert.Equal(3, GameData.Instance.PlayerData.RolledBoosts.Select(b => b.DescID).Distinct().Count());
		// At 1000 cash the reroll is unaffordable. After adding exactly RerollCost and confirming,
		// cash is back to 1000, so a reroll charges RerollCost.
		Tap(screen, "RerollButton");
		Assert.Equal("CANNOT AFFORD THAT.  GET SOME COINS?", Bar.MessagePanel_OkCancel.MessageText.text);
		Tap(Bar, "MessagePanel_OkCancel/ButtonCancel");
		UIPlayerBar.StaticGainCash(GameData.Instance.RerollCost);
		Tap(screen, "RerollButton");
		Assert.Equal("REROLL?", Bar.MessagePanel_OkCancel.MessageText.text);
		Confirm();
		Assert.Equal(1000, Cash);

		// Picking the first and third boosts shows their summed price in whole US dollars, but it
		// is only charged on Next; the unpicked middle slot stays null.
		Tap(screen, "Boost1");
		Tap(screen, "Boost3");
		int total = Game.Instance().ActiveBoosts.Where(b => b != null).Sum(b => b.Desc.m_priceSoftCurrency);
		Assert.Equal(total.ToString("C0", System.Globalization.CultureInfo.CreateSpecificCulture("en-US")), screen.TotalCostText.text);
		Assert.Equal(1000, Cash);
		Tap(screen, "NextButton");
		Assert.Equal(1000 - total, Cash);
		Assert.Null(Game.Instance().ActiveBoosts[1]);
	}

	[Fact]
	public void DeveloperOptionsSetTheGameOptionsAndSendTheirEvents()
	{
		Boot();
		List<GameEventType> events = Events();
		UI.TransitionScreen(Paths.m_optionsDevScreenPath);
		Engine.Run(3);
		UIScreen dev = Find<UIScreen>();
		// These are set before the taps: the OverrideIntensity toggle takes the current intensity
		// of 4 in place of the 1 set here.
		EncounterManager.Intensity = 4;
		EncounterManager.OverrideIntensity = 1;
		foreach (string toggle in new[] { "GodMode", "Struggle", "UnlimitedAmmo", "OverrideIntensity", "InfectedBloodOn", "RageOn" })
		{
			Tap(dev, toggle);
		}
		GameOptions options = GameData.Instance.Options;
		// Only the god mode, struggle and unlimited ammo toggles send a Changed event; the other
		// toggles send none ending in that word.
		Assert.Equal(new[] { GameEventType.GodModeChanged, GameEventType.StruggleModeChanged, GameEventType.UnlimitedAmmoChanged },
			events.Where(e => e.ToString().EndsWith("Changed")));
		// One tap leaves god mode off. The InfectedBlood and Rage buttons set their flags, and
		// their Off buttons clear them again.
		Assert.False(options.GodMode);
		Assert.True(options.IntensityDisplay);
		Assert.Equal(4, EncounterManager.OverrideIntensity);
		Assert.True(options.InfectedBlood_Struggle);
		Assert.True(options.Rage_GodMode);
		Tap(dev, "InfectedBloodOff");
		Tap(dev, "RageOff");
		Assert.False(options.InfectedBlood_Struggle);
		Assert.False(options.Rage_GodMode);
	}

	[Fact]
	public void CashAndExperienceShowOnThePlayerBarAndAreSaved()
	{
		Boot();
		UIPlayerBar.StaticGainCash(250);
		UIPlayerBar.StaticGainExperience(350);
		// 1000 plus 250 shows as $1,250. 350 experience is level 3, which runs from 300 to 600, so
		// the ring is 50/300 full.
		Assert.Equal("$1,250", Bar.CashText.text);
		Assert.Equal("3", Bar.LevelText.text);
		Assert.Equal(50f / 300f, Bar.LevelRadial.fillAmount, 3);

		Restart();
		Assert.Equal(1250, Cash);
		Assert.Equal(3, GameData.Instance.PlayerLevel);
		Assert.Equal("$1,250", Bar.CashText.text);
	}

	[Fact]
	public void ExperienceRaisesTheLevelAtEachThresholdUpToTheLast()
	{
		Boot();
		List<GameEventType> events = Events();
		// 99 experience stays at level 1 and 100 reaches level 2; 500 more makes 600 and level 4,
		// skipping level 3.
		UIPlayerBar.StaticGainExperience(99);
		Assert.Equal(1, GameData.Instance.PlayerLevel);
		UIPlayerBar.StaticGainExperience(1);
		Assert.Equal(2, GameData.Instance.PlayerLevel);
		UIPlayerBar.StaticGainExperience(500);
		Assert.Equal(4, GameData.Instance.PlayerLevel);
		UIPlayerBar.StaticGainExperience(100000);
		Assert.Equal(GameData.Instance.MaxLevel, GameData.Instance.PlayerLevel);
		// A huge gain stops at MaxLevel, and one event is sent for each level passed from level 1,
		// not one per gain.
		Assert.Equal(GameData.Instance.MaxLevel - 1, events.Count(e => e == GameEventType.Analytics_LevelReached));
	}

	static Dictionary<string, string> StatLines()
	{
		// The keys are the shown stat names, so a repeated name would make ToDictionary throw.
		return Find<UIScreen_Stats>().Grid.GetComponentsInChildren<UIStatLinePanel>().ToDictionary(l => l.StatName.text, l => l.StatValue.text);
	}

	[Fact]
	public void TheStatsScreensListTheRunsStatsAndTheSavedTotals()
	{
		// The track's encounters are off, so the kills are the test's own.
		Boot();
		Game.Instance().SpawnManager.DisableSpawns = true;
		RunTests.BeginRun();
		// Advance(400) is recorded as a distance of 100, and the Advance(200) below as 50.
		RunTests.Advance(400);
		RunEndTests.Kill();
		Tap(Find<UIGameOver>(), "NextButton");
		RunEndTests.RunLoad();
		// Set again on the reloaded game so the second run has no encounters either.
		Game.Instance().SpawnManager.DisableSpawns = true;
		Game game = RunTests.BeginRun();
		RunTests.Advance(200);
		// One kill by the primary weapon and 12 handgun shots are reported straight to the game.
		game.OnPlayerKill(null, new DamageInfo { WeaponCategory = EWeaponCategory.Primary });
		game.WeaponShotsFire["Handgun"] = 12;
		RunEndTests.Kill();
		Tap(Find<UIGameOver>(), "StatsButton");
		Dictionary<string, string> lines = StatLines();
		// The run's own screen lists 23 lines. The totals below list 10 and add both runs: 100
		// plus 50 makes the 150 total, and the longer run's 100 is the longest distance.
		Assert.Equal(23, lines.Count);
		Assert.Equal("1", lines["INFECTED KILLS"]);
		Assert.Equal("50.00", lines["DISTANCE TRAVELED"]);
		Assert.Equal("12", lines["SHOTS FIRED: HANDGUN"]);

		// The second run's summary leads on to the missions, whose bar opens the totals.
		Tap(Find<UIScreen_Stats>(), "NextButton");
		Tap(Find<UIGameOver>(), "NextButton");
		RunEndTests.RunLoad();
		Tap(Bar, "Panel/StatsButton");
		lines = StatLines();
		Assert.Equal(10, lines.Count);
		Assert.Equal("2", lines["PLAYS"]);
		Assert.Equal("1", lines["KILLS"]);
		Assert.Equal("150.00", lines["TOTAL DISTANCE"]);
		Assert.Equal("100", lines["LONGEST DISTANCE"]);
		Tap(Find<UIScreen_Stats>(), "NextButton");
		// Next from the totals leads to the ammo screen.
		Assert.Equal(Paths.m_ammoScreenPath, UI.CurrentPath);
	}
}
