/*
 * State machine behaviour that sends its Tags array to an AnimatorTagManager on the animator's
 * game object. It does this when its state is entered and on each state update, which keeps the
 * tags active for as long as the state runs.
 */
using UnityEngine;

public class AnimatorTags : StateMachineBehaviour
{
	public string[] Tags = new string[0];

    AnimatorTagManager TagManager;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        SetTags(animator);
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        SetTags(animator);
    }

    void SetTags(Animator animator)
    {
        if (TagManagerIsValid(animator))
            TagManager.SetTags(Tags);
    }

    /// <summary>
    /// The manager is looked up once and then cached. When it is missing, each call logs a warning
    /// and no tags are set.
    /// </summary>
    bool TagManagerIsValid(Animator animator)
    {
        if (TagManager == null)
            TagManager = animator.gameObject.GetComponent<AnimatorTagManager>();

        if (TagManager != null)
            return true;

        Debug.LogWarning("AnimatorTags state machine behaviour requires AnimatorTagManager component.");
        return false;
    }
}
