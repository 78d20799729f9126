using UnityEngine;

public class HealthBarPlayerCamera : MonoBehaviour {

	public Camera m_camera;
	float m_startTime;
	public float m_disableDelay = 1.0f;

	// Use this for initialization
	void Start () {
		m_startTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
		if ( Time.time > (m_startTime + m_disableDelay) ) {
			if ( m_camera != null ) {
				m_camera.gameObject.SetActive( false );
			}
			// Removes only this component, not the GameObject, so the disable fires once.
			Destroy( this );
		}
	}
}
