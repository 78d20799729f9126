/*
 * Death state for the crow machine: on entry it sets the animator's Death flag, disables the
 * collider and broadcasts OnDeath, then each update while falling checks whether to freeze the
 * body.
 */
using UnityEngine;

public class CrowState_Dead : CrowState {

	#region Constructors (1) 

	public CrowState_Dead() { }

	#endregion Constructors 

	#region Public Methods (2) 

	public override void Start(Controller_Crow machine, CrowState prevState)
	{
		base.Start(machine, prevState);

		m_animator.SetBool("Death", true);
		machine.GetComponent<Collider>().enabled = false;

		machine.SendMessage("OnDeath", SendMessageOptions.DontRequireReceiver);
	}

	public override CrowState Update(Controller_Crow machine)
	{
		if (machine.Falling)
		{
			// Without a level behavior the floor falls back to 0.
			float floorMin = (Game.Instance().LevelBehavior ? Game.Instance().LevelBehavior.FloorMin : 0.0f);
			bool stop = (machine.transform.position.y <= floorMin || machine.GetComponent<Rigidbody>().IsSleeping());
			// Once the body reaches the floor or physics puts it to sleep, it becomes kinematic
			// and its animation stops, so it stays where it landed.
			if (stop)
			{
				machine.GetComponent<Rigidbody>().useGravity = false;
				machine.GetComponent<Rigidbody>().isKinematic = true;
				machine.GetComponent<Rigidbody>().Sleep();
				machine.m_animator.enabled = false;
			}
		}

		return base.Update(machine);
	}

	#endregion Public Methods 
}
