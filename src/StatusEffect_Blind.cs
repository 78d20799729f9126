using UnityEngine;

public class StatusEffect_Blind : MonoBehaviour
{
	public  float m_duration       = 6.0f ;
	private float m_countdown      = 0.0f ;
	
	void Awake()
	{
	
	}
	
	void Start ()
	{		
		m_countdown = m_duration ;
		
		// Sent to this object and all of its children.
		BroadcastMessage ( "OnEvent_CatchBlindness", SendMessageOptions.DontRequireReceiver ) ;
	}
	
	/// <summary>
	/// The effect removes itself when the object is disabled, so it does not resume if the object
	/// is re-enabled.
	/// </summary>
	void OnDisable()
	{
		Destroy ( this ) ;
	}
	
	void Update ()
	{
		m_countdown -= Time.deltaTime ;
		
		// Once the countdown reaches zero, the end message is broadcast once and the effect removes
		// itself, so it can be caught again.
		if ( m_countdown <= 0.0f )
		{
			BroadcastMessage ( "OnEvent_EndBlindness", SendMessageOptions.DontRequireReceiver ) ;
			Destroy ( this ) ;
		}
	}
}
