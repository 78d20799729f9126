/*
 * Applies the configured fog settings to the scene's render settings when the player enters:
 * on/off state, colour, density, and linear start and end distances. It then removes itself so the
 * change happens once.
 */
using UnityEngine;

public class Trigger_SetFog : Trigger_Base 
{
    public bool m_enableFog = true;
	public Color m_fogColor = new Color32(90, 90, 90, 255);
	public float m_fogDensity = 0.01f;
	public float m_fogStartDistance = 3f;
    public float m_fogEndDistance = 240f;
            
	public override void PlayerEnter()
	{
        RenderSettings.fog = m_enableFog;
		RenderSettings.fogColor = m_fogColor;
		RenderSettings.fogDensity = m_fogDensity;
		RenderSettings.fogStartDistance = m_fogStartDistance;
		RenderSettings.fogEndDistance = m_fogEndDistance;
        Destroy(this);
	}
}
