/*
 * Starts the assigned truck driving when the player first enters.
 */
using UnityEngine;

public class Trigger_BigMoment_PickupTruck : Trigger_Base
{
	public Controller_Truck m_truck;
	
	public override void PlayerEnter()
	{
		m_truck.Drive();
	}
}
