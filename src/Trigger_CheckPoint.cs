/*
 * Reports player entry to CheckPointManager unless marked developer-only. Once Activate subscribes
 * it, each crossing event marks this checkpoint active only if it is the one crossed.
 */
using UnityEngine;

public class Trigger_CheckPoint : Trigger_Base 
{
	[SerializeField]
	private bool m_DeveloperOnly = false;
	
	[SerializeField]
	private bool m_vehicleLevel = false;

	private bool m_active = false;
	
	public bool IsDeveloperCheckPoint
	{
		get{ return m_DeveloperOnly; }
	}
	
	public bool IsVehicleLevel
	{
		get{ return m_vehicleLevel; }
	}
	
	public void Activate()
	{
		// Calls must pair with Deactivate. Each Activate adds another handler, and each removal
		// with an equal delegate drops one.
		CheckPointManager.Instance.CheckPointCrossed += new CheckPointEventHandler(CheckPointCrossed);
	}
	
	public void Deactivate()
	{
		CheckPointManager.Instance.CheckPointCrossed -= new CheckPointEventHandler(CheckPointCrossed);
	}
	
	public override void PlayerEnter ()
	{
		if( m_DeveloperOnly )
			return;
			
		CheckPointEventArgs eventArgs = new CheckPointEventArgs(this);
		CheckPointManager.Instance.CheckPointCrossing(eventArgs);
	}
	
	private void CheckPointCrossed(object sender, CheckPointEventArgs eventArguments)
	{
		if( eventArguments.CheckPoint == this)
			m_active = true;
		else
			m_active = false;
	}
}
