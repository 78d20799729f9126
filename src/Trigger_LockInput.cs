/*
 * Sets the global input lock on entry. When DelayAutoUnlock is positive, Update clears the lock
 * once that many seconds have passed since entry. The clear writes false regardless of the value
 * Lock set.
 */
using UnityEngine;

public class Trigger_LockInput : Trigger_Base
{
    public bool Lock = true;
    public float DelayAutoUnlock = 0;

    float StartTime;
    bool Active;

    public override void PlayerEnter()
    {
        base.PlayerEnter();
        Game.Instance().InputManager.Locked = Lock;

        if (DelayAutoUnlock > 0) {
            StartTime = Time.time;
            Active = true;
        }
    }

    void Update() 
    {
        if (Active && DelayAutoUnlock > 0) { 
            if (Time.time - StartTime > DelayAutoUnlock) {
                Game.Instance().InputManager.Locked = false;
                Active = false;
            }        
        }

    }
}
