/// <summary>
/// Every frame, after other updates, turns this object so its forward and up match the camera's;
/// with no camera assigned, Start uses the main camera.
/// </summary>
public class CameraFacingBillboard : UnityEngine.MonoBehaviour
{
	public UnityEngine.Camera m_Camera;

	private void Start()
	{
		if (m_Camera == null)
		{
			m_Camera = UnityEngine.Camera.main;
		}
	}

	private void LateUpdate()
	{
		transform.LookAt(transform.position + m_Camera.transform.rotation * UnityEngine.Vector3.forward, m_Camera.transform.rotation * UnityEngine.Vector3.up);
	}
}
