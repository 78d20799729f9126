/*
 * Base for cow FSM states: entering a state caches the controller's animator and publishes the
 * state's class name on the controller.
 */
using UnityEngine;


public abstract class CowState : FSM.State<Controller_Cow, CowState> {
	[HideInInspector]
	public Animator m_animator;
	
	public override void Start (Controller_Cow machine, CowState prevState) {		
		m_animator = machine.m_animator;
		
		machine.CurrentStateName = this.GetType().Name;
		
		base.Start(machine, prevState);
	}
	
	public override CowState Update (Controller_Cow machine) {
		return base.Update(machine);
	}
}
