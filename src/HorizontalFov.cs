/*
 * Scales the attached camera's field of view by reference aspect over actual pixel aspect, set in
 * Start and redone every frame, also in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class HorizontalFov : MonoBehaviour {

	private Camera m_camera;
	[SerializeField]
	float m_width = 16.0f;
	[SerializeField]
	float m_height = 9.0f;
	[SerializeField]
	float m_horizontalFov = 15.0f;
	float m_targetAspect = 1.0f;
	public float FoV
	{
		get { return m_horizontalFov; }
		set { m_horizontalFov = value; }
	}

	// Use this for initialization
	void Start () {
		m_targetAspect = m_width / m_height;
		m_camera = GetComponent<Camera> ();
		// For example, 16:9 reference on a 4:3 screen gives 15 × 1.778 / 1.333 = 20.
		m_camera.fieldOfView = m_horizontalFov * m_targetAspect / ((float)m_camera.pixelWidth / (float)m_camera.pixelHeight);
	}
	
	// Update is called once per frame
	void Update () {
		// Update relies on Start having cached m_camera.
		m_camera.fieldOfView = m_horizontalFov * m_targetAspect / ((float)m_camera.pixelWidth / (float)m_camera.pixelHeight);
	}
}
