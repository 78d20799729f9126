/*
 * Swaps the player's footstep sounds to m_newAudioEvent when the player enters, and again whenever
 * any other collider enters.
 */
using UnityEngine;

public class Trigger_ChangeFootsteps : Trigger_Base 
{
	public AudioEventRandom m_newAudioEvent;
	
	public override void PlayerEnter()
	{
		FootstepsManager footsteps = m_Player.GetComponent<FootstepsManager>();
		if( footsteps != null )
		{
			footsteps.SetFootsteps( m_newAudioEvent );			
		}
	}
	
	public override void OtherEnter(Collider Other)
	{		
		// The player's own collider is skipped here because PlayerEnter already handles it.
		if( Other == m_Player.GetComponent<Collider>() )
			return;

		FootstepsManager footsteps = m_Player.GetComponent<FootstepsManager>();
		if( footsteps != null )
		{
			footsteps.SetFootsteps( m_newAudioEvent );
		}
	}
}
