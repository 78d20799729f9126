/*
 * Plays a custom player animation as a command, finishing when the animation-complete event fires
 * or when Timeout runs out; ending restores the current weapon's animation override and detaches
 * from the event manager.
 */
using UnityEngine;

public class CustomAnimCommand : Command
{
	public string CustomType;
	public float Timeout;
	
	public CustomAnimCommand(){}

	public override void StartCommand(GameObject subject)
	{
		base.StartCommand(subject);
		Timer = Timeout;
		Game.Instance().AnimEventManager.LayerRequired = RunnerAnimEventManger.CUSTOM_LAYER;
		Game.Instance().AnimEventManager.CustomAnimationComplete += HandleEvent_CustomAnimationComplete;
		Game.Instance().Player.CustomType = CustomType;
		Game.Instance().Player.SetAnimOverride(CustomType.ToString());
		Game.Instance().Player.Animator.SetTrigger(PlayerAnimParameters.CUSTOM);

	}

	public override void UpdateCommand()
	{
		base.UpdateCommand();
		
		// With a Timeout of zero or less the timer never runs, so only the completion event can
		// finish the command.
		if(Timer > 0)
		{
			Timer -= Time.deltaTime;
			if(Timer <= 0)
			{
				Timer = 0;
				IsComplete = true;
			}
		}
	}

	public override void EndCommand()
	{
		Game.Instance().Player.SetAnimOverride(Game.Instance().Player.CurrentWeapon.AnimOverride);
		Game.Instance().Player.CustomInterrupt = true;
		// Removes the handler added in StartCommand so a later completion event cannot mark this
		// finished command complete.
		Game.Instance().AnimEventManager.CustomAnimationComplete -= HandleEvent_CustomAnimationComplete;
		Game.Instance().AnimEventManager.LayerRequired = -1;
		base.EndCommand();
	}
	
	public void HandleEvent_CustomAnimationComplete()
	{
		IsComplete = true;
	}
}
