/*
 * Shows a panel for as long as InStruggle is true. Unhide succeeds only when the panel is Inactive
 * and the game is not paused. Update and UpdateWaitingForChildren keep retrying the show or hide,
 * so requests made mid-transition or during a pause still take effect. The animator's "Active"
 * flag is set once the panel becomes Active and cleared when the struggle ends.
 */
using UnityEngine;
using Rust.UI;

public class UIPanel_Struggle : UIPanel {

	private bool m_inStruggle = false;
	
	public bool InStruggle{
		get{ return m_inStruggle; }
		set{
			m_inStruggle = value;
			
			if ( m_inStruggle ){
				Unhide();
			}
			else{
				if ( Animator != null ){
					Animator.SetBool( "Active", false );
				}
				Hide( false );
			}
		}
	}

	private Animator m_animator;
	public Animator Animator { get { m_animator = m_animator ?? GetComponent<Animator>(); return m_animator; } }
	
	protected override void Update(){
		base.Update ();
		// Covers the case where InStruggle went false while the panel was still transitioning in.
		if ( !InStruggle && m_currentState == State.Active ){
			Hide(false);
		}
	}

	public override void Unhide ()
	{
		if ( InStruggle && m_currentState == State.Inactive && !Game.Instance().IsPaused ){
			base.Unhide ();
		}
	}

	protected override void OnTransitionComplete(){
		base.OnTransitionComplete ();
		
		switch( m_currentState ){
			case State.Active:
				
				if ( Animator != null ){
					Animator.SetBool( "Active", true );
				}
				break;
		}
	}
	
	protected override void UpdateWaitingForChildren(){
		base.UpdateWaitingForChildren();

		switch( m_currentState ){
			case State.Inactive:
				// Retries a show that was refused while paused or mid-transition.
				if ( InStruggle ){
					Unhide ();
				}
				break;
		}
	}

	
}
