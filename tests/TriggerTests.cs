using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class TriggerTests : TestWorld
{
	// A run with the track's encounters off, so only what a trigger brings is about.
	static Game Run()
	{
		GameHost.Start();
		Engine.Run(30);
		Game.Instance().SpawnManager.DisableSpawns = true;
		return RunTests.BeginRun();
	}

	// The level's scripted triggers, one of each kind, placed on the track as a chunk holds them.
	static Transform Place(float x = 5f)
	{
		return Object.Instantiate(Resources.Load<GameObject>("Environment/Triggers/LevelScripts"), new Vector3(x, 0f, 0f), Quaternion.identity).transform;
	}

	// The engine's part: a collider enters or leaves a trigger.
	static void Enter(Component trigger, Component other, string message = "OnTriggerEnter")
	{
		trigger.SendMessage(message, other.GetComponent<Collider>());
	}

	static Controller_Enemy Zombie(float x)
	{
		Controller_Enemy zombie = (Controller_Enemy)Resources.Load<ActorDesc>("Desc/Actors/Zombie").Instantiate();
		zombie.transform.position = new Vector3(x, 0f, 0f);
		return zombie;
	}

	static bool HudOpen()
	{
		return Object.FindObjectOfType<UIDistance>() != null;
	}

	// The engine's and the game's statics that the triggers set go back as a new process has them.
	readonly Color m_fogColor = RenderSettings.fogColor;
	readonly float m_fogEnd = RenderSettings.fogEndDistance;

	public override void Dispose()
	{
		RenderSettings.fog = false;
		RenderSettings.fogColor = m_fogColor;
		RenderSettings.fogEndDistance = m_fogEnd;
		AwarenessManager.AwarenessEnabled = false;
		base.Dispose();
	}

	[Fact]
	public void AStandOffOnTheTrackHoldsTheRunnerWithoutInputOrHudThenLetsHimRunOn()
	{
		Game game = Run();
		Controller_Runner runner = game.Player;
		Transform piece = Place();
		RunTests.Advance(24);

		foreach (string kind in new[] { "StopPlayer", "LockInput", "HideGameHud", "SaveScriptData" })
		{
			Enter(piece.Find(kind), runner);
		}
		Engine.Run(2);
		Assert.True(runner.MovementLocked);
		Assert.Equal((int)EPlayerMovement.Idle, runner.Movement);
		Assert.True(game.InputManager.Locked);
		Assert.False(HudOpen());

		RunTests.Advance(70);
		Assert.False(runner.MovementLocked);
		Assert.Equal(2, runner.Movement);
		Assert.False(game.InputManager.Locked);
		Assert.True(HudOpen());
		float value;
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
		Transform piece = Place(), trigger = piece.Find(kind);
		Component other = runner;
		List<GameEventType> events = new List<GameEventType>();
		GameEventManager.Instance.BroadcastGameEvent += e => events.Add(e.EventType);
		float value;
		Func<bool> done;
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
				game.SpawnManager.DisableSpawns = false;
				done = () => Object.FindObjectsOfType<Controller_Enemy>().Length == 3;
				break;
			case "MovePlayer": done = () => runner.transform.position == new Vector3(35f, 0f, 0f); break;
			case "PlayLegacyAnimation": done = () => trigger.Find("Door").gameObject.activeSelf && !trigger.Find("Idle").gameObject.activeSelf; break;
			case "PlayMecanimAnimation": done = () => trigger.Find("Gate").GetComponent<Animator>().GetBool("Open"); break;
			case "SetAnimationSpeed": done = () => runner.GetComponent<Animator>().speed == 0.5f; break;
			case "KillPlayer": done = () => runner.IsDead; break;
			case "KillEnemy":
				Controller_Enemy zombie = Zombie(8f);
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
		Engine.Run(2);
		Assert.False(done());

		Enter(trigger, other);
		Engine.Run(2);
		Assert.Equal(atOnce, done());

		Engine.Run(90);
		Assert.Equal(later, done());
	}

	[Fact]
	public void ATriggerActsOnceForTheRunnerWhileItsTagMaskPicksTheCollidersItsOtherRulesCount()
	{
		Game game = Run();
		Transform piece = Place(), gameEvent = piece.Find("GameEvent"), effects = piece.Find("Effects");
		Controller_Enemy zombie = Zombie(8f);
		int sent = 0;
		GameEventManager.Instance.BroadcastGameEvent += e => sent += e.EventType == GameEventType.PlayerShotWindow ? 1 : 0;
		Engine.Run(2);

		Enter(gameEvent, zombie);
		Enter(effects, zombie);
		Engine.Run(1);
		Assert.Equal(0, sent);
		Assert.Null(GameObject.Find("Sparks(Clone)"));

		Enter(gameEvent, game.Player);
		Enter(gameEvent, game.Player, "OnTriggerExit");
		Enter(gameEvent, game.Player);
		Enter(effects, game.Player);
		Engine.Run(1);
		Assert.Equal(1, sent);
		Assert.NotNull(GameObject.Find("Sparks(Clone)"));
	}

	class Receiver : MonoBehaviour
	{
		public List<string> Got = new List<string>();
		void Enter() { Got.Add("Enter"); }
		void Exit() { Got.Add("Exit"); }
		void FirstIn() { Got.Add("FirstIn"); }
		void LastOut() { Got.Add("LastOut"); }
		void Entered() { Got.Add("Entered"); }
	}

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
		Controller_Enemy first = Zombie(8f), second = Zombie(9f);
		Receiver target = new GameObject("Target").AddComponent<Receiver>();
		EventTrigger enemies = EventTrigger(target, 1 << LayerMask.NameToLayer("Enemy"), "");
		Engine.Run(2);

		Enter(enemies, runner);
		Enter(enemies, first);
		Enter(enemies, second);
		Enter(enemies, runner, "OnTriggerExit");
		Enter(enemies, first, "OnTriggerExit");
		Enter(enemies, second, "OnTriggerExit");
		Assert.Equal(new[] { "Enter", "FirstIn", "Enter", "Exit", "Exit", "LastOut" }, target.Got);

		target.Got.Clear();
		EventTrigger player = EventTrigger(target, -1, "Player", true);
		Enter(player, first);
		Enter(player, runner);
		Engine.Run(1);
		Assert.Equal(new[] { "Enter", "FirstIn" }, target.Got);
		Assert.True(player == null);

		target.Got.Clear();
		UnityEventTrigger unityEvent = new GameObject("UnityEventTrigger").AddComponent<UnityEventTrigger>();
		unityEvent.PlayerEntered = new UnityEngine.Events.UnityEvent();
		unityEvent.PlayerEntered.AddListener(() => target.SendMessage("Entered"));
		unityEvent.SendMessage("OnTriggerEnter", first.GetComponent<Collider>());
		Enter(unityEvent, runner);
		Assert.Equal(new[] { "Entered" }, target.Got);
	}

	[Fact]
	public void ASoundTriggerLoopsItsClipForItsTimeOnlyWithSoundOnAndAFadeInThenOutOnItsSourceEndsSilent()
	{
		Game game = Run();
		Controller_Runner runner = game.Player;
		Transform piece = Place();
		AudioSource source = piece.Find("Sound").GetComponent<AudioSource>();
		Controller_Enemy zombie = Zombie(8f);
		Engine.Run(2);

		Enter(piece.Find("Sound"), zombie);
		Engine.Run(40);
		Assert.False(source.isPlaying);
		Enter(piece.Find("Sound"), runner);
		Engine.Run(20);
		Assert.False(source.isPlaying);
		Engine.Run(20);
		Assert.True(source.isPlaying);
		Engine.Run(60);
		Assert.False(source.isPlaying);

		AudioManager.SetPrefSoundEnabled(false);
		Transform quiet = Place();
		Enter(quiet.Find("Sound"), runner);
		Engine.Run(40);
		Assert.False(quiet.Find("Sound").GetComponent<AudioSource>().isPlaying);

		foreach (string fade in new[] { "FadeIn", "FadeOut" })
		{
			Enter(piece.Find(fade), runner);
			Engine.Run(40);
			Assert.Equal(fade == "FadeIn" ? 0.5f : 0f, source.volume);
		}
	}
}
