/*
 * Base state for the crow's state machine: Start copies the machine's animator and player
 * controller into fields that subclasses read, records the concrete state's name, then defers to
 * the base start.
 */
using UnityEngine;
using FSM;

public abstract class CrowState : State<Controller_Crow, CrowState> {
	 
	// ------------------------
	// State methods
	// ------------------------	

	[HideInInspector]
	public Animator m_animator;		// Controller_Crow's animation controller
	[HideInInspector]
	public Controller_Runner m_player;     // Player controller
	 
	public override void Start(Controller_Crow machine, CrowState prevState) {
		m_animator = machine.m_animator;
		m_player = machine.m_player;
		 
		// Stores the subclass name, such as CrowState_Idle, not the base name.
		machine.CurrentStateName = GetType().Name;
		base.Start(machine, prevState);
	}
	 
	public override CrowState Update(Controller_Crow machine) {
		return base.Update(machine);
	}
}
