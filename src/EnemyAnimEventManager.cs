/*
 * Relays an enemy's animation notifications to listeners through C# events. Each non-empty public
 * handler raises its own typed event and, in most cases, the shared OnAnimEvent with an Events
 * value, so listeners can subscribe once or to a single event. The eat and struggle-damage
 * handlers do nothing until Start has cached the Controller_Enemy on the same GameObject.
 */
using UnityEngine;
using System;
using Rust.ObjectPooling;

public class EnemyAnimEventManager : AnimEventManager
{
    public enum Events
    {
        Death,
        DeathWhileStruggle,
        DamageWhileStruggle,
        Eat,
        EatWhileStruggle,
        CatchFire,
    }

    private Controller_Enemy m_enemy;

    /// <summary>
    // Use this for initialization
    /// </summary>
    private void Start ()
    {
        // GetComponent returns null when the GameObject has no Controller_Enemy, and the guarded
        // handlers then raise nothing.
        m_enemy = GetComponent<Controller_Enemy>();
    }

    public event Action DeathCompleteEvent = null;
    public event Action DeathWhileStruggleEvent = null;
    public event Action DamageWhileStruggleEvent = null;
    public event Action EatEvent = null;
    public event Action EatWhileStruggleEvent = null;
    public event Action CatchFireEvent = null;

    /// <summary>
    /// Shared channel that reports an Events value; OnAnimEvent_DeathWhileStruggle raises only its
    /// typed event, not this one.
    /// </summary>
    public event Action<Events> OnAnimEvent = null; 

    // called when the death animation is complete
    public void OnAnimEvent_DeathComplete()
    {
        // Each raise is null-checked because invoking an event with no subscribers would throw a
        // NullReferenceException.
        if (DeathCompleteEvent != null)
        {
            DeathCompleteEvent();
        }
        if (OnAnimEvent != null)
        {
            // The end of the death animation is reported as Events.Death.
            OnAnimEvent(Events.Death);
        }
    }

    public void OnAnimEvent_DeathWhileStruggle()
    {
        if (DeathWhileStruggleEvent != null)
        {
            DeathWhileStruggleEvent();
        }
    }

    public void OnAnimEvent_StruggleDamagedEffects()
    {     
        // Both the controller and its PartManager must exist, otherwise neither event fires.
        if(m_enemy != null && m_enemy.PartManager != null)
        {
            // let everyone know
            if (DamageWhileStruggleEvent != null)
            {
                DamageWhileStruggleEvent();
            }
            if (OnAnimEvent != null)
            {
                OnAnimEvent(Events.DamageWhileStruggle);
            }
        }
    }

    public void OnAnimEvent_Eat()
    {
        // Without a cached controller, neither eat event fires.
        if(m_enemy != null)
        {
            // let everyone know
            if (EatEvent != null)
            {
                EatEvent();
            }
            if (OnAnimEvent != null)
            {
                OnAnimEvent(Events.Eat);
            }
        }
    }

    public void OnAnimEvent_StruggleEat()
    {
        if(m_enemy != null)
        {
            // let everyone know
            if (EatWhileStruggleEvent != null)
            {
                EatWhileStruggleEvent();
            }
            if (OnAnimEvent != null)
            {
                OnAnimEvent(Events.EatWhileStruggle);
            }
        }
    }

    // we're done with the struggle death
    //------------------------------------
    public void OnAnimComplete_StruggleDeath()
    {
    }

    // this won't be called too often.  It will pretty much only get called when an enemy go up in flames if it's stunlocked charred
    public void OnEvent_CatchFire()
    {
        if (CatchFireEvent != null)
        {
            CatchFireEvent();
        }
        if (OnAnimEvent != null)
        {
            OnAnimEvent(Events.CatchFire);
        }
    }
}
