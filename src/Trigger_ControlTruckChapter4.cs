/*
 * Watches for the assigned truck's own transform to enter. On its first entry, it issues the
 * single truck command chosen by m_control. Other colliders are ignored, and later entries do
 * nothing.
 */
using UnityEngine;

public class Trigger_ControlTruckChapter4 : MonoBehaviour 
{
	public enum ETruckControl
	{
		DriveSlow,
		DriveMed,
		DriveFast,
		
		SwerveLeft,
		SwerveRight,
		
		RailroadBump,
	};
	
	protected bool Triggered;
	public Controller_TruckChapter4 m_truck;
	protected Transform m_truckTransform;
	public ETruckControl m_control;
	
	//Use this for initialization
	void Start()
	{
		// The transform is cached at Start, so m_truck must be assigned before the scene starts.
		m_truckTransform = m_truck.transform;
	}
	
	private void OnTriggerEnter(Collider Other) 
	{
		if (Other.transform == m_truckTransform)
		{
			if (!Triggered)
			{	
				Triggered = true;			
				TruckEnter();
			}
		}
		
	}
	
	private void TruckEnter()
	{
		switch(m_control)
		{
			case ETruckControl.DriveSlow:
				m_truck.DriveSlow();
				break;
			case ETruckControl.DriveMed:
				m_truck.DriveMed();
				break;
			case ETruckControl.DriveFast:
				m_truck.DriveFast();
				break;
			
			case ETruckControl.SwerveLeft:
				m_truck.SwerveLeft();
				break;
			case ETruckControl.SwerveRight:
				m_truck.SwerveRight();
				break;
			
			case ETruckControl.RailroadBump:
				m_truck.RailroadBump();
				break;
		}
	}
}
