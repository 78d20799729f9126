/*
 * Each time a collider enters, spawns and plays a copy of m_effects at m_socket's position and
 * rotation. When m_tagMask is non-empty, only colliders with that tag count.
 */
using UnityEngine;

public class Trigger_Effects : Trigger_Base
{
	public ParticleSystem m_effects;
	public string m_tagMask;
	public GameObject m_socket;
	
	public override void OtherEnter(Collider Other)
	{
		if (m_tagMask.Length > 0 && m_tagMask != Other.tag)
		{
			return;	
		}
		
		ParticleSystem ps = Instantiate(m_effects, m_socket.transform.position, m_socket.transform.rotation) as ParticleSystem;
		ps.Play();
	}
}
