/*
 * Breaks like any destructible, then switches the linked cow controller to its dead state.
 */
using UnityEngine;



public class Destructible_Cow : Destructible
{
    public Controller_Cow m_cow;

    public override void ActivateDestruction(RaycastHit hit)
    {
        base.ActivateDestruction(hit);

        m_cow.NextState = new CowState_Dead();
    }
}
