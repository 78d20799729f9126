using UnityEngine;


using FSM;


/// <summary>
/// Plays a scripted interaction and can parent a target prop to the enemy. Any awareness target
/// ends it by moving to Alert.
/// </summary>
public class EnemyState_Interact : EnemyState
{
    private ActorInteractParameters m_interactParameters;
    private Transform m_originalTargetTransform;

    public override void Start( Controller_Enemy machine, EnemyState prevState )
    {
        base.Start(machine, prevState);

        ActivateInteractParameters();
    }

    public override EnemyState Update( Controller_Enemy machine )
    {
        // if this changes, we change it up
        if(m_interactParameters != m_machine.InteractParameters)
        {
            // New parameters set while this state runs restart the animation and reattach the new
            // target to the enemy.
            if(m_interactParameters.Target != null)
            {
                // give the previous target back to its original parent
                m_interactParameters.Target.GameObject.transform.parent = m_originalTargetTransform;
            }
            m_originalTargetTransform = null;
            ActivateInteractParameters();
        }

        if(m_machine.AwarenessManager.Target != null)
        {
            return new EnemyState_Alert();
        }

        return base.Update(machine);
    }

    public override void Stop( Controller_Enemy machine, EnemyState nextState )
    {
        base.Stop(machine, nextState);

        // make sure to set the animator parameter for INTERRUPT to true
        m_machine.Animator.SetBool(EnemyAnimParameters.INTERRUPT, true);

        // The prop is re-parented before its disconnect animation plays, so that animation runs
        // under the original parent.
        if(m_interactParameters.Target != null)
        {
            // set the interact target transform back to the original
            m_interactParameters.Target.GameObject.transform.parent = m_originalTargetTransform;

            // tell the target that it's no longer being interacted with
            if(string.IsNullOrEmpty(m_interactParameters.TargetDisconnectAnimation) == false)
            {
                m_interactParameters.Target.PlayCustomAnimation(m_interactParameters.TargetDisconnectAnimation, false);
            }
        }
    }

    private void ActivateInteractParameters()
    {
        m_interactParameters = m_machine.InteractParameters;

        // begin the interact animation
        m_machine.PlayCustomAnimation(m_interactParameters.ActorInteractAnimation, false);

        // hook up the target to the actor
        if(m_interactParameters.Target != null)
        {
            // save the original so we can restore it when we're done
            if(m_originalTargetTransform == null)
            {
                // The current target's parent is recorded, and Stop restores it onto that target.
                m_originalTargetTransform = m_interactParameters.Target.GameObject.transform.parent;
            }

            // order does matter.  attach the target to the actor
            m_interactParameters.Target.GameObject.transform.parent = m_machine.transform;

            // if we've provided a different position we can move the prop into place
            if(m_interactParameters.TargetPosition != -Vector3.one)
            {
                // -Vector3.one means "keep the current position", so a target can never be placed
                // at local (-1, -1, -1).
                m_interactParameters.Target.GameObject.transform.localPosition = m_interactParameters.TargetPosition;
            }

            // play the target interact animation
            m_interactParameters.Target.PlayCustomAnimation(m_interactParameters.TargetInteractAnimation, false);
        }
    }
}
