/*
 * Leaf modifier that asks the pawn to shoot its target and always reports true, whatever the shot
 * did.
 */
using UnityEngine;

[System.Serializable]
public class BehaviorNode_ShootTarget : BehaviorNode_BaseModifier
{
    public override string DisplayName
    {
        get
        {
            return "Shoot Target";
        }
    }

    public override bool Execute(Pawn pawn)
    {
        pawn.ShootTarget(); 
        return true;
    }
}
