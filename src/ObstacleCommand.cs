/*
 * Plays a custom obstacle animation on the player. StartCommand tells the animation event manager
 * which layer to watch, subscribes to its custom-animation-complete event, sets the player's
 * obstacle type and animation override, and fires the obstacle start trigger. The command
 * completes when that event arrives or when a positive base Timer runs out. EndCommand undoes the
 * subscription and the layer requirement.
 */
using UnityEngine;

public class ObstacleCommand : Command
{
    private string CustomType;
    public float Timeout;
    
    public ObstacleCommand()
    {

    }

    public override void StartCommand(GameObject subject)
    {
        base.StartCommand(subject);

        Game.Instance().AnimEventManager.LayerRequired = RunnerAnimEventManger.CUSTOM_LAYER;
        Game.Instance().AnimEventManager.CustomAnimationComplete += HandleEvent_CustomAnimationComplete;

        // CustomInterrupt stays false for the whole command, and EndCommand sets it back to true.
        Game.Instance().Player.CustomInterrupt = false;
        Game.Instance().Player.ObstacleType = CustomType;
        Game.Instance().Player.SetAnimOverride(CustomType.ToString());
        Game.Instance().Player.Animator.SetTrigger(PlayerAnimParameters.OBSTACLE_START);
    }

    public override void UpdateCommand()
    {
        base.UpdateCommand();

        // Timer is not set here. Only a positive base Timer counts down, and it completes the
        // command when it reaches zero.
        if (Timer > 0.0f)
        {
            Timer -= Time.deltaTime;

            if (Timer <= 0.0f)
            {
                Timer = 0.0f;
                IsComplete = true;
            }
        }
    }

    public override void EndCommand()
    {
        Game.Instance().Player.CustomInterrupt = true;
        Game.Instance().AnimEventManager.CustomAnimationComplete -= HandleEvent_CustomAnimationComplete;
        Game.Instance().AnimEventManager.LayerRequired = -1;

        base.EndCommand();
    }

    public void HandleEvent_CustomAnimationComplete()
    {
        IsComplete = true;
    }

    /// <summary>
    /// No following sequence can interrupt an obstacle.
    /// </summary>
    public override bool CanBeInterrupted(CommandSequence nextSequence)
    {
        return false;
    }
}
