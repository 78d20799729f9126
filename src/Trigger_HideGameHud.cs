/*
 * Swaps the interface either to no screen or to the HUD screen when the player enters, and can
 * restore the HUD after a delay. PlayerEnter records the entry time and sets a flag, and Update
 * polls that flag each frame until it switches back.
 */
using UnityEngine;

public class Trigger_HideGameHud : Trigger_Base {

    public float DelayAutoUnhide;
    public bool Hide = true;

    float StartTime;
    bool Active; 

    public override void PlayerEnter() {
        if (Hide) {
            Invoke("HideHud", 0);
        } else {
            Invoke("ShowHud" , 0);
        }

        if (DelayAutoUnhide > 0) {
            // A restore is scheduled only for a positive delay. For example, entering at 10 s with
            // a delay of 3 restores the HUD on the first frame after 13 s.
            StartTime = Time.time;
            Active = true;
        }


    }

    void HideHud() {
        Game.Instance().InterfaceManager.TransitionScreen(null);
    }

    void ShowHud()
    {
        UIManager manager = Game.Instance().InterfaceManager;
        manager.TransitionScreen(manager.m_screenList.m_hudScreenPath);
    }

    void Update() {
        if (Active && DelayAutoUnhide > 0) {
            
            if (Time.time - StartTime > DelayAutoUnhide) {
                UIManager manager = Game.Instance().InterfaceManager;
                manager.TransitionScreen(manager.m_screenList.m_hudScreenPath);
                Active = false;
            }
        
        }
    
    }
}
