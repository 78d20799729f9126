/*
 * Each test starts a run with WorldTests' Run, brings one set piece up with Reach, and drives it
 * with Shoot, Touch, Zombie and frame runs. It then checks animator flags, states and whether
 * Unity objects still exist; == null is true for a destroyed object. Part looks up a named child
 * of a piece and returns its component.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static WorldTests;

// The animals and vehicles of the farm chunk, reached on the streamed track; their animation events and trigger
// contacts are the engine's part, played by calling the handler the engine calls.
public class SetPieceTests : TestWorld
{
	static T Part<T>(GameObject piece, string path) where T : Component
	{
		// A wrong path makes Find return null and this line throw.
		return piece.transform.Find(path).GetComponent<T>();
	}

	[Fact]
	public void AShotCowDiesAndStampedesTheHerdAndARunningCowKillsTheZombieInItsWay()
	{
		Run();
		Overlaps();
		GameObject herd = Reach("Herd", 12f);
		Controller_Cow shot = Part<Controller_Cow>(herd, "Cow1"), other = Part<Controller_Cow>(herd, "Cow2");

		Shoot(shot.gameObject);

		Assert.IsType<CowState_Dead>(shot.State);
		Assert.True(shot.m_animator.GetBool("Death"));
		// The dead cow's collider and damage trigger are off, so it can neither be hit nor kill.
		Assert.False(shot.GetComponent<Collider>().enabled);
		Assert.False(shot.m_damageTrigger.activeSelf);
		Assert.True(other.m_animator.GetBool("Run"));
		Assert.True(other.m_damageTrigger.activeSelf);
		// A zombie one unit to the running cow's right, killed by contact with that cow's
		// now-active damage trigger.
		Controller_Enemy zombie = Zombie(other.transform.position + Vector3.right);
		Engine.Run(2);
		Touch(other.m_damageTrigger.transform, zombie);
		Engine.Run(2);
		Assert.True(zombie.IsDead);
	}

	[Fact]
	public void ACrowTakesOffAsTheRunnerComesNearAndTheNextOneShotBeforeThatFallsAndStaysDown()
	{
		Run();
		Controller_Crow near = Reach("Crow", 8f).GetComponent<Controller_Crow>();
		Assert.False(near.m_animator.GetBool("Takeoff 01"));
		// Ten frames at 0.25 m bring the runner 2.5 m closer, enough to start the takeoff of the
		// crow placed at 8.
		RunTests.Advance(10);
		Assert.True(near.m_animator.GetBool("Takeoff 01"));
		Assert.False(near.gameObject.activeSelf);

		Controller_Crow far = Reach("Crow", 16f).GetComponent<Controller_Crow>();
		Shoot(far.gameObject);
		Assert.IsType<CrowState_Dead>(far.State);
		Assert.True(far.m_animator.GetBool("Death"));
		Assert.False(far.GetComponent<Collider>().enabled);
		// The shot crow falls with its animator off and its rigidbody kinematic. The 60 frames
		// that follow, 15 m more, don't make it take off or vanish.
		Assert.False(far.m_animator.enabled);
		Assert.True(far.GetComponent<Rigidbody>().isKinematic);
		RunTests.Advance(60);
		Assert.False(far.m_animator.GetBool("Takeoff 01"));
		Assert.True(far.gameObject.activeSelf);
	}

	[Fact]
	public void TheRunnerSendsTheTrainAcrossTheTrackItKillsTheZombieOnTheLineAndIsGoneAtTheEndOfItsPath()
	{
		Game game = Run();
		GameObject crossing = Reach("TrainCrossing");
		float line = crossing.transform.Find("Spawner").position.x;
		// The zombie stands on the crossing's line, at the spawner's x.
		Controller_Enemy zombie = Zombie(new Vector3(line, 0f, 0f));
		Engine.Run(2);

		Touch(crossing.transform.Find("StartTrigger"), game.Player);
		Engine.Run(2);
		Controller_Train train = Object.FindObjectOfType<Controller_Train>();
		Assert.Equal(line, train.transform.position.x);
		// Once the train is out, the spawner is inactive.
		Assert.False(Part<TrainSpawner>(crossing, "Spawner").m_active);
		Engine.Run(59);
		// After 59 more frames the train is crossing the track at z near zero; the kill is
		// credited as a train death.
		Assert.InRange(train.transform.position.z, -0.5f, 0.5f);
		Touch(train.transform.Find("KillZone"), zombie);
		Engine.Run(2);
		Assert.True(zombie.IsDead);
		Assert.Equal(EDeathType.Train, zombie.DeathType);

		Engine.Run(62);
		Assert.True(train == null);
	}

	[Fact]
	public void TheRunnerSetsTheCarDrivingItsBumperKillsAZombieAndOnceShotItCrashesAtTheCrashTrigger()
	{
		Game game = Run();
		GameObject piece = Reach("CarCrash", 12f);
		Controller_Car car = Part<Controller_Car>(piece, "Car");
		// The socket starts with one child; after PlayVFX and the crash event it holds two.
		Assert.Equal(1, car.m_socket.transform.childCount);

		Touch(piece.transform.Find("DriveTrigger"), game.Player);
		Engine.Run(2);
		Assert.True(car.m_animator.GetBool("Drive"));
		Controller_Enemy zombie = Zombie(car.transform.position + Vector3.right);
		Engine.Run(2);
		Touch(car.m_damageTrigger, zombie);
		Engine.Run(2);
		Assert.True(zombie.IsDead);
		Shoot(car.gameObject);
		Touch(piece.transform.Find("CrashTrigger"), car);
		Assert.True(car.m_animator.GetBool("Crash 2"));

		car.SendMessage("PlayVFX", Resources.Load<GameObject>("VFX/Vehicles/e_crash_smoke"));
		car.SendMessage("OnAnimEvent_Crash");
		Assert.Equal(2, car.m_socket.transform.childCount);
		// After the crash the bumper's trigger collider is off, so the wreck kills nothing more.
		Assert.False(car.m_damageTrigger.GetComponent<Collider>().enabled);
		Engine.Run(59, 1f);
		Assert.True(car != null);
		// The car still exists after the first 59 runs and is gone after 2 more.
		Engine.Run(2, 1f);
		Assert.True(car == null);
	}

	[Fact]
	public void TheRunnerSetsThePickupTruckDrivingItsDriverGetsOutAndItsCrashLetsOutAPassenger()
	{
		Game game = Run();
		GameObject piece = Reach("PickupTruck", 12f);
		Controller_Truck truck = Part<Controller_Truck>(piece, "Truck");
		Controller_NPC driver = Part<Controller_NPC>(piece, "Truck/Driver");
		Assert.True(driver.Driving);
		// While driving, the driver is inactive; the exit event makes it active and unparents it.
		Assert.False(driver.m_active);

		Touch(piece.transform.Find("DriveTrigger"), game.Player);
		Assert.True(truck.m_animator.GetBool("Drive"));
		truck.SendMessage("OnAnimEvent_DriverExit");
		Assert.False(driver.Driving);
		Assert.True(driver.m_active);
		Assert.Null(driver.transform.parent);
		truck.SendMessage("OnAnimEvent_Crash");
		Engine.Run(2);

		Vector3 passenger = piece.transform.Find("Passenger").position;
		// The crash puts a second civilian exactly at the Passenger marker.
		Assert.Contains(Object.FindObjectsOfType<Controller_NPC>(), n => n != driver && n.transform.position == passenger);
		Assert.False(truck.m_damageTrigger.GetComponent<Collider>().enabled);
		Engine.Run(61, 1f);
		Assert.True(truck == null);
		// The truck is destroyed, but the driver survives because it was unparented first.
		Assert.True(driver != null);
	}

	[Fact]
	public void TheChapterFourTruckKeepsToItsHeightOnItsRootMotionAndItsRoadTriggersSetItsSpeedOnceAndOnlyForIt()
	{
		Game game = Run();
		GameObject piece = Reach("TruckChapter4");
		Controller_TruckChapter4 truck = Part<Controller_TruckChapter4>(piece, "Truck");
		Vector3 start = truck.transform.position;

		// A NaN root motion is ignored and the truck stays where it is.
		Engine.SetRootMotion(truck.m_animator, new Vector3(float.NaN, 0f, 0f), Quaternion.identity);
		truck.SendMessage("OnAnimatorMove");
		Assert.Equal(start, truck.transform.position);
		Engine.SetRootMotion(truck.m_animator, new Vector3(0.5f, 0.4f, 0f), Quaternion.Euler(0f, 10f, 0f));
		truck.SendMessage("OnAnimatorMove");
		// The x motion and the 10 degree turn are applied, but the height ends 3 above the start,
		// not 0.4.
		Assert.Equal(start + new Vector3(0.5f, 3f, 0f), truck.transform.position);
		Assert.Equal(10f, truck.transform.eulerAngles.y, 3);

		Transform fast = piece.transform.Find("Fast");
		Touch(fast, game.Player);
		// The runner touching the road trigger does nothing; only the truck sets its speed.
		Assert.False(truck.m_animator.GetBool("Fast"));
		Touch(fast, truck);
		Touch(piece.transform.Find("Bump"), truck);
		Assert.True(truck.m_animator.GetBool("Fast"));
		Assert.False(truck.m_animator.GetBool("Medium"));
		Assert.False(truck.m_animator.GetBool("Slow"));
		Assert.True(truck.m_animator.GetBool("Railroad Bump"));
		truck.m_animator.SetBool("Fast", false);
		Touch(fast, truck);
		// With Fast cleared by hand, a second pass through the same trigger doesn't set it again.
		Assert.False(truck.m_animator.GetBool("Fast"));
	}

	[Fact]
	public void AnIdleCowPlaysOneIdleAndACowTurnsAroundAtMostOnceInThreeSeconds()
	{
		Game game = Run();
		GameObject herd = Reach("Herd");
		Controller_Cow cow = Part<Controller_Cow>(herd, "Cow1");
		Engine.Run(200);
		// After 200 frames exactly one of the three idle flags is set.
		Assert.Equal(1, new[] { "Walk", "Idle", "Eat" }.Count(cow.m_animator.GetBool));
		Assert.False(cow.m_damageTrigger.activeSelf);

		Transform turn = herd.transform.Find("TurnTrigger");
		Touch(turn, game.Player);
		Assert.False(cow.m_animator.GetBool("Turn Around"));
		bool[] turned = new[] { 0, 60, 31 }.Select(frames =>
		{
			Engine.Run(frames);
			// The trigger is reset before each touch, so the flag read back shows only that touch.
			cow.m_animator.ResetTrigger("Turn Around");
			Touch(turn, cow);
			return cow.m_animator.GetBool("Turn Around");
		}).ToArray();
		// The first turn is taken; a second 60 frames later is refused; one 91 frames after the
		// first is taken.
		Assert.Equal(new[] { true, false, true }, turned);
	}

	[Fact]
	public void ACarNotShotDrivesThroughTheCrashTriggerAndIsGoneTenSecondsAfterItsDrive()
	{
		Run();
		GameObject piece = Reach("CarCrash");
		Controller_Car car = Part<Controller_Car>(piece, "Car");
		Touch(piece.transform.Find("CrashTrigger"), car);
		// The car was never shot, so the crash trigger leaves it driving.
		Assert.False(car.m_animator.GetBool("Crash 2"));

		car.SendMessage("OnAnimComplete_Drive");
		Engine.Run(9, 1f);
		Assert.True(car != null);
		Engine.Run(2, 1f);
		Assert.True(car == null);
	}

	[Fact]
	public void OnlyTheRunnerStartsTheTrainOneGoesPerStartAndTheCrossingsFenceHoldsAZombieThatWouldWake()
	{
		Game game = Run();
		GameObject crossing = Reach("TrainCrossing");
		Transform start = crossing.transform.Find("StartTrigger");
		Vector3 near = game.Player.transform.position + new Vector3(8f, 0f, 0f);
		Controller_Enemy free = Zombie(near), held = Zombie(near + Vector3.forward);
		free.WakeDelayOverride = held.WakeDelayOverride = 0.1f;
		Engine.Run(2);
		Touch(start, free);
		Engine.Run(2);
		// A zombie passing the start trigger spawns no train.
		Assert.Null(Object.FindObjectOfType<Controller_Train>());
		Touch(start, game.Player);
		Touch(start, game.Player);
		Engine.Run(2);
		// Two runner touches give only one train.
		Assert.Single(Object.FindObjectsOfType<Controller_Train>());

		Touch(crossing.transform.Find("Fence"), held);
		RunTests.Advance(24);
		Assert.IsType<EnemyState_Alert>(free.State);
		// Both zombies wake after 0.1, but only the one touched by the fence stays idle.
		Assert.IsType<EnemyState_Idle>(held.State);
	}
}
