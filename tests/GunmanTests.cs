using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class GunmanTests : TestWorld
{
	// The frames until the gunman's tree has it shoot (its shoot action runs), then the shot animation's event
	// (PlayMuzzleFlash) and the frames until the action ends. While the runner stands in a cover, the physics
	// engine reports him in its trigger every step.
	static void Volley(Pawn gunman, Component cover = null)
	{
		System.Action stay = cover == null ? null : () => WorldTests.Touch(cover, Game.Instance().Player, "OnTriggerStay");
		Until(() => gunman.State == PawnFSM.StateAction, 120, stay);
		Assert.Equal(PawnFSM.StateAction, gunman.State);
		gunman.SendMessage("PlayMuzzleFlash");
		Until(() => gunman.State != PawnFSM.StateAction, 30, stay);
	}

	[Fact]
	public void Episode1sGunmanShootsTheRunnerWhoIsSafeOnlyWhileInHisCover()
	{
		Boot(60);
		ProgressTests.PlayEpisode1();
		Controller_Runner runner = Game.Instance().Player;
		Pawn gunman = GameObject.Find("Gunman(Clone)").GetComponent<Pawn>();
		Trigger_Cover cover = GameObject.Find("Cover(Clone)").GetComponent<Trigger_Cover>();
		int hitPoints = runner.HitPoints;
		List<DamageInfo> hits = Events<DamageInfo>(GameEventType.DamageEvent);

		// The runner comes within the gunman's sight, short of the cover.
		RunTests.Advance(272);
		Volley(gunman);
		Assert.Equal("GunmanRevolver", gunman.CurrentWeapon.Desc.name);
		Assert.Equal(hitPoints - 1, runner.HitPoints);

		RunTests.Advance(8);
		WorldTests.Touch(cover, runner);
		Volley(gunman, cover);
		Assert.True(runner.IsInCover);
		Assert.Equal(hitPoints - 1, runner.HitPoints);
		Assert.True(cover.transform.Find("Ricochet").gameObject.activeSelf);

		WorldTests.Touch(cover, runner, "OnTriggerExit");
		Volley(gunman);
		Assert.False(runner.IsInCover);
		Assert.Equal(hitPoints - 2, runner.HitPoints);
		Assert.Equal(new[] { DamageTarget.Player, DamageTarget.Player }, hits.Select(h => h.VictimType));
		BehaviorTreeData template = gunman.m_behaviorTreeTemplate.BehaviorTreeData;
		Assert.All(template.Nodes, n => Assert.Equal(BehaviorNode_Base.ETaskStatus.Idle, ((BehaviorNode_Base)n).Status));
	}

	static T Node<T>(params BehaviorNode_Base[] children) where T : BehaviorNode_Base
	{
		T node = ScriptableObject.CreateInstance<T>();
		node.Children.AddRange(children);
		return node;
	}

	static BehaviorNode_Wait Wait(float time)
	{
		BehaviorNode_Wait wait = Node<BehaviorNode_Wait>();
		wait.time = time;
		return wait;
	}

	// A pawn whose controller ticks a tree of these nodes under its root; frames of 0.25 s keep the clock exact.
	static BehaviorTree Tree(BehaviorNode_Base top)
	{
		GameObject go = new GameObject("Pawn");
		AIController controller = go.AddComponent<AIController>();
		controller.m_pawn = go.AddComponent<Pawn>();
		controller.m_behaviorTree.Data = new BehaviorTreeData();
		controller.m_behaviorTree.Data.Nodes.Add(Node<BehaviorNode_Root>(top));
		return controller.m_behaviorTree;
	}

	// The tree's status after each of the frames, as letters (Running, Success, Fail).
	static string Statuses(BehaviorTree tree, int frames)
	{
		string statuses = "";
		for (int i = 0; i < frames; i++)
		{
			Engine.Step(0.25f);
			statuses += tree.LastStatus.ToString()[0];
		}
		return statuses;
	}

	[Fact]
	public void ASequenceRunsItsChildrenInOneTickUntilOneRunsFailsAtTheFirstFailureAndEachRunStartsAtItsFirstChild()
	{
		BehaviorNode_Wait second = Wait(0.25f);
		BehaviorNode_Sequence inner = Node<BehaviorNode_Sequence>(Node<BehaviorNode_Success>(), Wait(0.25f), second);
		BehaviorTree tree = Tree(Node<BehaviorNode_Sequence>(inner, Node<BehaviorNode_Success>()));

		Assert.Equal("RRSR", Statuses(tree, 4));
		Assert.Equal(1, inner.ActiveChildIndex);
		Assert.Equal(BehaviorNode_Base.ETaskStatus.Idle, second.Status);

		// An empty sequence fails at once.
		BehaviorNode_Success after = Node<BehaviorNode_Success>();
		BehaviorNode_Sequence failing = Node<BehaviorNode_Sequence>(Node<BehaviorNode_Success>(), Node<BehaviorNode_Sequence>(), after);
		tree = Tree(failing);
		Assert.Equal("FF", Statuses(tree, 2));
		Assert.Equal(1, failing.ActiveChildIndex);
		Assert.Equal(BehaviorNode_Base.ETaskStatus.Idle, after.Status);
	}

	[Theory]
	[InlineData(false, "SSFFSSFF")]
	[InlineData(true, "FFFFSSFF")]
	public void AThrottleLetsItsChildSucceedAtMostMaxTimesInAWindowAndAnInitialDelayFillsTheWindowFirst(bool initialDelay, string statuses)
	{
		BehaviorNode_ThrottleDecorator throttle = Node<BehaviorNode_ThrottleDecorator>(Node<BehaviorNode_Success>());
		throttle.MaxTimes = 2;
		throttle.PerSeconds = 1f;
		throttle.UseInitialDelay = initialDelay;

		Assert.Equal(statuses, Statuses(Tree(throttle), 8));
	}

	[Theory]
	[InlineData(1f, 0.5f, "RRSRRSRRS")]
	[InlineData(0.5f, 1f, "RFRFRFRFRFRF")]
	public void AWaitSucceedsOnceItsTimeIsPastAndATimeOutFailsWhenItsTimeRunsOutAndItsChildStartsOver(float timeOut, float wait, string statuses)
	{
		BehaviorNode_TimeOutDecorator decorator = Node<BehaviorNode_TimeOutDecorator>(Wait(wait));
		decorator.timeOut = timeOut;

		Assert.Equal(statuses, Statuses(Tree(decorator), statuses.Length));
	}
}
