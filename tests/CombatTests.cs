/*
 * Tests of shooting, reloading, weapon switching, struggles, spawning and kill statistics. Each
 * test starts a run and feeds in the engine's and animator's inputs by hand. Solid replaces
 * Engine.CastHits with a sphere test against Enemy-layer objects. Tags and the Anim event calls
 * play the animator's part, while Shoot, Tap and Touch supply the player's taps and the
 * collisions. Each test then checks game counters, weapon ammo, HUD text and actor states.
 * SwitchWeapon, SwitchAnimation and WinStruggle are internal because other test classes reuse
 * them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CombatTests : TestWorld
{
	const float Frame = 1f / 30f;

	// The engine's part of the collision world: a cast hits each collider of the Enemy layer as a 0.25 m sphere.
	static void Solid()
	{
		// For each active Enemy-layer collider, t is the projection of its centre onto the ray,
		// which assumes a unit direction. The collider is hit when 0 ≤ t ≤ length and its centre
		// lies within radius + 0.25 of the ray. Example: a ray along +x with radius 0.1 and a
		// zombie at (10, 0.3, 0) gives t = 10 and a miss distance of 0.3 ≤ 0.35, so the hit has
		// distance 10. The hit point is the collider's centre.
		Engine.CastHits = (ray, radius, length) => Object.FindObjectsOfType<Collider>()
			.Where(c => c.gameObject.activeInHierarchy && c.gameObject.layer == LayerMask.NameToLayer("Enemy"))
			.Select(c => new { c, t = Vector3.Dot(c.transform.position - ray.origin, ray.direction) })
			.Where(h => h.t >= 0f && h.t <= length && Vector3.Distance(ray.origin + ray.direction * h.t, h.c.transform.position) <= radius + 0.25f)
			.Select(h => new RaycastHit { collider = h.c, point = h.c.transform.position, distance = h.t }).ToArray();
	}

	static RunnerAnimEventManger Anim { get { return Game.Instance().AnimEventManager; } }

	/// <summary>
	/// Sorted by x, so index 0 is the nearest zombie; at the start of a run these are at x = 10 and
	/// x = 20. FindObjectsOfType skips inactive objects, so zombies that are back in the pool drop
	/// out.
	/// </summary>
	static Controller_Enemy[] Zombies()
	{
		return Object.FindObjectsOfType<Controller_Enemy>().OrderBy(z => z.transform.position.x).ToArray();
	}

	// The animator's part: its current state carries these tags (AnimatorTags.OnStateUpdate) for the next frame.
	static void Tags(params string[] tags)
	{
		Game.Instance().Player.AnimatorTagManager.SetTags(tags);
		// Steps one frame so that the runner's state update reads the tags just set.
		Engine.Step(Frame);
	}

	// The HUD's count of the rounds in the clip.
	static string ClipText { get { return RunTests.Hud<Text>("AmmoPanel/CurrentWeaponButton/ClipText").text; } }

	// A HUD ammo button's counts, "clip/left" ("count/" for an accessory).
	static string Counts(string button)
	{
		return RunTests.Hud<Text>("AmmoPanel/" + button + "/ClipText").text + "/" + RunTests.Hud<Text>("AmmoPanel/" + button + "/AmmoLeftText").text;
	}

	// A tap on a body part and the shooting animation.
	static void Shoot(Controller_Enemy zombie, string part)
	{
		WorldTests.Fire(zombie.transform.Find(part).position);
	}

	// The reload animation: its tagged state, one ReloadComplete event per load, then the state is left.
	static void ReloadAnimation(int loads)
	{
		// The state is tagged before the first load and again after each ReloadComplete event, so
		// every load is seen during a reloading frame. The two frames at the end let the runner
		// leave the sequence.
		Tags("Reloading");
		for (int i = 0; i < loads; i++)
		{
			Anim.OnAnimEvent_ReloadComplete(null);
			Tags("Reloading");
		}
		Engine.Run(2);
	}

	// The HUD's other-weapon button, then the animation that holsters one gun and draws the other.
	internal static void SwitchWeapon()
	{
		Tap(Object.FindObjectOfType<UIPanel_Ammunition>(), "AltWeaponButton", 0);
		SwitchAnimation();
	}

	internal static void SwitchAnimation()
	{
		// The sheath events come one frame after the tap and the draw events one frame after that,
		// matching the order in which the switch sequence waits for them.
		Engine.Step(Frame);
		Anim.OnAnimEvent_SheathWeapon(null);
		Anim.OnAnimEvent_SheathWeaponComplete(null);
		Engine.Step(Frame);
		Anim.OnAnimEvent_DrawWeapon(null);
		Anim.OnAnimEvent_DrawWeaponComplete(null);
		Engine.Run(2);
	}

	// Taps and the struggle animation's blows until the zombie holding the runner dies; the struggle ends a moment
	// after its last biter dies (longer while a critical blow slows time down).
	internal static void WinStruggle(Controller_Enemy zombie)
	{
		Controller_Runner runner = Game.Instance().Player;
		// Gives up after 10 rounds of tap, blow and two frames. Until then waits up to 150 frames
		// for the runner to be back in the move state.
		for (int i = 0; i < 10 && !zombie.IsDead; i++)
		{
			WorldTests.TapAt(runner.Position);
			Anim.OnAnimEvent_StruggleAttack();
			Engine.Run(2);
		}
		Until(() => runner.State is PlayerState_Move, 150);
	}

	[Fact]
	public void ATapShootsTheZombieAheadWhichDiesIsCountedAndGoesBackToThePool()
	{
		Game game = RunTests.StartRun();
		Solid();
		List<DamageInfo> damage = Events<DamageInfo>(GameEventType.DamageEvent);
		Controller_Enemy zombie = Zombies()[0];
		WeaponRanged shotgun = game.Player.CurrentWeapon;
		// AmmoCount is taken before the shot, so the check below proves that exactly one round is
		// spent.
		int ammo = shotgun.AmmoCount;

		Shoot(zombie, "Head");

		DamageInfo hit = damage.Single(d => d.VictimType == DamageTarget.Zombie);
		Assert.True(hit.VictimKilled);
		Assert.True(zombie.IsDead);
		Assert.Equal(1, game.ZombieKills);
		Assert.Equal(1, game.SpecialKills);
		Assert.Equal(1, game.WeaponKills["Shotgun"]);
		// Whether the spread counts as a headshot depends on the hit, so the expected count
		// follows the hit's own flag.
		Assert.Equal(hit.IsHeadshot ? 1 : 0, game.Headshots);
		Assert.Equal(1, game.ShotsFire);
		Assert.Equal(1, game.ShotHits);
		Assert.Equal(1, shotgun.CurrentClip);
		Assert.Equal(ammo - 1, shotgun.AmmoCount);
		Assert.Equal("1", ClipText);

		// The death animation's end event, followed by one frame, returns the corpse to the pool
		// by deactivating it.
		zombie.GetComponent<EnemyAnimEventManager>().OnAnimEvent_DeathComplete();
		Engine.Step(Frame);
		Assert.False(zombie.gameObject.activeInHierarchy);
	}

	[Fact]
	public void AnEmptyGunReloadsFromItsReserveAndTheHudButtonSwitchesToTheOtherGun()
	{
		Game game = RunTests.StartRun();
		Solid();
		Controller_Runner runner = game.Player;
		WeaponRanged shotgun = runner.CurrentWeapon;
		Assert.Equal("3/", Counts("AccessoryButton"));
		Shoot(Zombies()[0], "Head");
		Shoot(Zombies()[1], "Head");
		// Two shots empty the 2-round clip. One reload load then moves 2 rounds from the reserve:
		// 18 → 16, and the clip goes 0 → 2.
		Assert.Equal(0, shotgun.CurrentClip);
		Assert.Equal(18, shotgun.ReserveAmmo);

		ReloadAnimation(1);

		Assert.Equal(2, shotgun.CurrentClip);
		Assert.Equal(16, shotgun.ReserveAmmo);
		Assert.Equal(1, game.Reloads);
		Assert.Null(runner.CurrentSequence);
		Assert.Equal("2", ClipText);

		SwitchWeapon();

		Assert.Same(runner.PrimaryWeapon, runner.CurrentWeapon);
		Assert.True(runner.CurrentWeapon.DrawnWeapon.activeSelf);
		Assert.False(shotgun.DrawnWeapon.activeSelf);
		Assert.Null(runner.CurrentSequence);
		// After the switch the primary gun is current, at 8 in the clip with 57 left, and the alt
		// button shows the shotgun's 2/16.
		Assert.Equal("8/57", Counts("CurrentWeaponButton"));
		Assert.Equal("2/16", Counts("AltWeaponButton"));
	}

	[Fact]
	public void AZombieThatSeesTheRunnerWakesChasesGrabsItAndDiesInTheStruggle()
	{
		Game game = RunTests.StartRun();
		Controller_Runner runner = game.Player;
		Controller_Enemy zombie = Zombies()[0];
		Assert.IsType<EnemyState_Idle>(zombie.State);

		// 300 frames without moving give the zombie time to see the runner and start chasing him.
		Engine.Run(300);
		Assert.IsType<EnemyState_Chase>(zombie.State);
		Assert.Same(runner, zombie.AwarenessManager.Target);

		// The chase animation's root motion brings it within reach.
		zombie.transform.position = runner.Position + new Vector3(0.8f, 0f, 0f);
		Engine.Run(3);
		Assert.IsType<EnemyState_Struggle>(zombie.State);
		Assert.IsType<PlayerState_Struggle>(runner.State);
		// Exactly one bite has landed by the time both sides are in the struggle.
		Assert.Equal(runner.MaxHitPoints - zombie.BiteDamage, runner.HitPoints);

		WinStruggle(zombie);

		Assert.True(zombie.IsDead);
		Assert.IsType<PlayerState_Move>(runner.State);
		Assert.Equal(1, game.ZombieKills);
		Assert.Equal(1, game.MeleeKills);
	}

	// The engine's part at run pace: the runner's run moves him 7.5 m a second while he runs, and a zombie's chase
	// moves it forward at its top speed.
	static void RunAtPace(System.Func<bool> done)
	{
		Controller_Runner runner = Game.Instance().Player;
		// Stops once done holds, or after at most 300 frames. Chasing zombies move before the
		// runner advances each frame. A step of 0.25 m per frame at 30 frames gives the runner's
		// 7.5 m a second.
		for (int i = 0; i < 300 && !done(); i++)
		{
			foreach (Controller_Enemy zombie in Zombies().Where(z => z.Chase))
			{
				zombie.transform.position += zombie.transform.forward * zombie.MaxSpeed * Frame;
			}
			RunTests.Advance(1, runner.IsRunning() ? 0.25f : 0f);
		}
	}

	[Fact]
	public void AtRunPaceZombiesWakeChaseAndGrabTheRunnerTwoHoldersKillHimAndTheContinuesBlastClearsThem()
	{
		Game game = RunTests.StartRun();
		Controller_Runner runner = game.Player;
		// Set before the run so that a continue screen is available when the runner dies.
		GameData.Instance.PlayerData.NumPlaysSinceContinue = 10;

		RunAtPace(() => runner.Struggling);
		Controller_Enemy first = (Controller_Enemy)runner.StruggleManager.Attacker;
		Assert.IsType<EnemyState_Struggle>(first.State);
		// The first grabber is behind the runner, having chased him down from behind.
		Assert.True(first.Position.x < runner.Position.x);
		RunAtPace(() => runner.IsDead);
		IActor[] holders = runner.StruggleManager.CurrentAttackers.ToArray();
		Assert.Equal(2, holders.Length);

		UIContinueToRunScreen screen = Object.FindObjectOfType<UIContinueToRunScreen>();
		Tap(screen, "WatchAdButton");
		// After the continue, the blast is a DamageTrigger. Touching each holder with it must kill
		// both within 3 frames.
		Tap(screen, "RunButton", 0);
		DamageTrigger blast = Object.FindObjectOfType<DamageTrigger>();
		foreach (IActor holder in holders)
		{
			WorldTests.Touch(blast, (Component)holder);
		}
		Engine.Run(3);

		Assert.All(holders, h => Assert.True(h.IsDead));
		float x = runner.Position.x;
		RunTests.Advance(30);
		Assert.True(runner.IsRunning());
		// 30 advances at 0.25 m give 7.5 m, compared to one decimal place.
		Assert.Equal(x + 7.5f, runner.Position.x, 1);
	}

	[Fact]
	public void ATriggerTheRunnerEntersStartsItsEncounterAtTheSpawnPointsInItsRange()
	{
		Game game = RunTests.StartRun();
		List<IActor> active = game.SpawnManager.ActiveEnemies;
		// The range overrides are 25–75 m, so the pack spawns beyond both starting zombies and
		// Skip(2) on the x-sorted list picks out only the pack.
		Assert.Equal(new float[] { 10f, 20f }, Zombies().Select(z => z.transform.position.x));
		Trigger_SpawnManager trigger = new GameObject("Trigger").AddComponent<Trigger_SpawnManager>();
		trigger.EncounterID = "Pack";
		trigger.MinDistanceOverride = 25;
		trigger.MaxDistanceOverride = 75;

		WorldTests.Touch(trigger, game.Player);
		Engine.Run(2);

		Controller_Enemy[] pack = Zombies().Skip(2).ToArray();
		Assert.Equal(3, pack.Length);
		Assert.All(pack, z => Assert.InRange(z.transform.position.x, 25f, 75f));
		Assert.All(pack, z => Assert.IsType<EnemyState_Idle>(z.State));
		// 2 starting zombies + 3 from the pack = 5 active enemies.
		Assert.Equal(5, active.Count);
	}

	[Fact]
	public void FiveQuickHeadshotKillsMakeASharpShooterAndAKillFrenzy()
	{
		Game game = RunTests.StartRun();
		Solid();
		// The pack's 3 zombies plus the 2 already present give 5 targets. Each is moved to 1.5 m,
		// where a head hit with the primary gun kills.
		game.SpawnManager.StartEncounterByName("Pack", 25, 75);
		SwitchWeapon();

		foreach (Controller_Enemy zombie in Zombies())
		{
			// It has walked up to the runner; once shot, its death animation ends.
			zombie.transform.position = game.Player.Position + new Vector3(1.5f, 0f, 0f);
			Shoot(zombie, "Head");
			zombie.GetComponent<EnemyAnimEventManager>().OnAnimEvent_DeathComplete();
			Engine.Step(Frame);
		}

		Assert.Equal(5, game.ZombieKills);
		Assert.Equal(5, game.PrimaryKills);
		Assert.Equal(5, game.Headshots);
		Assert.Equal(1, game.SharpShooter);
		Assert.Equal(1, game.KillFrenzy);
		// Five ranged kills are fewer than the ten a kill streak needs, so KillStreak stays 0.
		Assert.Equal(0, game.KillStreak);
	}

	[Fact]
	public void AHandgunHeadHitWithinCritRangeKillsAsAHeadshotWhileBodyHitsOnlyWoundAndNeverTakeTheLastPoint()
	{
		Game game = RunTests.StartRun();
		Solid();
		SwitchWeapon();
		Controller_Enemy zombie = Zombies()[0];
		Assert.Equal(3, zombie.HitPoints);

		Shoot(zombie, "Body");
		// Each body hit removes one point until one is left. The third body hit does not lower it
		// below 1.
		Assert.Equal(2, zombie.HitPoints);
		Assert.Same(game.Player, zombie.AwarenessManager.Target);
		Shoot(zombie, "Body");
		Shoot(zombie, "Body");
		Assert.Equal(1, zombie.HitPoints);
		Assert.False(zombie.IsDead);

		// Moving the zombie to 1.5 m brings the head hit within crit range, and it kills.
		zombie.transform.position = game.Player.Position + new Vector3(1.5f, 0f, 0f);
		Shoot(zombie, "Head");

		Assert.True(zombie.IsDead);
		Assert.Equal(1, game.Headshots);
		Assert.Equal(1, game.PrimaryKills);
		Assert.Equal(4, game.ShotHits);
		Assert.Equal(4, game.WeaponShotsFire["Handgun"]);
	}

	[Fact]
	public void AnEmptyGunWithOnlyBonusRoundsLeftReloadsThemAndWithNothingLeftSwitchesToTheOtherGun()
	{
		Boot();
		// The shotgun's inventory ammo is set before the run begins, which leaves no reserve once
		// the clip is loaded.
		Game.Instance().Player.GetComponent<Inventory>().GetItem(Resources.Load<ItemDesc>("Desc/Items/Ammo/ShotgunAmmo")).Quantity = 2;
		Game game = RunTests.BeginRun();
		Controller_Runner runner = game.Player;
		WeaponRanged shotgun = runner.CurrentWeapon;
		Assert.Equal(0, shotgun.ReserveAmmo);
		shotgun.BonusAmmo = 3; // as an ammo boost gives at the start of a run
		Shoot(Zombies()[1], "Head");
		Shoot(Zombies()[1], "Head");
		Assert.Equal(0, shotgun.CurrentClip);
		Assert.Equal(1, shotgun.ReserveAmmo);

		ReloadAnimation(1);
		Engine.Run(10);

		Assert.Equal(1, shotgun.CurrentClip);
		Assert.Equal(0, shotgun.ReserveAmmo);
		Assert.Equal(1, game.Reloads);
		Assert.Null(runner.CurrentSequence);

		Shoot(Zombies()[1], "Head");
		Assert.True(shotgun.OutOfAmmo);
		Engine.Run(30);
		// OutOfAmmo starts the switch without any tap, so only the animation events are played
		// here.
		SwitchAnimation();
		Assert.Same(runner.PrimaryWeapon, runner.CurrentWeapon);
	}

	[Theory]
	[InlineData("Pack", 3, false, 1)]
	[InlineData("Pack", -1, true, 0)]
	[InlineData("Nobody", -1, false, 0)]
	public void AnEncounterByNameSpawnsUpToTheCapAndNothingWhileSpawnsAreOffOrForAnUnknownName(string name, int cap, bool disabled, int spawned)
	{
		Game game = RunTests.StartRun();
		SpawnManager spawner = game.SpawnManager;
		spawner.SpawnCap = cap;
		spawner.DisableSpawns = disabled;

		spawner.StartEncounterByName(name, 25, 75);
		Engine.Run(2);

		// The cap counts all active enemies. With a cap of 3 and the 2 starting zombies, only 1
		// pack zombie spawns; −1 with spawns disabled, or an unknown name, spawns none.
		Assert.Equal(2 + spawned, spawner.ActiveEnemies.Count);
		Assert.Equal(2 + spawned, Zombies().Length);
	}

	[Fact]
	public void RandomEncountersComeFromTheCurrentIntensityDownAndWaitTheirCooldownWhileZombiesLeftBehindGoBackToThePool()
	{
		Boot();
		SpawnManager spawner = Game.Instance().SpawnManager;
		// Short cooldowns let the intensity rise twice within the advances below.
		spawner.IntensityCooldownTime = new[] { 60, 60 };
		RunTests.BeginRun();
		IActor[] first = spawner.ActiveEnemies.ToArray();
		Assert.Equal(2, first.Length);

		RunTests.Advance(165, 0.5f);
		Assert.Equal(1, spawner.IntensityLevel);
		Assert.Empty(spawner.ActiveEnemies);
		Assert.All(first, z => Assert.False(z.GameObject.activeInHierarchy));

		RunTests.Advance(150, 0.5f);
		Assert.Equal(2, spawner.IntensityLevel);
		Assert.NotEmpty(spawner.ActiveEnemies);
		// New encounters are placed between 0 and 20 m ahead of the runner.
		Assert.All(spawner.ActiveEnemies, z => Assert.InRange(z.Position.x - Game.Instance().Player.Position.x, 0f, 20f));
	}

	[Fact]
	public void ACorpseWhoseDeathAnimationNeverEndsIsClearedFiveSecondsAfterDeath()
	{
		Game game = RunTests.StartRun();
		Solid();
		Controller_Enemy zombie = Zombies()[0];
		Shoot(zombie, "Head");
		Assert.True(zombie.IsDead);
		Assert.DoesNotContain(zombie, game.SpawnManager.ActiveEnemies);

		while (Time.time < zombie.TimeOfDeath + 4.5f) Engine.Step(Frame);
		Assert.True(zombie.gameObject.activeInHierarchy);
		while (Time.time < zombie.TimeOfDeath + 6.1f) Engine.Step(Frame);
		Assert.False(zombie.gameObject.activeInHierarchy);
	}

	[Fact]
	public void AGrabStopsTheWeaponSwitchUnderWayAndAfterTheStruggleTheRunnerRunsOnWithItsGun()
	{
		Game game = RunTests.StartRun();
		Controller_Runner runner = game.Player;
		WeaponRanged shotgun = runner.CurrentWeapon;
		Controller_Enemy zombie = Zombies()[0];
		Engine.Run(300);
		// Starts the switch without playing its animation, so the sequence is still under way when
		// the grab comes.
		Tap(Object.FindObjectOfType<UIPanel_Ammunition>(), "AltWeaponButton", 1);
		Assert.NotNull(runner.CurrentSequence);

		zombie.transform.position = runner.Position + new Vector3(0.8f, 0f, 0f);
		Engine.Run(3);

		Assert.IsType<PlayerState_Struggle>(runner.State);
		// The grab cancels the switch sequence, so the shotgun stays drawn and is still current
		// after the struggle.
		Assert.Null(runner.CurrentSequence);
		WinStruggle(zombie);
		Assert.IsType<PlayerState_Move>(runner.State);
		Assert.Same(shotgun, runner.CurrentWeapon);
		Assert.True(shotgun.DrawnWeapon.activeSelf);
		SwitchWeapon();
		Assert.Same(runner.PrimaryWeapon, runner.CurrentWeapon);
	}

	[Fact]
	public void AKillStreakTakesTenRangedKillsWithoutABiteTwoKillsOfOneShotMakeADoubleAndFourMeleeKillsABeatDown()
	{
		Game game = RunTests.StartRun();
		GameEventManager events = SingletonMonoBehaviour<GameEventManager>.Instance;
		// Sends kill events straight to the event manager, without shooting. ShotID groups kills
		// made by one shot.
		System.Action<int, EEnemyDamageType, Weapon> kill = (shot, type, weapon) => events.SendGameEvent(GameEventType.DamageEvent, new DamageInfo
		{
			AttackerType = DamageTarget.Player, VictimType = DamageTarget.Zombie, WeaponDesc = (WeaponDesc)weapon.Desc, DamageType = type,
			DamageAmount = 1, ShotID = shot, VictimKilled = true
		});

		for (int shot = 1; shot <= 9; shot++) kill(shot, EEnemyDamageType.Basic, game.Player.PrimaryWeapon);
		events.SendGameEvent(GameEventType.DamageEvent, new DamageInfo { AttackerType = DamageTarget.Zombie, VictimType = DamageTarget.Player,
			DamageType = EEnemyDamageType.Bite, DamageAmount = 5 });
		// The bite after kill 9 resets the count. Kills 10–18 make 9 since the bite, so there is
		// no streak; kill 19 is the tenth and makes one.
		for (int shot = 10; shot <= 18; shot++) kill(shot, EEnemyDamageType.Basic, game.Player.PrimaryWeapon);
		Assert.Equal(0, game.KillStreak);
		kill(19, EEnemyDamageType.Basic, game.Player.PrimaryWeapon);
		Assert.Equal(1, game.KillStreak);

		kill(20, EEnemyDamageType.Basic, game.Player.SecondaryWeapon);
		// Two kills share ShotID 20, so they count as one double kill.
		kill(20, EEnemyDamageType.Basic, game.Player.SecondaryWeapon);
		Assert.Equal(1, game.Piercex2);

		// Melee kills use ShotID 0. Three make no beat-down, and the fourth makes one.
		for (int i = 0; i < 3; i++) kill(0, EEnemyDamageType.Melee, game.Player.MeleeWeapon);
		Assert.Equal(0, game.BeatDown);
		kill(0, EEnemyDamageType.Melee, game.Player.MeleeWeapon);
		Assert.Equal(1, game.BeatDown);
	}

	// Each special weapon's behaviour, bought on the menu: a tap (or, for a gun that fires on the press, a finger held for
	// the rounds of one burst) at the head of a zombie that has walked up kills it; a launcher's blast kills the one it touches.
	[Theory]
	[InlineData("Rifle", 1)]
	[InlineData("Automatic", 2)]
	[InlineData("DualAutomatic", 3)]
	[InlineData("M16", 1)]
	[InlineData("M60", 1)]
	[InlineData("Minigun", 5)]
	[InlineData("DualUzi", 3)]
	[InlineData("DualAuto9", 3)]
	[InlineData("Bow", 1)]
	[InlineData("FlameThrower", 1)]
	[InlineData("GrenadeLauncher", 1)]
	[InlineData("GrenadeLauncherII", 1)]
	public void EachSpecialWeaponFiresItsRoundsAtAZombieAndKillsIt(string id, int rounds)
	{
		Boot();
		Game.Instance().Player.GetComponent<Inventory>().GiveItem(Resources.Load<ItemDesc>("Desc/Items/Weapons/" + id), true);
		Game game = RunTests.BeginRun();
		Solid();
		WeaponRanged gun = game.Player.CurrentWeapon;
		Assert.Equal(id, gun.Desc.DescID);
		Controller_Enemy zombie = Zombies()[0], other = Zombies()[1];
		zombie.transform.position = game.Player.Position + new Vector3(1.5f, 0f, 0f);
		int ammo = gun.AmmoCount, loaded = gun.CurrentClip + gun.ReserveAmmo;
		// A gun that fires on press is held through all its rounds. Any other gun gets a full tap
		// before the shooting tags are set.
		bool held = gun.GetInputMethod() == InputMessage.InputType.OnPress;
		Vector3 screen = Camera.main.WorldToScreenPoint(zombie.transform.Find("Head").position);

		System.Action<TouchPhase> touch = phase => { Engine.Touch(phase, screen); Engine.Step(Frame); };

		touch(TouchPhase.Began);
		if (!held) touch(TouchPhase.Ended);
		Tags("CanShootForward", "CanShootBackward");
		// Each muzzle-flash event followed by one frame fires one round, so `rounds` matches the
		// shots counted and the ammo spent.
		for (int i = 0; i < rounds; i++)
		{
			Anim.PlayMuzzleFlash(null);
			Engine.Step(Frame);
		}
		if (held) touch(TouchPhase.Ended);
		Anim.OnAnimEvent_FireRangedWeaponComplete(null);
		Engine.Step(Frame);
		DamageTrigger blast = WorldTests.Blast();
		// Only launchers leave a DamageTrigger. Touching the other zombie with it makes that
		// zombie the second kill.
		if (blast != null) WorldTests.Touch(blast, other);
		Engine.Run(2);

		Assert.True(zombie.IsDead);
		Assert.Equal(id.StartsWith("GrenadeLauncher"), other.IsDead);
		Assert.Equal(other.IsDead ? 2 : 1, game.ZombieKills);
		Assert.Equal(1, game.WeaponKills[id]);
		Assert.Equal(rounds, game.WeaponShotsFire[id]);
		Assert.Equal(ammo - rounds, gun.AmmoCount);
		Assert.Equal(loaded - rounds, gun.CurrentClip + gun.ReserveAmmo);
		Assert.Equal(gun.CurrentClip.ToString(), ClipText);
		// The shot's sequence is over, and an emptied clip (the bow's one arrow) is being reloaded.
		Assert.Equal(gun.ClipEmpty, game.Player.Reloading);
		Assert.True(gun.ClipEmpty || game.Player.CurrentSequence == null);
	}
}
