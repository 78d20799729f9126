/*
 * Kills the player on entry by setting a running death and the dead state, then removes this
 * component so it fires once.
 */
using UnityEngine;

public class Trigger_KillPlayer : Trigger_Base 
{
    [ResourcePathString]
    public string m_deathType = null;

    public override void PlayerEnter()
    {
        m_Player.DeathType = ENPCDeathType.Running;
        m_Player.NextState = new PlayerState_Dead();
        Destroy(this);
    }
}
