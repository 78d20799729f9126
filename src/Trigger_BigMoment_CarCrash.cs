/*
 * Replaces the base enter logic. The first entering collider tagged "Destructible" that has a
 * Controller_Car crashes with m_crashIndex, and then the trigger latches.
 */
using UnityEngine;

public class Trigger_BigMoment_CarCrash : Trigger_Base
{
	public int m_crashIndex = 1;
	
	protected override void OnTriggerEnter(Collider other)
	{
		if (!Triggered)
		{
			if (other.tag == "Destructible")
			{
				Controller_Car carController = other.gameObject.GetComponent<Controller_Car>();
				if (carController != null)
				{
					carController.Crash(m_crashIndex);
					Triggered = true;
				}
			}
		}
	}
}
