/*
 * Fires an animator trigger named TriggerAndTag on the subject's Animator, then waits for a state
 * tagged with the same name to play out. Once the animator has consumed the trigger, each update
 * scans every layer for a current state with that tag. The command completes when no layer has
 * one, or when the longest remaining time is within EarlyOutTime and no layer is moving into
 * another such state. A positive Timeout sets a separate deadline, and EndCommand resets the
 * trigger.
 */
using UnityEngine;

public class TriggerAndTagCommand : Command
{
    /// <summary>
    /// A single hash of this name serves as both the trigger parameter and the state tag.
    /// </summary>
    public string TriggerAndTag;
    /// <summary>
    /// Seconds before the tagged state ends at which the command may finish early.
    /// </summary>
    public float EarlyOutTime;
    public float Timeout;

    protected Animator Animator;
    protected int TriggerAndTagHash;

    public TriggerAndTagCommand()
    {
    }

    public override void StartCommand(GameObject subject)
    {
        base.StartCommand(subject);

        TriggerAndTagHash = 0;
        // A zero or negative Timeout turns off the deadline check in UpdateCommand.
        Timer = Timeout;
        
        if (Subject != null)
        {
            Animator = Subject.GetComponent<Animator>();
            if (Animator != null && Animator.isActiveAndEnabled == true)
            {
                TriggerAndTagHash = Animator.StringToHash(TriggerAndTag);
                // A zero hash counts as no trigger, and the command completes at once.
                if (TriggerAndTagHash != 0)
                {
                    Animator.SetTrigger(TriggerAndTagHash);
                }
                else
                {
                    Debug.LogWarning("Trigger and tag command does not have a valid animator trigger.");
                    IsComplete = true;
                }
            }
            else
            {
                Debug.LogWarning("Trigger and tag command found no active animator on subject game object.");
                IsComplete = true;
            }
        }
    }

    public override void UpdateCommand()
    {
        base.UpdateCommand();
        
        // Scanning waits until GetBool reports the trigger as false, meaning the animator has
        // consumed it. Without this, the untagged state still playing would count as finished.
        if (Animator != null && TriggerAndTagHash != 0 && Animator.GetBool(TriggerAndTagHash) == false)
        {
            bool hasLayer = false;
            bool hasNextLayer = false;
            float remainingTime = 0;

            int layerCount = Animator.layerCount;
            for (int layer = 0; layer < layerCount; ++layer)
            {
                AnimatorStateInfo animState = Animator.GetCurrentAnimatorStateInfo(layer);
                if (animState.tagHash == TriggerAndTagHash)
                {
                    hasLayer = true;
                    // Example: a 2-second state at normalizedTime 0.75 leaves (1 - 0.75) * 2 = 0.5
                    // seconds. The largest value across all layers is kept.
                    float layerRemaining = (1.0f - animState.normalizedTime) * animState.length;
                    if (layerRemaining > remainingTime)
                    {
                        remainingTime = layerRemaining;
                    }
                    // A tagged next state means the tag continues after the transition, which
                    // blocks the early out.
                    if (Animator.GetNextAnimatorStateInfo(layer).tagHash  == TriggerAndTagHash)
                    {
                        hasNextLayer = true;
                    }
                }
            }

            // No layer in a tagged state means the animation has finished.
            if (!hasLayer)
            {
                IsComplete = true;
            }
            else if (!hasNextLayer && remainingTime <= EarlyOutTime)
            {
                IsComplete = true;
            }
        }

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
        if (Animator != null && Animator.isActiveAndEnabled == true && TriggerAndTagHash != 0)
        {
            Animator.ResetTrigger(TriggerAndTagHash);
        }
        Animator = null;

        base.EndCommand();
    }
}
