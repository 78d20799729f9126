/*
 * Teleports the player to the position and rotation of m_newPosObject on entry, then removes
 * itself so this happens once.
 */
using UnityEngine;

public class Trigger_MovePlayer : Trigger_Base {
    
    public Transform m_newPosObject;

	public override void PlayerEnter()
	{
        m_Player.transform.position = m_newPosObject.transform.position;
        m_Player.transform.eulerAngles = m_newPosObject.eulerAngles;
        Destroy(this);
	}
}
