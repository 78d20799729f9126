/*
 * Component on an accessory's prefab instance that points back to its Accessory, finds the actor
 * holding it, and tells the Game when a player's accessory starts.
 */
using UnityEngine;

public class AccessoryBehavior : MonoBehaviour
{
    public Accessory m_accessory;

    protected IActor m_owner;

    //-------------------------------------------------------------------------------------------------
    public IActor Owner
    {
        get
        {
            // Resolved lazily from the parent hierarchy and cached once found; a value assigned
            // through the setter is used as is.
            m_owner = m_owner ?? gameObject.GetComponentInParent(typeof(IActor)) as IActor;

            return m_owner;
        }
        set { m_owner = value; }
    }

    //-------------------------------------------------------------------------------------------------
    public virtual CommandSequence GetCommandSequence()
    {
        return m_accessory.CommandSequence;
    }

    //-------------------------------------------------------------------------------------------------
    public virtual void OnAccessoryGameStart()
    {
        if(Owner != null && Owner.IsPlayer)
        {    
            Game.Instance().OnPlayerAccessoryStart(this);
        }
    }

    //-------------------------------------------------------------------------------------------------
    public virtual void OnAccessoryGameEnded()
    {
    }
}
