/*
 * Drives a scripted level's triggers by hand. Scripts places the triggers prefab 10 m ahead of the
 * runner, and Touch sends the engine's trigger messages with a chosen collider. Frames then pass
 * before effects are read back from the runner, input manager, HUD, render settings, save data and
 * game events. Each test starts from Run, so the track's own encounters are off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static WorldTests;
using Object = UnityEngine.Object;

public class TriggerTests : TestWorld
{
	// A scripted level's triggers, one of each kind, placed as its scene holds them.
	static Transform Scripts()
	{
		// Each call instantiates a new copy, so a later call gives triggers that have not yet been
		// entered.
		return PlaceAhead("Triggers/LevelScripts").transform;
	}

	static bool HudOpen()
	{
		// The HUD counts as open while any UIDistance exists in the scene.
		return Object.FindObjectOfType<UIDistance>() != null;
	}

	[Fact]
	public void AStandOffOnTheTrackHoldsTheRunnerWithoutInputOrHudThenLetsHimRunOn()
	{
		Game game = Run();
		Controller_Runner runner = game.Player;
		Transform piece = Scripts();

		// All four are entered before any frame passes, so their effects start together.
		foreach (string kind in new[] { "StopPlayer", "LockInput", "HideGameHud", "SaveScriptData" })
		{
			Touch(piece.Find(kind), runner);
		}
		Engine.Run(2);
		Assert.True(runner.MovementLocked);
		Assert.Equal((int)EPlayerMovement.Idle, runner.Movement);
		Assert.True(game.InputManager.Locked);
		Assert.False(HudOpen());

		// By the time RunTests.Advance(70) returns, every hold has been released and movement is
		// back to 2.
		RunTests.Advance(70);
		Assert.False(runner.MovementLocked);
		Assert.Equal(2, runner.Movement);
		Assert.False(game.InputManager.Locked);
		Assert.True(HudOpen());
		float value;
		// The SaveScriptData trigger's lasting effect: the IntroSeen key stored with value 1.
		Assert.True(GameData.Instance.GetScriptSaveValue("IntroSeen", out value));
		Assert.Equal(1f, value);
	}

	// Each kind's effect, checked before the runner enters, just after, and three seconds on (a hold ends, a delayed
	// effect comes).
	[Theory]
	[InlineData("LockInput", true, false)]
	[InlineData("StopPlayer", true, false)]
	[InlineData("HideGameHud", true, false)]
	[InlineData("IntroChapter1Part1", true, false)]
	[InlineData("IntroChapter2", true, false)]
	[InlineData("TimeControl", true, false)]
	[InlineData("PlayAnimation", true, false)]
	[InlineData("Obstacle", true, false)]
	[InlineData("EnableObject", false, true)]
	[InlineData("TimedRelease", false, true)]
	[InlineData("MovePlayer", true, true)]
	[InlineData("PlayLegacyAnimation", true, true)]
	[InlineData("PlayMecanimAnimation", true, true)]
	[InlineData("SetAnimationSpeed", true, true)]
	[InlineData("KillPlayer", true, true)]
	[InlineData("KillEnemy", true, true)]
	[InlineData("SetFog", true, true)]
	[InlineData("FogSettings", true, true)]
	[InlineData("DestroyObject", true, true)]
	[InlineData("Awareness", true, true)]
	[InlineData("SaveScriptData", true, true)]
	[InlineData("ShowScreen", true, true)]
	[InlineData("Effects", true, true)]
	[InlineData("GameEvent", true, true)]
	[InlineData("ActivateDestructable", true, true)]
	public void EachTriggerKindDoesItsEffectWhenTheRunnerEntersIt(string kind, bool atOnce, bool later)
	{
		Game game = Run();
		Controller_Runner runner = game.Player;
		Transform piece = Scripts(), trigger = piece.Find(kind);
		Component other = runner;
		List<GameEventType> events = Events();
		float value;
		Func<bool> done;
		// Picks the check that shows each kind's effect; ActivateDestructable is the one listed
		// kind without a case of its own, so it takes the default.
		switch (kind)
		{
			case "LockInput": done = () => game.InputManager.Locked; break;
			case "StopPlayer": done = () => runner.MovementLocked && runner.Movement == 0 && runner.AimState == AimingType.BackwardAim; break;
			case "HideGameHud": done = () => !HudOpen(); break;
			case "IntroChapter1Part1": done = () => runner.MoveOverride && runner.Movement == 0 && runner.AimState == AimingType.BackwardAim; break;
			case "IntroChapter2": done = () => runner.MoveOverride && runner.Movement == (int)EPlayerMovement.Walk; break;
			case "TimeControl": done = () => Time.timeScale < 1f; break;
			case "PlayAnimation":
			case "Obstacle": done = () => runner.CommandManager.CurrentSequence?.Current is CustomAnimCommand; break;
			case "EnableObject": done = () => trigger.Find("Light").gameObject.activeSelf; break;
			case "TimedRelease":
				// Run turns the track's spawns off; TimedRelease needs them on for its release to
				// bring three enemies.
				game.SpawnManager.DisableSpawns = false;
				done = () => Object.FindObjectsOfType<Controller_Enemy>().Length == 3;
				break;
			// PlaceAhead put the piece 10 m ahead of the runner, so he must end 40 m past where he
			// stood when it was placed.
			case "MovePlayer": done = () => runner.transform.position == piece.position + new Vector3(30f, 0f, 0f); break;
			case "PlayLegacyAnimation": done = () => trigger.Find("Door").gameObject.activeSelf && !trigger.Find("Idle").gameObject.activeSelf; break;
			case "PlayMecanimAnimation": done = () => trigger.Find("Gate").GetComponent<Animator>().GetBool("Open"); break;
			case "SetAnimationSpeed": done = () => runner.GetComponent<Animator>().speed == 0.5f; break;
			case "KillPlayer": done = () => runner.IsDead; break;
			case "KillEnemy":
				// Placed 3 m past the piece; this zombie, not the runner, is what enters the
				// trigger.
				Controller_Enemy zombie = Zombie(piece.position + new Vector3(3f, 0f, 0f));
				other = zombie;
				done = () => zombie.IsDead;
				break;
			case "SetFog": done = () => RenderSettings.fog && RenderSettings.fogColor == new Color32(90, 90, 90, 255); break;
			case "FogSettings": done = () => RenderSettings.fogEndDistance == 60f; break;
			case "DestroyObject": done = () => trigger.Find("Wreck") == null; break;
			case "Awareness": done = () => !AwarenessManager.AwarenessEnabled; break;
			case "SaveScriptData": done = () => GameData.Instance.GetScriptSaveValue("IntroSeen", out value) && value == 1f; break;
			case "ShowScreen": done = () => GameObject.Find("UITutorial(Clone)") != null; break;
			case "Effects": done = () => GameObject.Find("Sparks(Clone)") != null; break;
			case "GameEvent": done = () => events.Contains(GameEventType.PlayerShotWindow); break;
			default: done = () => trigger.Find("Crate/Broken").gameObject.activeSelf; break;
		}
		// Two frames with no contact: a check that already held here would prove nothing about the
		// trigger.
		Engine.Run(2);
		Assert.False(done());

		Touch(trigger, other);
		Engine.Run(2);
		Assert.Equal(atOnce, done());

		Engine.Run(90);
		Assert.Equal(later, done());
	}

	[Fact]
	public void ATriggerActsOnceForTheRunnerWhileItsTagMaskPicksTheCollidersItsOtherRulesCount()
	{
		Game game = Run();
		Transform piece = Scripts(), gameEvent = piece.Find("GameEvent"), effects = piece.Find("Effects");
		Controller_Enemy zombie = Zombie(piece.position + new Vector3(3f, 0f, 0f));
		List<GameEventType> events = Events();
		Engine.Run(2);

		// Neither trigger may act for the zombie's collider.
		Touch(gameEvent, zombie);
		Touch(effects, zombie);
		Engine.Run(1);
		Assert.Equal(0, events.Count(e => e == GameEventType.PlayerShotWindow));
		Assert.Null(GameObject.Find("Sparks(Clone)"));

		// Enter, leave and enter again: one PlayerShotWindow is expected, so the trigger acts once
		// however often the runner comes back.
		Touch(gameEvent, game.Player);
		Touch(gameEvent, game.Player, "OnTriggerExit");
		Touch(gameEvent, game.Player);
		Touch(effects, game.Player);
		Engine.Run(1);
		Assert.Equal(1, events.Count(e => e == GameEventType.PlayerShotWindow));
		Assert.NotNull(GameObject.Find("Sparks(Clone)"));
	}

	/// <summary>
	/// Logs, in order, the names of the messages that reach it; SendMessage finds these private
	/// methods by name.
	/// </summary>
	class Receiver : MonoBehaviour
	{
		public List<string> Got = new List<string>();
		void Enter() { Got.Add("Enter"); }
		void Exit() { Got.Add("Exit"); }
		void FirstIn() { Got.Add("FirstIn"); }
		void LastOut() { Got.Add("LastOut"); }
		void Entered() { Got.Add("Entered"); }
	}

	/// <summary>
	/// Builds a trigger whose four message names are those Receiver logs; layerMask is a bit set of
	/// layers, so -1 accepts every layer.
	/// </summary>
	static EventTrigger EventTrigger(Receiver target, int layerMask, string tagMask, bool oneShot = false)
	{
		EventTrigger trigger = new GameObject("EventTrigger").AddComponent<EventTrigger>();
		trigger.target = target.gameObject;
		trigger.layerMask = layerMask;
		trigger.tagMask = tagMask;
		trigger.oneShot = oneShot;
		trigger.enter = "Enter";
		trigger.exit = "Exit";
		trigger.firstIn = "FirstIn";
		trigger.lastOut = "LastOut";
		return trigger;
	}

	[Fact]
	public void TheEventTriggersMessageTheirTargetForTheCollidersTheirLayerAndTagMasksAccept()
	{
		Game game = Run();
		Controller_Runner runner = game.Player;
		Controller_Enemy first = Zombie(new Vector3(8f, 0f, 0f)), second = Zombie(new Vector3(9f, 0f, 0f));
		Receiver target = new GameObject("Target").AddComponent<Receiver>();
		// Only the Enemy layer's bit is set, and the tag mask is empty.
		EventTrigger enemies = EventTrigger(target, 1 << LayerMask.NameToLayer("Enemy"), "");
		Engine.Run(2);

		// Expected trace: the runner's enter and exit send nothing. The first zombie in sends
		// Enter then FirstIn, the second only Enter. The first out sends Exit, and the second, as
		// the last to leave, Exit then LastOut.
		Touch(enemies, runner);
		Touch(enemies, first);
		Touch(enemies, second);
		Touch(enemies, runner, "OnTriggerExit");
		Touch(enemies, first, "OnTriggerExit");
		Touch(enemies, second, "OnTriggerExit");
		Assert.Equal(new[] { "Enter", "FirstIn", "Enter", "Exit", "Exit", "LastOut" }, target.Got);

		target.Got.Clear();
		EventTrigger player = EventTrigger(target, -1, "Player", true);
		Touch(player, first);
		// The zombie is turned away by tag; the runner's entry sends Enter and FirstIn, after
		// which the one-shot trigger destroys itself.
		Touch(player, runner);
		Engine.Run(1);
		Assert.Equal(new[] { "Enter", "FirstIn" }, target.Got);
		// Unity's == null holds for a destroyed object; the frame run above lets the deferred
		// destroy take place.
		Assert.True(player == null);

		target.Got.Clear();
		// PlayerEntered is raised only for the runner, so the zombie's entry below adds nothing.
		UnityEventTrigger unityEvent = new GameObject("UnityEventTrigger").AddComponent<UnityEventTrigger>();
		unityEvent.PlayerEntered = new UnityEngine.Events.UnityEvent();
		unityEvent.PlayerEntered.AddListener(() => target.SendMessage("Entered"));
		Touch(unityEvent, first);
		Touch(unityEvent, runner);
		Assert.Equal(new[] { "Entered" }, target.Got);
	}

	[Fact]
	public void ASoundTriggerLoopsItsClipForItsTimeOnlyWithSoundOnAndAFadeInThenOutOnItsSourceEndsSilent()
	{
		Game game = Run();
		Controller_Runner runner = game.Player;
		Transform piece = Scripts();
		AudioSource source = piece.Find("Sound").GetComponent<AudioSource>();
		Controller_Enemy zombie = Zombie(piece.position + new Vector3(3f, 0f, 0f));
		Engine.Run(2);

		// A zombie entering the sound trigger leaves the source silent for 40 frames.
		Touch(piece.Find("Sound"), zombie);
		Engine.Run(40);
		Assert.False(source.isPlaying);
		// After the runner enters, the clip is silent at 20 frames, playing by 40 and stopped by
		// 100, so it starts after a delay and plays for a set time.
		Touch(piece.Find("Sound"), runner);
		Engine.Run(20);
		Assert.False(source.isPlaying);
		Engine.Run(20);
		Assert.True(source.isPlaying);
		Engine.Run(60);
		Assert.False(source.isPlaying);

		foreach (string fade in new[] { "FadeIn", "FadeOut" })
		{
			Touch(piece.Find(fade), runner);
			Engine.Run(40);
			Assert.Equal(fade == "FadeIn" ? 0.5f : 0f, source.volume);
		}

		// Another such sound, with sound off.
		AudioManager.SetPrefSoundEnabled(false);
		// A second copy of the pieces, whose untouched sound trigger must stay silent now that the
		// sound preference is off.
		Transform quiet = Scripts().Find("Sound");
		Touch(quiet, runner);
		Engine.Run(40);
		Assert.False(quiet.GetComponent<AudioSource>().isPlaying);
	}
}
