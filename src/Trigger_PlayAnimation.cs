/*
 * Plays a custom player animation on entry, either at once or after m_delay seconds through a
 * coroutine, and then disables the component.
 */
using UnityEngine;
using System.Collections;

public class Trigger_PlayAnimation : Trigger_Base 
{
    [ResourcePathString]
    public string m_customType;

    public bool Interruptable = false;
    public float m_delay = 0;

    public override void PlayerEnter()
    {
        if (m_delay <= 0)
        {
            m_Player.PlayCustomAnimation(m_customType, Interruptable);
            enabled = false;
        }
        else
        {
            StartCoroutine(DelayedAnimation());
        }
    }

    /// <summary>
    /// WaitForSeconds counts scaled game time, so slow motion stretches this delay.
    /// </summary>
    private IEnumerator DelayedAnimation()
    {
        // Wait for the time delay
        yield return new WaitForSeconds(m_delay);

        //Fire off animation.
        m_Player.PlayCustomAnimation(m_customType, Interruptable);
        enabled = false;
    }

    
}
