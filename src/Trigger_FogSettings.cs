/*
 * When the player enters, tells the game camera's BlackFogCamera to blend to the configured fog
 * end distance and four ramp values over m_duration.
 */
using UnityEngine;

public class Trigger_FogSettings : Trigger_Base
{
	public float m_duration = 1f;
	public float m_fogEndDistance = 60.0f;
	public float m_fog_Ramp1 = 0.25f;
	public float m_fog_Ramp2 = 0.5f;
	public float m_fog_Ramp3 = 0.75f;
	public float m_fog_Ramp4 = 1.0f;


	public override void PlayerEnter()
	{
		base.PlayerEnter();
		
		Game.Instance().m_camera.GetComponent<BlackFogCamera>().ChangeFogSettings
		(
			m_fogEndDistance, m_fog_Ramp1, m_fog_Ramp2, m_fog_Ramp3, m_fog_Ramp4, m_duration);
	}
}
