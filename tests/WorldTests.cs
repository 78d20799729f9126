using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests : TestWorld
{
	const float Frame = 1f / 30f;

	// A prefab of the level (its path under Environment/) placed in the world, as a chunk places it.
	internal static GameObject Place(string path, Vector3 at)
	{
		return Object.Instantiate(Resources.Load<GameObject>("Environment/" + path), at, Quaternion.identity);
	}

	// A piece of a scripted level's scene (its triggers, a music piece), which no chunk holds: placed as that scene
	// would, 10 m ahead of the runner.
	internal static GameObject PlaceAhead(string path)
	{
		return Place(path, Game.Instance().Player.transform.position + new Vector3(10f, 0f, 0f));
	}

	// One of the level's props (the prefab's object of that name), on the track at x.
	internal static GameObject Place(string prop, float x)
	{
		float offset = Resources.Load<GameObject>("Environment/Props/" + prop).transform.Find(prop).localPosition.x;
		return Place("Props/" + prop, new Vector3(x - offset, 0f, 0f)).transform.Find(prop).gameObject;
	}

	// The set pieces that the streamed chunks hold, by the name of the prefab that a chunk includes (a prop: the
	// prefab's object of that name).
	internal static IEnumerable<GameObject> Pieces(string piece)
	{
		return Object.FindObjectsOfType<EnvironmentChunk>().SelectMany(c => c.transform.Cast<Transform>()).Where(t => t.name == piece + "(Clone)")
			.Select(t => (t.Find(piece) ?? t).gameObject).Where(g => g.activeSelf);
	}

	// The runner runs on until a streamed chunk holds the set piece at most `ahead` metres ahead of him; the piece the
	// game placed.
	internal static GameObject Reach(string piece, float ahead = 10f)
	{
		Transform runner = Game.Instance().Player.transform;
		GameObject found = null;
		for (int i = 0; i < 1200 && found == null; i++)
		{
			RunTests.Advance(1);
			found = Pieces(piece).FirstOrDefault(g => g.transform.position.x >= runner.position.x && g.transform.position.x - runner.position.x <= ahead);
		}
		Assert.NotNull(found);
		return found;
	}

	// The blast that a weapon or a thrown item has left (the set pieces' own damage triggers aside).
	internal static DamageTrigger Blast()
	{
		return Object.FindObjectsOfType<DamageTrigger>().FirstOrDefault(t => t.GetComponentInParent<EnvironmentChunk>() == null);
	}

	// The engine's part: a collider enters a trigger (or, with the message, stays in or leaves it).
	internal static void Touch(Component trigger, Component other, string message = "OnTriggerEnter")
	{
		trigger.SendMessage(message, other.GetComponent<Collider>());
	}

	internal static Controller_Enemy Zombie(Vector3 position)
	{
		Controller_Enemy zombie = (Controller_Enemy)Resources.Load<ActorDesc>("Desc/Actors/Zombie").Instantiate();
		zombie.transform.position = position;
		return zombie;
	}

	// The zombie wakes, chases and grabs its target; its root motion is played by moving it to the target.
	static void Grab(Controller_Enemy zombie, IActor target)
	{
		Until(() => zombie.State is EnemyState_Struggle, 600, () => zombie.transform.position = Vector3.Lerp(zombie.transform.position, target.Position, 0.1f));
		Assert.IsType<EnemyState_Struggle>(zombie.State);
	}

	// A run; from the menu, the runner owns and equips the accessory (as the gear screen does), and the track's
	// encounters stay off unless asked for, so only the zombies a test places are about.
	internal static Game Run(string accessory = null, bool encounters = false)
	{
		Boot();
		Game.Instance().SpawnManager.DisableSpawns = !encounters;
		if (accessory != null)
		{
			Game.Instance().Player.GetComponent<Inventory>().GiveItem(Resources.Load<ItemDesc>("Desc/Items/Accessories/" + accessory), true);
		}
		return RunTests.BeginRun();
	}

	static void PressAccessory(string button = "AccessoryButton")
	{
		Tap(Object.FindObjectOfType<UIPanel_Ammunition>(), button, 0);
	}

	// The engine's part of the collision world for overlaps: the active colliders within the radius.
	internal static void Overlaps()
	{
		Engine.OverlapHits = (centre, radius) => Object.FindObjectsOfType<Collider>()
			.Where(c => c.gameObject.activeInHierarchy && Vector3.Distance(c.transform.position, centre) <= radius).ToArray();
	}

	// A finger pressed and lifted on the screen point of a world position.
	internal static void TapAt(Vector3 world)
	{
		Vector3 screen = Camera.main.WorldToScreenPoint(world);
		Engine.Touch(TouchPhase.Began, screen);
		Engine.Step(Frame);
		Engine.Touch(TouchPhase.Ended, screen);
		Engine.Step(Frame);
	}

	// A tap on the point, then the shooting animation: the state that allows the shot (AnimatorTags.OnStateUpdate),
	// its muzzle flash and its end.
	internal static void Fire(Vector3 at)
	{
		TapAt(at);
		Game.Instance().Player.AnimatorTagManager.SetTags(new[] { "CanShootForward", "CanShootBackward" });
		Engine.Run(2);
		Game.Instance().AnimEventManager.PlayMuzzleFlash(null);
		Game.Instance().AnimEventManager.OnAnimEvent_FireRangedWeaponComplete(null);
		Engine.Run(2);
	}

	// A shot at the object; the collision world's part: a cast hits the object while its collider is on.
	internal static void Shoot(GameObject target)
	{
		Collider collider = target.GetComponent<Collider>();
		Engine.CastHits = (ray, radius, length) => collider.enabled ? new[] { new RaycastHit { collider = collider, point = target.transform.position,
			distance = Vector3.Distance(ray.origin, target.transform.position) } } : null;
		Fire(target.transform.position);
		Engine.CastHits = null;
	}

	// The accessory button, a tap on the point to throw at, and the throwing animation's events.
	static void Throw(Vector3 target)
	{
		PressAccessory();
		TapAt(target);
		Game.Instance().AnimEventManager.OnAnimEvent_TossGrenade(null);
		Game.Instance().AnimEventManager.OnAnimEvent_TossGrenadeComplete(null);
		Engine.Run(2);
	}

	static string[] Effects(Component actor)
	{
		return actor.GetComponents<MonoBehaviour>().Select(c => c.GetType().Name).Where(n => n.StartsWith("StatusEffect_")).ToArray();
	}

	// A survival run as the physics world plays it (trigger contacts from the boot on, the runner and the civilians moved
	// by their root motion) goes on through a street, a farm and a woods piece, meeting each set piece on its own: the
	// farm's animals are alive and its truck waits when the run starts, a shot at the street's crate breaks it alone,
	// the car that the runner set driving crashes at its crash trigger once shot, a waiting civilian holds him only once
	// it has woken, the footsteps go back to dirt on a street or farm after the woods, and the runner, who wins every
	// struggle, runs 200 m. Then the player stops tapping: the runner is grabbed and dies, and the game over pays and
	// counts the run.
	[Fact]
	public void ASurvivalRunGoesOnThroughAStreetAFarmAndAWoodsPieceMeetingEachSetPieceOnItsOwnAndIsLostOnceThePlayerStops()
	{
		TriggerContacts.Begin();
		Boot();
		Game game = RunTests.BeginRun();
		Assert.NotEmpty(Pieces("Herd"));
		Assert.All(Object.FindObjectsOfType<Controller_Cow>(), cow => Assert.IsNotType<CowState_Dead>(cow.State));
		Assert.All(Object.FindObjectsOfType<Controller_Crow>(), crow => Assert.IsNotType<CrowState_Dead>(crow.State));
		Assert.All(Object.FindObjectsOfType<Controller_TruckChapter4>(), truck => Assert.False(truck.m_animator.GetBool("Fast") || truck.m_animator.GetBool("Railroad Bump")));
		Controller_Runner runner = game.Player;
		HashSet<string> passed = new HashSet<string>();
		bool crateShot = false, carCrashed = false, woods = false, dirtAgain = false;
		int cash = GameData.Instance.SoftCurrency;

		for (int i = 0; i < 1500 && (game.DistanceTraveled < 200f || !dirtAgain); i++)
		{
			RunTests.Pace(1);
			Controller_Enemy holding = Object.FindObjectsOfType<Controller_Enemy>().FirstOrDefault(z => z.State is EnemyState_Struggle);
			if (holding != null)
			{
				CombatTests.WinStruggle(holding);
			}
			// A waiting civilian's stop holds the runner only once the civilian has woken and comes to him.
			if (runner.MoveOverride && runner.Movement == (int)EPlayerMovement.Idle)
			{
				Assert.Contains(Pieces("CivilianWaiting"), p => p.GetComponentInChildren<Controller_NPC>().m_fleeTarget == runner.transform);
			}
			EnvironmentChunk[] chunks = Object.FindObjectsOfType<EnvironmentChunk>();
			passed.UnionWith(chunks.Where(c => runner.Position.x - c.transform.position.x is >= 0f and < 40f).Select(c => c.name));
			// Past a chunk's footsteps trigger, the footsteps of its ground.
			string chunk = chunks.Where(c => runner.Position.x - c.transform.position.x is >= 1.5f and < 40f).Select(c => c.name).FirstOrDefault();
			string steps = runner.transform.Cast<Transform>().Select(t => t.name).Single(n => n.StartsWith("Footsteps"));
			woods |= chunk == "Chunk_Woods(Clone)" && steps == "Footsteps_Wood(Clone)";
			dirtAgain |= woods && chunk is "Chunk_Street(Clone)" or "Chunk_Farm(Clone)" && steps == "Footsteps_Dirt(Clone)";

			GameObject crate = crateShot ? null : Pieces("Crate").FirstOrDefault(c => c.transform.position.x - runner.Position.x is > 3f and < 8f);
			if (crate != null)
			{
				GameObject[] props = new[] { "AmmoBox", "GasCan", "Extinguisher" }.SelectMany(Pieces)
					.Where(p => p.GetComponentInParent<EnvironmentChunk>() == crate.GetComponentInParent<EnvironmentChunk>()).ToArray();
				Assert.Equal(3, props.Length);
				int broken = game.DestructableDestroyed;
				Engine.CastHits = (ray, radius, length) => TriggerContacts.At(crate.transform.position)
					.Select(c => new RaycastHit { collider = c, point = c.transform.position, distance = Vector3.Distance(ray.origin, c.transform.position) }).ToArray();
				Fire(crate.transform.position);
				Engine.CastHits = null;
				Assert.Equal(broken + 1, game.DestructableDestroyed);
				Assert.False(crate.GetComponent<Collider>().enabled);
				Assert.All(props, p => Assert.True(p.GetComponent<Collider>().enabled));
				crateShot = true;
			}

			// The car's drive animation carries it on along its road, here 0.5 m a frame.
			Controller_Car car = carCrashed ? null : Pieces("CarCrash").Select(p => p.transform.Find("Car").GetComponent<Controller_Car>()).FirstOrDefault(c => c.m_animator.GetBool("Drive"));
			if (car != null)
			{
				Shoot(car.gameObject);
				Until(() => car.m_animator.GetBool("Crash 2"), 40, () => car.transform.position += new Vector3(0.5f, 0f, 0f));
				Assert.True(car.m_animator.GetBool("Crash 2"));
				carCrashed = true;
			}
		}

		Assert.True(game.DistanceTraveled >= 200f);
		Assert.False(runner.IsDead);
		Assert.True(game.GameRunning);
		Assert.True(crateShot && carCrashed);
		Assert.Subset(passed, new HashSet<string> { "Chunk_Street(Clone)", "Chunk_Farm(Clone)", "Chunk_Woods(Clone)" });
		Assert.True(dirtAgain);

		for (int i = 0; i < 600 && !runner.IsDead; i++)
		{
			RunTests.Pace(1);
		}
		Engine.Run(5);
		Assert.True(runner.IsDead);
		Assert.Equal(game.InterfaceManager.m_screenList.m_gameOverScreenPath, game.InterfaceManager.CurrentPath);
		Assert.True(GameData.Instance.SoftCurrency > cash);
		Assert.Equal(1, GameData.Instance.PlayerData.Plays);
		Assert.Equal((int)game.DistanceTraveled, GameData.Instance.LongestDistance);
	}

	[Fact]
	public void ACivilianFromItsSpawnPointFollowsTheRunnerAndAShotAtTheZombieHoldingItRescuesItForTheQuestAndExperience()
	{
		Game game = Run();
		Transform spot = Reach("CivilianSpawn", 5f).transform.Find("SpawnPoint");
		Touch(spot.parent.Find("SpawnTrigger"), game.Player);
		Engine.Run(2);
		Controller_NPC civilian = Object.FindObjectsOfType<Controller_NPC>().Single(n => !n.Driving && n.transform.position == spot.position);
		Touch(spot.parent.Find("OffsetTrigger"), civilian);
		Engine.Run(2);
		Assert.Equal(spot.position, civilian.transform.position);
		Assert.IsType<NPCState_Flee>(civilian.State);
		Assert.Equal(game.Player.transform, civilian.m_fleeTarget);
		Assert.Equal(new Vector3(-1.5f, 0f, 0f), civilian.m_offsetFromPlayer);
		Assert.Equal(1f, civilian.Speed);

		Controller_Enemy zombie = Zombie(civilian.transform.position + new Vector3(3f, 0f, 0f));
		List<GameEventType> events = Events();
		Grab(zombie, civilian);
		Engine.Step(Frame);
		Assert.IsType<NPCState_Struggle>(civilian.State);
		int xp = game.PlayerExperienceEarned;
		Shoot(zombie.transform.Find("Head").gameObject);
		Engine.Run(2);

		Assert.Equal(1, game.Rescues);
		Assert.Equal(1, GameData.Instance.PlayerData.MissionSave[1].Progress);
		SurvivalDesc pay = GameData.Instance.SurvivalDesc;
		Assert.Equal(xp + pay.XP_SaveCivilian + (int)pay.XP_ZombieKill, game.PlayerExperienceEarned);
		Assert.Contains(GameEventType.PlayerSavedCivilian, events);
		Assert.True(zombie.IsDead);
		Assert.IsType<NPCState_Flee>(civilian.State);
		Assert.Equal(3, civilian.HitPoints);
	}

	[Fact]
	public void AShotGasCanBlowsUpInSlowMotionItsBlastBreaksTheAmmoBoxBesideItAndBothAreCountedAndTheAmmoPickedUp()
	{
		Game game = Run();
		GameObject can = Reach("GasCan"), box = can.transform.parent.parent.Find("AmmoBox(Clone)/AmmoBox").gameObject;
		WeaponRanged gun = game.Player.CurrentWeapon;
		int reserve = gun.ReserveAmmo;

		Shoot(can);
		Engine.Run(16);
		Assert.Equal(0.15f, Time.timeScale);
		Transform blast = can.transform.Find("Blast");
		Assert.True(blast.gameObject.activeSelf);
		Touch(blast, box.transform);
		Engine.Run(90);

		Assert.Equal(2, game.DestructableDestroyed);
		Assert.False(box.transform.Find("Intact").gameObject.activeSelf);
		Assert.True(box.transform.Find("Broken").gameObject.activeSelf);
		Assert.False(box.GetComponent<Collider>().enabled);
		Assert.False(blast.gameObject.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(reserve + 3, gun.ReserveAmmo);
	}

	[Fact]
	public void AGrenadeFromTheAccessoryButtonIsDrawnThrownOnATapAndItsBlastKillsTheZombieItTouches()
	{
		Game game = Run();
		Controller_Runner runner = game.Player;
		Accessory grenade = runner.CurrentAccessory;
		Controller_Enemy zombie = Zombie(new Vector3(6f, 0f, 0f));
		Engine.Run(2);

		Throw(zombie.transform.position);
		DamageTrigger blast = Blast();
		Assert.Equal(EWeaponType.Grenade, blast.m_weaponType);
		Touch(blast, zombie);
		Engine.Run(2);

		Assert.True(zombie.IsDead);
		Assert.Null(runner.CurrentSequence);
		Assert.Equal(2, (int)runner.Movement);
		Assert.Equal(2, grenade.Quantity);
		Engine.Run(60);
		Assert.Null(Blast());

		// A tap just before the three seconds to aim run out still throws one grenade.
		PressAccessory();
		Engine.Run(85);
		TapAt(zombie.transform.position);
		Engine.Run(10);
		Game.Instance().AnimEventManager.OnAnimEvent_TossGrenade(null);
		Assert.Single(Object.FindObjectsOfType<TossedItemBehavior>());
	}

	[Theory]
	[InlineData("HealthPack", GameEventType.UsedHealthPack, 15, 0)]
	[InlineData("AmmoPack", GameEventType.UsedAmmoPack, 0, 10)]
	public void APowerUpFromTheAccessoryButtonHealsOrRefillsTheRunnerThroughItsEvent(string item, GameEventType sent, int healed, int ammo)
	{
		Controller_Runner runner = Run(item).Player;
		List<GameEventType> events = Events();
		runner.TakeDamageNoReaction(50);
		int reserve = runner.CurrentWeapon.ReserveAmmo;

		PressAccessory();
		Engine.Step(Frame);

		Assert.Equal(50 + healed, runner.HitPoints);
		Assert.Equal(reserve + ammo, runner.CurrentWeapon.ReserveAmmo);
		Assert.Equal(0, runner.CurrentAccessory.Quantity);
		Assert.Contains(sent, events);
		Assert.Null(runner.CurrentSequence);
	}

	[Fact]
	public void TheChainsawCutsDownTheZombieHoldingTheRunnerAndIsPutAwayAfterItsDuration()
	{
		Game game = Run("Chainsaw");
		Controller_Runner runner = game.Player;
		Controller_Enemy zombie = Zombie(runner.transform.position + new Vector3(3f, 0f, 0f));
		Grab(zombie, runner);
		Engine.Step(Frame);
		Assert.True(runner.Struggling);
		List<GameEventType> events = Events();

		PressAccessory();
		Engine.Run(45);

		Assert.True(zombie.IsDead);
		Assert.False(runner.StruggleManager.Struggling);
		Assert.Contains(GameEventType.UsedChainsaw, events);
		Assert.Equal(0, runner.CurrentAccessory.Quantity);
		ChainsawBehavior chainsaw = (ChainsawBehavior)runner.CurrentAccessory.m_accessoryBehavior;
		Assert.True(chainsaw.gameObject.activeSelf);

		Engine.Run(300);
		Assert.Null(runner.CurrentSequence);
		Assert.False(chainsaw.gameObject.activeSelf);
		Assert.True(runner.CurrentWeapon.WeaponBehaviour.gameObject.activeSelf);
	}

	[Fact]
	public void AFlareTurnsTheZombiesWithinItsReachOntoItselfAndADecoyTurnsAllThatChaseTheRunner()
	{
		Game game = Run("Flare", true);
		Overlaps();
		RunTests.Advance(20);
		List<IActor> zombies = game.SpawnManager.ActiveEnemies;
		IActor near = zombies.Single(z => Vector3.Distance(z.Position, game.Player.Position) <= 6f);
		IActor[] far = zombies.Where(z => z != near).ToArray();
		Assert.NotEmpty(far);
		Assert.True(near.AwarenessManager.Target.IsPlayer);

		Throw(game.Player.Position + Vector3.right);

		Assert.IsType<DummyTarget>(near.AwarenessManager.Target);
		Assert.IsType<EnemyState_Chase>(((Controller_Enemy)near).State);
		Assert.DoesNotContain(far, z => z.AwarenessManager.Target is DummyTarget);

		Inventory inventory = game.Player.GetComponent<Inventory>();
		inventory.EquipItem(inventory.GiveItem(Resources.Load<ItemDesc>("Desc/Items/Accessories/Decoy")));
		RunTests.Advance(40);
		IActor[] chasing = zombies.Where(z => z.AwarenessManager.Target != null && z.AwarenessManager.Target.IsPlayer).ToArray();
		Assert.NotEmpty(chasing);
		Throw(game.Player.Position + Vector3.right);

		Controller_NPC decoy = GameObject.Find("Decoy").GetComponent<Controller_NPC>();
		Assert.All(chasing, z => Assert.Same(decoy, z.AwarenessManager.Target));
		Assert.All(chasing, z => Assert.True(z.AwarenessManager.PriorityTarget));
		Assert.Null(decoy.transform.parent);
		Assert.Equal(game.Player.Position.z + 1f, decoy.transform.position.z);
		Assert.IsType<DummyTarget>(near.AwarenessManager.Target);
	}

	[Fact]
	public void ACivilianWaitingForHelpHoldsTheRunnerAndLetsHimGoOnceItIsCloseAndOneArmedByALevelShootsTheZombieNearIt()
	{
		Game game = Run();
		Controller_Runner runner = game.Player;
		GameObject piece = Reach("CivilianWaiting", 12f);
		Controller_NPC civilian = piece.GetComponentInChildren<Controller_NPC>();
		RunTests.Advance(40);
		Assert.IsType<NPCState_Idle>(civilian.State);
		Assert.Null(civilian.m_fleeTarget);
		Assert.Null(civilian.m_rangedWeapon);

		RunTests.Advance(8);
		Touch(piece.transform.Find("WaitTrigger"), runner);
		Engine.Run(8);
		Assert.True(runner.MoveOverride);
		Assert.Equal((int)EPlayerMovement.Idle, runner.Movement);
		Assert.Equal(runner.transform, civilian.m_fleeTarget);
		Assert.IsType<NPCState_Flee>(civilian.State);

		civilian.transform.position = runner.transform.position + Vector3.right;
		Engine.Run(2);
		Assert.False(runner.MoveOverride);
		Assert.Equal(2, runner.Movement);

		// A scripted level's armed civilian (its revolver and its hand for it set before its Start).
		Controller_NPC armed = PlaceAhead("Props/CivilianWaiting").GetComponentInChildren<Controller_NPC>();
		armed.m_shootsZombies = true;
		armed.m_rangedWeaponDesc = Resources.Load<WeaponDesc>("Desc/Items/Weapons/NPCRevolver");
		new GameObject("Weapons/NPCRevolver").transform.SetParent(armed.transform);
		Controller_Enemy zombie = Zombie(armed.transform.position + new Vector3(5f, 0f, 0f));
		Engine.Run(40);
		Assert.True(zombie.IsDead);
	}

	[Fact]
	public void ACivilianHeldPastItsStruggleTimeDiesAndGoesBackToThePoolAndOneKilledByThePlayerIsCounted()
	{
		Game game = Run();
		Controller_NPC civilian = (Controller_NPC)Resources.Load<ActorDesc>("Desc/Actors/CivilianActor").Instantiate();
		civilian.transform.position = new Vector3(12f, 0f, 0f);
		Grab(Zombie(new Vector3(14f, 0f, 0f)), civilian);
		Engine.Run(95);
		Assert.IsType<NPCState_Dead>(civilian.State);
		Assert.Equal(ENPCDeathType.Struggle, civilian.DeathType);
		Assert.True(civilian.Animator.GetBool(NPCAnimParameters.DEAD));
		Assert.Equal(0, game.Rescues);
		Engine.Run(300);
		Assert.False(civilian.gameObject.activeSelf);

		Controller_NPC next = (Controller_NPC)Resources.Load<ActorDesc>("Desc/Actors/CivilianActor").Instantiate();
		Assert.Same(civilian, next);
		Engine.Run(2);
		Assert.False(next.IsDead);
		Assert.Equal(3, next.HitPoints);
		DamageInfo shot = new DamageInfo { Attacker = game.Player, AttackerType = DamageTarget.Player, Victim = next.gameObject, VictimType = DamageTarget.NPC,
			DamageType = EEnemyDamageType.Headshot, DamageAmount = 3 };
		next.TakeDamage(ref shot);
		next.TakeDamage(ref shot);
		Engine.Run(2);
		Assert.Equal(1, game.NPCKills);
		Assert.Equal(ENPCDeathType.Headshot, next.DeathType);
		Assert.IsType<NPCState_Dead>(next.State);
	}

	[Fact]
	public void ABrokenCrateGivesExactlyTheDropItRolledAndABlastOnABrokenPropIsNotCountedAgain()
	{
		Game game = Run();
		Controller_Runner runner = game.Player;
		List<ItemAmountEvent> earned = Events<ItemAmountEvent>(GameEventType.EarnedAmmo);
		Random.InitState(7);
		Destructible[] crates = Enumerable.Range(0, 60).Select(i => Place("Crate", 20f + i).GetComponent<Destructible>()).ToArray();
		Engine.Step(Frame);
		HashSet<string> kinds = new HashSet<string>();
		foreach (Destructible crate in crates)
		{
			int cash = game.CashPickedUp;
			earned.Clear();
			crate.ActivateDestruction();
			int paid = game.CashPickedUp - cash, ammo = earned.Where(e => e.Item == runner.CurrentWeapon).Sum(e => e.Amount);
			int units = earned.Where(e => e.Item == runner.CurrentAccessory).Sum(e => e.Amount);
			kinds.Add(paid > 0 ? "cash" : ammo > 0 ? "ammo" : units > 0 ? "accessory" : "none");
			Assert.Equal(crate.DropActive ? 1 : 0, System.Math.Sign(paid) + System.Math.Sign(ammo) + units);
			Assert.True(!crate.GuaranteedCash || paid > 0);
			Assert.True(!crate.GuaranteedAmmo || ammo > 0);
			Assert.True(!crate.GuaranteedAccessory || units == 1);
			Assert.Contains(paid, new[] { 0, 3, 5, 10 });
			Assert.Contains(ammo, new[] { 0, 2, 3, 4 });
		}
		Assert.Subset(kinds, new HashSet<string> { "ammo", "cash", "none" });
		Assert.Equal(0, game.DestructableDestroyed);

		GameObject can = Place("GasCan", 20f);
		Engine.Step(Frame);
		can.GetComponent<Destructible>().ActivateDestruction();
		Touch(can.transform.Find("Blast"), crates[0]);
		Engine.Run(2);
		Assert.Equal(0, game.DestructableDestroyed);

		// A gas can that a blast has set to go off, broken before its delay is up, blasts once: the crate beside it,
		// out of the first blast's reach, is counted once.
		Overlaps();
		Destructible Aside(string prop, float x)
		{
			GameObject placed = Place(prop, x);
			placed.transform.parent.position += new Vector3(0f, 0f, 40f);
			return placed.GetComponent<Destructible>();
		}
		Destructible first = Aside("GasCan", 100f), lit = Aside("GasCan", 103f), beside = Aside("Crate", 108f);
		Engine.Step(Frame);
		first.ActivateDestruction();
		lit.ActivateDestruction();
		Engine.Run(200);
		Assert.False(beside.GetComponent<Collider>().enabled);
		Assert.Equal(2, game.DestructableDestroyed);
	}

	// Each power-up and accessory that the gear screen offers: bought there, it is the runner's accessory in the next
	// run, and the HUD's accessory button uses it (a health pack once the runner is hurt).
	[Theory]
	[InlineData("HealthPack")]
	[InlineData("AmmoPack")]
	[InlineData("Adrenaline")]
	[InlineData("InfectedBlood")]
	[InlineData("SurvivorRage")]
	[InlineData("SniperSupport")]
	[InlineData("Shockwave")]
	[InlineData("Chainsaw")]
	[InlineData("Flare")]
	[InlineData("Decoy")]
	[InlineData("ProximityMine")]
	public void EachPowerUpAndAccessoryIsBoughtOnTheGearScreenAndUsedInTheRun(string id)
	{
		Boot();
		UIScreen_Survival gear = MenuTests.OpenGear();
		MenuTests.TapTray(gear, EEquipmentSlot.Accessory);
		for (int i = 0; i < 12 && gear.Info.Item.Desc.DescID != id; i++)
		{
			Tap(gear, "Info/ArrowRight");
		}
		Tap(gear, "Info/Upgrade");
		MenuTests.Confirm();
		Controller_Runner runner = RunTests.BeginRun().Player;
		Accessory accessory = runner.CurrentAccessory;
		Assert.Equal(id, accessory.Desc.DescID);
		Assert.Equal(1, accessory.Quantity);

		runner.TakeDamageNoReaction(10);
		PressAccessory();
		Engine.Step(Frame);
		Assert.Equal(0, accessory.Quantity);
	}

	[Fact]
	public void AHealthPackIsKeptAtFullHealthAndItsHealingStopsAtTheMaximum()
	{
		Controller_Runner runner = Run("HealthPack").Player;
		runner.CurrentAccessory.Quantity = 2;
		PressAccessory();
		Engine.Step(Frame);
		Assert.Equal(2, runner.CurrentAccessory.Quantity);

		runner.TakeDamageNoReaction(10);
		PressAccessory();
		Engine.Step(Frame);
		Assert.Equal(100, runner.HitPoints);
		Assert.Equal(1, runner.CurrentAccessory.Quantity);
	}

	[Theory]
	[InlineData("Adrenaline", "StatusEffect_Adrenaline", GameEventType.UsedAdrenalineEND, 20f)]
	[InlineData("InfectedBlood", "StatusEffect_InfectedBlood", GameEventType.InfectedBloodEND, 15f)]
	[InlineData("SurvivorRage", "StatusEffect_SurvivorRage", GameEventType.SurvivorRageEND, 15f)]
	[InlineData("SniperSupport", "StatusEffect_SniperSupport", GameEventType.SniperSupportEND, 20f)]
	public void APowerUpIsNotSpentWhileItsEffectRunsAndTheEffectEndsOnceWithItsEvent(string item, string effect, GameEventType end, float seconds)
	{
		Controller_Runner runner = Run(item).Player;
		runner.CurrentAccessory.Quantity = 2;
		List<GameEventType> events = Events();
		int accuracy = runner.PrimaryWeapon.Accuracy;
		PressAccessory();
		Engine.Step(Frame);
		Assert.Equal(new[] { effect }, Effects(runner));
		if (item == "Adrenaline")
		{
			// Adrenaline slows time and speeds the runner up.
			Assert.Equal(0.5f, Time.timeScale);
			Assert.Equal(1.75f, runner.Animator.speed);
			Assert.Equal(accuracy + 10, runner.PrimaryWeapon.Accuracy);
			Assert.Equal(2, runner.StruggleManager.MaxEnemies);
		}
		PressAccessory();
		Engine.Step(Frame);
		Assert.Equal(1, runner.CurrentAccessory.Quantity);

		Engine.Run((int)(seconds * 30f) + 5);
		Assert.Empty(Effects(runner));
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(1f, runner.Animator.speed);
		Assert.Equal(accuracy, runner.PrimaryWeapon.Accuracy);
		Assert.Equal(1, events.Count(e => e == end));
		Assert.False(GameData.Instance.Options.InfectedBlood_Struggle || GameData.Instance.Options.Rage_GodMode);

		PressAccessory();
		Engine.Step(Frame);
		Assert.Equal(new[] { effect }, Effects(runner));
		Assert.Equal(0, runner.CurrentAccessory.Quantity);
	}

	[Fact]
	public void AnExtinguisherBlindsTheZombieInItsCloudUntilTheBlindnessEndsAndThenItCanBeBlindedAgain()
	{
		Game game = Run();
		GameObject first = Reach("Extinguisher", 5f);
		Controller_Enemy zombie = Zombie(first.transform.position + Vector3.right);
		zombie.CleanUpDistanceOverride = 200f; // as a spawn point's override keeps it, for the next extinguisher
		Engine.Run(2);
		Assert.True(zombie.AwarenessManager.Target.IsPlayer);

		Shoot(first);
		Touch(first.transform.Find("Cloud"), zombie);
		Engine.Step(Frame);
		Assert.Equal(new[] { "StatusEffect_Blind" }, Effects(zombie));
		Assert.False(zombie.AwarenessManager.enabled);
		Assert.Null(zombie.AwarenessManager.Target);
		Assert.Equal(1, game.DestructableDestroyed);

		Engine.Run(180);
		Assert.Empty(Effects(zombie));
		Assert.True(zombie.AwarenessManager.enabled);

		RunTests.Advance(30);
		GameObject second = Reach("Extinguisher", 5f);
		zombie.transform.position = second.transform.position + Vector3.right;
		second.GetComponent<Destructible>().ActivateDestruction();
		Touch(second.transform.Find("Cloud"), zombie);
		Engine.Step(Frame);
		Assert.Equal(new[] { "StatusEffect_Blind" }, Effects(zombie));
		Assert.False(zombie.AwarenessManager.enabled);
	}

	[Fact]
	public void AMolotovSetsTheCivilianInItsFlamesOnFireWhichBurnsItDownWithoutAKillByThePlayer()
	{
		Game game = Run("Molotov");
		Controller_NPC civilian = (Controller_NPC)Resources.Load<ActorDesc>("Desc/Actors/CivilianActor").Instantiate();
		civilian.transform.position = new Vector3(3f, 0f, 0f);
		Engine.Step(Frame);

		Throw(civilian.transform.position);
		Touch(Blast(), civilian);
		Engine.Step(Frame);
		Assert.Equal(new[] { "StatusEffect_Fire" }, Effects(civilian));
		Engine.Step(Frame);

		Assert.True(civilian.IsDead);
		Assert.IsType<NPCState_Dead>(civilian.State);
		Assert.Equal(0, game.NPCKills);
	}

	[Fact]
	public void AShockwaveBreaksThePropsAroundTheRunnerAndSniperSupportShootsTheZombieHoldingHim()
	{
		Game game = Run("Shockwave");
		Controller_Runner runner = game.Player;
		Overlaps();
		Destructible near = Place("Crate", 5f).GetComponent<Destructible>(), far = Place("Crate", 12f).GetComponent<Destructible>();
		Engine.Step(Frame);
		PressAccessory();
		Engine.Run(2);
		Assert.False(near.GetComponent<Collider>().enabled);
		Assert.True(far.GetComponent<Collider>().enabled);
		Assert.Empty(Effects(runner));

		runner.GetComponent<Inventory>().GiveItem(Resources.Load<ItemDesc>("Desc/Items/Accessories/SniperSupport"), true);
		Controller_Enemy zombie = Zombie(new Vector3(3f, 0f, 0f));
		Grab(zombie, runner);
		PressAccessory();
		Engine.Run(2);
		Assert.True(zombie.IsDead);
		Assert.Equal(1, game.ZombieKills);
	}

	[Fact]
	public void AProximityMineLiesInWaitUntilAZombieComesNear()
	{
		Game game = Run("ProximityMine");
		Controller_Enemy zombie = Zombie(new Vector3(8f, 0f, 0f));
		Throw(game.Player.Position + Vector3.right);
		ProximityTossedItemBehavior mine = Object.FindObjectsOfType<ProximityTossedItemBehavior>().Single(m => m.WaitingOnCollision);
		Transform blast = mine.transform.Find("Explosion/Blast");
		Touch(mine, game.Player, "OnTriggerStay");
		Assert.False(blast.gameObject.activeSelf);

		Touch(mine, zombie, "OnTriggerStay");
		Assert.True(blast.gameObject.activeSelf);
		Assert.False(mine.WaitingOnCollision);
		Touch(blast, zombie);
		Engine.Run(2);
		Assert.True(zombie.IsDead);
	}

	[Fact]
	public void AtLevelFiveACrateMayHoldAUnitOfTheAccessoryPickupWhoseButtonThenUsesIt()
	{
		Boot();
		GameData.Instance.PlayerData.PlayerLevel = 5;
		Game.Instance().Player.GetComponent<Inventory>().GiveItem(Resources.Load<ItemDesc>("Desc/Items/Accessories/HealthPack"));
		Game.Instance().SpawnManager.DisableSpawns = true;
		Controller_Runner runner = RunTests.BeginRun().Player;
		Accessory pickup = runner.CurrentAccessoryPickup;
		Assert.Equal("HealthPack", pickup.Desc.DescID);
		Assert.Equal(0, pickup.Quantity);
		Random.InitState(3);
		Destructible[] crates = Enumerable.Range(0, 40).Select(i => Place("Crate", 20f + i).GetComponent<Destructible>()).ToArray();
		Engine.Step(Frame);

		crates.First(c => c.GuaranteedAccessoryPickup).ActivateDestruction();
		Engine.Run(20);
		Assert.Equal(1, pickup.Quantity);
		runner.TakeDamageNoReaction(30);
		PressAccessory("AccessoryPickupButton");
		Engine.Step(Frame);

		Assert.Equal(85, runner.HitPoints);
		Assert.Equal(0, pickup.Quantity);
		Assert.Equal(3, runner.CurrentAccessory.Quantity);
	}
}

// The engine's part of the collision world for trigger contacts, from the moment it is made (it lives through scene
// loads): each frame, a collider whose object holds a trigger script gets OnTriggerEnter from each other body's
// collider that comes to overlap it (in x and z: a box by its size, a sphere or a capsule by its radius),
// OnTriggerStay while it stays and OnTriggerExit when it leaves. The colliders of one body (an object with a collider
// and the colliders below it) do not touch each other.
public class TriggerContacts : MonoBehaviour
{
	static readonly string[] Messages = { "OnTriggerEnter", "OnTriggerStay", "OnTriggerExit" };
	static readonly Dictionary<System.Type, bool> s_scripts = new Dictionary<System.Type, bool>();
	HashSet<(Collider trigger, Collider other)> m_touching = new HashSet<(Collider, Collider)>();

	internal static void Begin()
	{
		GameObject world = new GameObject("TriggerContacts");
		DontDestroyOnLoad(world);
		world.AddComponent<TriggerContacts>();
	}

	static bool IsTriggerScript(System.Type type)
	{
		bool found;
		if (!s_scripts.TryGetValue(type, out found))
		{
			for (System.Type t = type; t != typeof(MonoBehaviour) && !found; t = t.BaseType)
			{
				found = Messages.Any(m => t.GetMethod(m, System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Instance
					| System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic) != null);
			}
			s_scripts[type] = found;
		}
		return found;
	}

	static Vector2 Half(Collider collider)
	{
		BoxCollider box = collider as BoxCollider;
		SphereCollider sphere = collider as SphereCollider;
		CapsuleCollider capsule = collider as CapsuleCollider;
		return box != null ? new Vector2(box.size.x, box.size.z) * 0.5f : Vector2.one * (sphere != null ? sphere.radius : capsule != null ? capsule.radius : 0.5f);
	}

	static bool Overlap(Collider a, Vector3 at, Vector2 half)
	{
		Vector2 extent = Half(a) + half;
		Vector3 d = a.transform.position - at;
		return Mathf.Abs(d.x) < extent.x && Mathf.Abs(d.z) < extent.y;
	}

	static Transform Body(Collider collider)
	{
		Transform body = collider.transform;
		while (body.parent != null && body.parent.GetComponent<Collider>() != null)
		{
			body = body.parent;
		}
		return body;
	}

	static Collider[] Active()
	{
		return FindObjectsOfType<Collider>().Where(c => c.enabled && c.gameObject.activeInHierarchy).ToArray();
	}

	// The colliders at a point, as a cast aimed at it finds them.
	internal static Collider[] At(Vector3 point)
	{
		return Active().Where(c => Overlap(c, point, Vector2.zero)).ToArray();
	}

	void FixedUpdate()
	{
		Collider[] colliders = Active();
		HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		foreach (Collider trigger in colliders.Where(c => c.GetComponents<MonoBehaviour>().Any(m => m.enabled && IsTriggerScript(m.GetType()))))
		{
			foreach (Collider other in colliders.Where(o => o != trigger && Body(o) != Body(trigger) && Overlap(o, trigger.transform.position, Half(trigger))))
			{
				touching.Add((trigger, other));
			}
		}
		foreach ((Collider trigger, Collider other) in touching)
		{
			if (trigger != null && other != null)
			{
				trigger.SendMessage(m_touching.Contains((trigger, other)) ? "OnTriggerStay" : "OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
			}
		}
		foreach ((Collider trigger, Collider other) in m_touching.Where(p => !touching.Contains(p) && p.trigger != null && p.other != null))
		{
			trigger.SendMessage("OnTriggerExit", other, SendMessageOptions.DontRequireReceiver);
		}
		m_touching = touching;
	}
}
