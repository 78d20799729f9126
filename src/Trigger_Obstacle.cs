/*
 * Plays a non-interruptible custom player animation on entry: the fast variant if the player is
 * running, and the slow one for any other movement type. The component then removes itself.
 */
using UnityEngine;

public class Trigger_Obstacle : Trigger_Base {

    public GameObject m_fence = null;

    [ResourcePathString]
    public string m_obstacleTypeFast;
    [ResourcePathString]
    public string m_obstacleTypeSlow;

	public override void PlayerEnter()
	{
        if (m_Player.Movement == MovementType.Run)
        {
            m_Player.PlayCustomAnimation(m_obstacleTypeFast, false);
        }
        else
        {
            m_Player.PlayCustomAnimation(m_obstacleTypeSlow, false);
        }
        Destroy(this);
	}
}
