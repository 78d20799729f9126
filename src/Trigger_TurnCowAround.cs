/*
 * Tells any entering Controller_Cow to turn around; colliders without that component are ignored.
 */
using UnityEngine;

public class Trigger_TurnCowAround : Trigger_Base 
{
    public override void OtherEnter(Collider Other)
    {
        Controller_Cow controller = Other.GetComponent<Controller_Cow>();
        if (controller != null)
        {
            controller.OnEnterTrigger_TurnAround();
        }
    }
}
