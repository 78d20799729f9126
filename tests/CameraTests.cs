/*
 * Tests of the side-scrolling camera, driven by a set of named camera triggers placed ahead of the
 * runner. Each test starts or boots a run, has the runner enter triggers, steps frames, and then
 * checks the camera's offset, zoom, lock, shake, rotation or image effects. Near and Between
 * compare vectors by distance, and AtRest lets 30 frames pass before it checks the resting
 * position. Camera and Runner are read from Game.Instance() on every access, so they always refer
 * to the current game, including after a return to the main menu.
 */
using UnityEngine;
using Xunit;

public class CameraTests : TestWorld
{
	/// <summary>
	/// One step of a 30-frames-per-second clock, for tests that step single frames and watch values
	/// between them.
	/// </summary>
	const float Frame = 1f / 30f;

	/// <summary>
	/// This is not cached, so once the game reloads it yields the new camera; the Until in the
	/// image-effects test relies on this when it compares it with the old one.
	/// </summary>
	static SideScrollingCamera Camera { get { return Game.Instance().MainCamera; } }

	static Transform Runner { get { return Game.Instance().Player.transform; } }

	// The camera triggers of a level's script, placed as its scene holds them.
	static Transform Triggers()
	{
		return WorldTests.PlaceAhead("Triggers/CameraScripts").transform;
	}

	// The engine's part: the runner's collider enters the trigger.
	static void Enter(Transform triggers, string name)
	{
		WorldTests.Touch(triggers.Find(name), Runner);
	}

	/// <summary>
	/// Passes only when the distance is strictly below the tolerance, which is 1 cm by default.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
	{
		Assert.True(Vector3.Distance(expected, actual) < tolerance, expected + " != " + actual);
	}

	/// <summary>
	/// Only checks that actual lies more than 0.05 from both ends, not that it sits on the line
	/// between them, so it proves a change has started and not finished.
	/// </summary>
	static void Between(Vector3 from, Vector3 to, Vector3 actual)
	{
		Assert.True(Vector3.Distance(from, actual) > 0.05f && Vector3.Distance(to, actual) > 0.05f, actual + " is not between " + from + " and " + to);
	}

	// Where the camera comes to rest behind a runner who stands still.
	static void AtRest(Vector3 offset)
	{
		// The expected position is runner + follow offset + extra. For example, after the Turn
		// trigger the extra is (1, 0.5, -2) + (0.2, 0.22, 2.6) = (1.2, 0.72, 0.6).
		Engine.Run(30);
		Near(Runner.position + Camera.m_followOffset + offset, Camera.transform.position);
	}

	[Fact]
	public void TheCameraFollowsTheRunnerAndItsTriggersOffsetAndZoomItAndTakeItBack()
	{
		WorldTests.Run();
		SideScrollingCamera camera = Camera;
		Transform triggers = Triggers();
		// With no trigger entered yet, the camera must rest at the plain follow offset.
		AtRest(Vector3.zero);

		Enter(triggers, "ObstacleStart");
		Enter(triggers, "Turn");
		// After 15 advances the offset is part way to its target, and after 35 it has arrived with
		// the zoom set as well, so the change is eased over more than 15 frames.
		RunTests.Advance(15);
		Between(Vector3.zero, new Vector3(1f, 0.5f, -2f), camera.Offset);
		RunTests.Advance(20);
		Near(new Vector3(1f, 0.5f, -2f), camera.Offset);
		Near(new Vector3(0.2f, 0.22f, 2.6f), camera.ZoomOffset);
		Assert.True(camera.IsOffset && camera.Zoomed);
		AtRest(camera.Offset + camera.ZoomOffset);

		// Within 35 advances, ObstacleEnd brings both offset and zoom back to zero and clears both
		// flags.
		Enter(triggers, "ObstacleEnd");
		RunTests.Advance(35);
		Near(Vector3.zero, camera.Offset);
		Near(Vector3.zero, camera.ZoomOffset);
		Assert.False(camera.IsOffset || camera.Zoomed);
		AtRest(Vector3.zero);
	}

	[Fact]
	public void AControlTriggerRunsEachActionAfterItsDelayOverItsDurationAndResetsTheCameraOnTime()
	{
		RunTests.StartRun();
		SideScrollingCamera camera = Camera;
		Vector3 zoom = new Vector3(0f, 0.5f, -2f);
		Enter(Triggers(), "Control");
		float shake = 0f;
		// Keeps the peak over 12 frames, because the shake at any single frame may be near zero.
		// The later exact-zero check shows the shake has ended within 0.4 s.
		for (int i = 0; i < 12; i++)
		{
			Engine.Step(Frame);
			shake = Mathf.Max(shake, Mathf.Abs(camera.ShakeOffsetX), Mathf.Abs(camera.ShakeOffsetZ));
		}
		Assert.True(shake > 0.02f);
		Assert.Equal(Vector3.zero, new Vector3(camera.ShakeOffsetX, camera.ShakeOffsetY, camera.ShakeOffsetZ));
		Near(Vector3.zero, camera.ZoomOffset);

		// The zoom has not moved in the first 12 frames. It is under way by frame 30 and complete
		// by frame 50, then holds through frame 86 and is back to zero by frame 131.
		Engine.Run(18);
		Between(Vector3.zero, zoom, camera.ZoomOffset);
		Engine.Run(20);
		Near(zoom, camera.ZoomOffset);

		Engine.Run(36);
		Near(zoom, camera.ZoomOffset);
		Engine.Run(45);
		Near(Vector3.zero, camera.ZoomOffset);
		Assert.False(camera.Zoomed);
	}

