/*
 * Idle crow that takes off once the player has stayed ahead of it past the wake distance long
 * enough, then schedules the machine's flight-complete callback.
 */
using UnityEngine;
using FSM;

public class CrowState_Idle : CrowState {
	 
	public float awakeDelayTimer;
	public bool alerted;
	private Transform m_playerTransform;
	 
	// ------------------------
	// State methods
	// ------------------------	

	public override void Start(Controller_Crow machine, CrowState prevState) {
		base.Start(machine, prevState);
		// This must follow base.Start, which fills m_player.
		m_playerTransform = m_player.transform;
	}
	 
	public override CrowState Update(Controller_Crow machine) {
		// The gear screen spawns the runner again; a crow that started on the menu's track takes the new one.
		if(!machine.m_player && Game.Instance().Player) {
			machine.m_player = m_player = Game.Instance().Player;
			m_playerTransform = m_player.transform;
		}
		if(machine.m_animator && machine.m_active && machine.m_player) {
			// Positive when the player is ahead of the crow on x.
			float distance = (m_playerTransform.position.x - m_animator.rootPosition.x);
			 
			if(!alerted && distance > machine.m_wakeDistance) {
				// Time spent within the wake distance does not reset the timer.
				awakeDelayTimer += Time.deltaTime;
				if(awakeDelayTimer > machine.m_wakeDelay) {
					alerted = true;
					m_animator.SetBool("Takeoff 01", true);
					// Steps the animator immediately so the state info read next follows the
					// takeoff.
					m_animator.Update(Time.deltaTime);
					 
					AnimatorStateInfo stateInfo = m_animator.GetCurrentAnimatorStateInfo(0);
					// The callback fires after that state's length in seconds.
					machine.Invoke("OnAnimEvent_FlightComplete", stateInfo.length);
					 
				}
			}
		}
		 
		return base.Update(machine);
	}
}
