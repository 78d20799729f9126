/*
 * Leaf modifier whose Execute does nothing and always returns true, so its branch always succeeds.
 */
using UnityEngine;

[System.Serializable]
public class BehaviorNode_Success : BehaviorNode_BaseModifier
{
    public override string DisplayName
    {
        get
        {
            return "Success";
        }
    }

    public override bool Execute(Pawn pawn)
    {        
        return true;
    }
}