	[Fact]
	public void ALockedCameraStaysPutAndOnUnlockEasesBackAlsoAfterAChainOfSplines()
	{
		RunTests.StartRun();
		SideScrollingCamera camera = Camera;
		Transform triggers = Triggers();
		Enter(triggers, "Lock");
		// The position is taken at the moment of locking. After 30 advances of the runner it must
		// be exactly equal, not merely near.
		Vector3 held = camera.transform.position;
		RunTests.Advance(30);
		Assert.True(camera.Locked);
		Assert.Equal(held, camera.transform.position);

		Enter(triggers, "Unlock");
		Assert.False(camera.Locked);
		// On unlock, Offset is set to held − runner − follow offset, so the followed position
		// equals where the camera was held. The next frame therefore stays within 5 cm of it
		// instead of jumping.
		Near(held - Runner.position - camera.m_followOffset, camera.Offset);
		Engine.Step(Frame);
		Near(held, camera.transform.position, 0.05f);
		Engine.Run(35);
		Near(Vector3.zero, camera.Offset);
		AtRest(Vector3.zero);

		Enter(triggers, "Spline");
		Assert.True(camera.Locked);
		Engine.Run(3);
		// Three frames after the Spline trigger locks the camera, Path2's animator is driving the
		// camera's transform and the camera no longer reports itself locked.
		Assert.Same(camera.transform, triggers.Find("Spline/Path2").GetComponent<CameraPathAnimator>().animationObject);
		Assert.False(camera.Locked);
	}

	[Fact]
	public void AnOffsetTriggerSetsTheFollowOffsetAndLookThenResetsAndATrainTriggerResetsThenOffsetsAfterItsWait()
	{
		RunTests.StartRun();
		SideScrollingCamera camera = Camera;
		Transform triggers = Triggers();
		Enter(triggers, "SetOffset");
		Engine.Run(33);
		Between(Vector3.zero, new Vector3(0f, 1.5f, -2f), camera.Offset);
		Engine.Run(33);
		Near(new Vector3(0f, 1.5f, -2f), camera.Offset);
		// Besides raising the camera, the trigger pitches it to look along (0, -0.5, 1), which is
		// down and forward, to within 0.1°.
		Assert.True(Quaternion.Angle(Quaternion.LookRotation(new Vector3(0f, -0.5f, 1f)), camera.transform.localRotation) < 0.1f);
		Engine.Run(65);
		Near(Vector3.zero, camera.Offset);
		// Precision 1 compares the angle rounded to one decimal place, so the rotation must be
		// back within about 0.05° of identity.
		Assert.Equal(0f, Quaternion.Angle(Quaternion.identity, camera.transform.localRotation), 1);

		Enter(triggers, "ObstacleStart");
		Engine.Run(35);
		// ObstacleStart has settled for 35 frames. Train then clears the offset to zero within 45
		// frames, and only after 50 more does its own (4, 0, -6) offset arrive.
		Enter(triggers, "Train");
		Engine.Run(45);
		Near(Vector3.zero, camera.Offset);
		Engine.Run(50);
		Near(new Vector3(4f, 0f, -6f), camera.Offset);
	}

	[Fact]
	public void TheStruggleZoomHoldsTheCameraRequestsMadeDuringTheStruggleAndPlaysThemAfterIt()
	{
		Game game = RunTests.StartRun();
		SideScrollingCamera camera = Camera;
		Controller_Runner runner = game.Player;
		Transform triggers = Triggers();
		Enter(triggers, "ObstacleStart");
		Controller_Enemy zombie = WorldTests.Zombie(runner.Position + new Vector3(5f, 0f, 0f));
		// 300 frames let the zombie, placed 5 m ahead, wake and chase. Moving it to 0.8 m stands
		// for its reaching the runner.
		Engine.Run(300);
		zombie.transform.position = runner.Position + new Vector3(0.8f, 0f, 0f);
		Engine.Run(3);
		Assert.IsType<PlayerState_Struggle>(runner.State);
		Engine.Run(35);
		// The struggle zoom replaces the obstacle's zoom, and the offset is held at zero even
		// though ObstacleStart was entered.
		Near(camera.m_struggleZoom, camera.ZoomOffset);
		Near(Vector3.zero, camera.Offset);

		Enter(triggers, "Turn");
		Engine.Run(35);
		Near(camera.m_struggleZoom, camera.ZoomOffset);

		// The Turn request made during the struggle has no effect until the struggle ends. Its
		// offset and zoom values arrive within 35 frames after the win.
		CombatTests.WinStruggle(zombie);
		Assert.IsType<PlayerState_Move>(runner.State);
		Engine.Run(35);
		Near(new Vector3(1f, 0.5f, -2f), camera.Offset);
		Near(new Vector3(0.2f, 0.22f, 2.6f), camera.ZoomOffset);
	}

	[Fact]
	public void TheImageEffectsAreOffFromTheStartAndAGraphicsChangeSwitchesThemOffAgain()
	{
		Boot();
		SideScrollingCamera first = Camera;
		Assert.False(first.NoiseAndScratchesEffect.enabled || first.VignetteEffect.enabled);
		Game.Instance().ReturnToMainMenu();
		// Waits up to 600 frames for loading to finish and a new camera to exist, since the old
		// one is compared by reference.
		Until(() => !UILoadingScreen.Loading && Game.Instance() != null && Camera != first, 600);
		SideScrollingCamera camera = Camera;
		Assert.False(camera.NoiseAndScratchesEffect.enabled || camera.VignetteEffect.enabled);

		camera.NoiseAndScratchesEffect.enabled = true;
		camera.VignetteEffect.enabled = true;
		// No frame is stepped after the graphics level changes, so the effects must be switched
		// off as part of the option change itself.
		GameData.Instance.Options.GraphicsLevel = 0;
		Assert.False(camera.NoiseAndScratchesEffect.enabled || camera.VignetteEffect.enabled);
	}
}
