/*
 * Fires an Animator trigger parameter: on the configured animator when the player enters, after
 * which the component removes itself, and on any entering collider that has its own Animator.
 */
using UnityEngine;

public class Trigger_PlayMecanimAnimation : Trigger_Base 
{
    public Animator m_animator;
    public string m_triggerString;

    public override void PlayerEnter()
    {
        m_animator.SetTrigger(m_triggerString); 
        Destroy(this);
    }

    /// <summary>
    /// This path does not remove the component, so every animated object that enters gets the
    /// trigger.
    /// </summary>
    public override void OtherEnter(Collider Other)
    {
        if (Other.GetComponent<Animator>() != null)
        {
            Other.GetComponent<Animator>().SetTrigger(m_triggerString);
        }
    }
}
